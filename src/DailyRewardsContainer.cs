/*
 * Shows one day in a daily rewards strip. It has a day label, plus a glow whose color and tween
 * mark the reward as active, unclaimed or claimed. The reward view is either an icon with a
 * quantity, for currency and random cards, or a weapon, costume or tactics card view filled by
 * item id. The card helpers look up static data through BaseCollectionSystem and pass it to the
 * card's own display method.
 */
using UnityEngine;

namespace TELVILIO {
    public class DailyRewardsContainer : MonoBehaviour
    {
        [SerializeField]
        private TweenPosition _tween;
        [SerializeField]
        private UISprite _glow;
        [SerializeField]
        private UILabel _rewardQuantity;
        [SerializeField]
        private UISprite _rewardIcon;
        [SerializeField]
        private ItemCardUI _itemCard;
        [SerializeField]
        private DisplayWeapon _weaponCard;
        [SerializeField]
        private DisplayCard _tacticsCard;
        [SerializeField]
        private UILabel _labelDay;

        public void SetDay(int day)
        {
            _labelDay.text = "Day " + day;
        }

        public void SetRewardActive()
        {
            // Channel values are 0-255 bytes divided by 255 to fit Unity's 0-1 color range. Only
            // the active state runs the position tween; the other two states stop it.
            _glow.color = new Color(50/255f, 255/255f, 33/255f);
            _tween.enabled = true;
        }

        public void SetRewardUnclaimed()
        {
            _glow.color = new Color(33/255f, 255/255f, 255/255f);
            _tween.enabled = false;
        }

        public void SetRewardClaimed()
        {
            _glow.color = new Color(50/255f, 50 / 255f, 50 / 255f);
            _tween.enabled = false;
        }

        public void SetRewardQuantity(int quantity)
        {
            _rewardQuantity.text = quantity.ToString();
        }

        public void RewardIsCard(string rewardType, string itemId, int quantity, int rarity = 1)
        {
            _rewardIcon.gameObject.SetActive(false);
            _rewardQuantity.gameObject.SetActive(true);
            _rewardQuantity.text = "1";

            switch (rewardType)
            {
                case "Weapon":
                    WeaponReward(itemId,quantity);
                    break;
                case "GHCostume":
                    PellaNoSkinReward(itemId);
                    break;
                case "MatchSkin":
                    MatchSkinReward(itemId);
                    break;
                case "TacticCard":
                    TacticsCardReward(itemId);
                    break;
                case "RandomCard":
                    _rewardIcon.SetDimensions(150, 150);
                    // Rarities 1 to 4 pick a card sprite. Any other value keeps whatever sprite
                    // the icon already had, though the icon is still shown with the real quantity.
                    switch (rarity)
                    {
                        case 1:
                            _rewardIcon.spriteName = "common_card";
                            break;
                        case 2:
                            _rewardIcon.spriteName = "icon_uncommon_card";
                            break;
                        case 3:
                            _rewardIcon.spriteName = "icon_rare_card";
                            break;
                        case 4:
                            _rewardIcon.spriteName = "epic_card";
                            break;
                    }

                    _rewardIcon.gameObject.SetActive(true);
                    _rewardQuantity.text = quantity.ToString();
                    break;
            }
        }

        public void RewardIsCash(string rewardType)
        {
            _rewardIcon.gameObject.SetActive(true);
            _rewardQuantity.gameObject.SetActive(true);

            if (rewardType == "GCash")
            {
                _rewardIcon.spriteName = "icon_cash";
            }

            if (rewardType == "Gems")
            {
                _rewardIcon.spriteName = "icon_gem";
            }

            if (rewardType == "BCoins")
            {
                _rewardIcon.spriteName = "icon_credit";
            }
        }

        private void WeaponReward(string itemId, int quantity)
        {
            _weaponCard.gameObject.SetActive(true);
            GameWeaponBase weaponBase = BaseCollectionSystem<CollectionWeapons, GameWeaponBase>.GetInstance().GetData(itemId);
            _weaponCard.ChangeDisplay(weaponBase);
        }

        private void PellaNoSkinReward(string itemId)
        {
            _itemCard.gameObject.SetActive(true);
            GamePellanoCostumeData get = BaseCollectionSystem<CollectionPellanoCostumes, GamePellanoCostumeData>.GetInstance().GetData(itemId);
            // The costume's Type field is converted to an EnumCostume so ItemCardUI gets the skin
            // category. Match costumes convert their Team field instead.
            EnumCostume type = UtilCostume.TypePellanoToEnum(get.Type);
            _itemCard.DisplaySkin(itemId, type);
        }

        private void MatchSkinReward(string itemId)
        {
            _itemCard.gameObject.SetActive(true);
            GameMatchCostumeData get = BaseCollectionSystem<CollectionMatchCostumes, GameMatchCostumeData>.GetInstance().GetData(itemId);
            EnumCostume type = UtilCostume.TypeMatchToEnum(get.Team);
            _itemCard.DisplaySkin(itemId, type);
        }

        private void TacticsCardReward(string itemId)
        {
            _tacticsCard.gameObject.SetActive(true);
            GameCardsData card = BaseCollectionSystem<CollectionCards, GameCardsData>.GetInstance().GetData(itemId);
            _tacticsCard.SetBaseCard(card);
        }
    }
}
