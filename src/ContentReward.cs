/*
 * Shows one reward at a time in the matching view. Show first hides every view, then switches on
 * the reward type string. Currency types show a sprite with the formatted value. Weapons and
 * tactic cards look up their data by ItemID and fill display prefabs that are spawned on first
 * use. Both costume kinds share one costume view, and furniture fills a texture. A type that
 * matches no case leaves every view hidden.
 */
namespace TELVILIO
{
    using UnityEngine;

    public class ContentReward : MonoBehaviour
    {

        public UISprite ImageCurrency;
        public UILabel LabelCurrency;
        public UITexture ImageFurniture;
        public CardSkin DisplayCostume;

        [Header("Spawn Based")]
        public Transform ContainerTactic;
        public Transform ContainerWeapon;

        /// <summary>
        /// Backing field for DisplayCard; it stays null until the card view is first needed.
        /// </summary>
        private DisplayCard _displayCard;
        /// <summary>
        /// Spawns the card prefab under ContainerTactic on first access and reuses that instance
        /// afterwards.
        /// </summary>
        private DisplayCard DisplayCard
        {
            get
            {
                if (this._displayCard == null)
                {
                    this._displayCard = UtilGeneral.InstantiateObject<DisplayCard>("Prefab UI/Display/Display Card", this.ContainerTactic);
                }

                return this._displayCard;
            }
        }

        private DisplayWeapon _displayWeapon;
        /// <summary>
        /// Spawns the weapon prefab under ContainerWeapon on first access and reuses it. Its action
        /// is switched off once at creation, so a reward weapon is display-only.
        /// </summary>
        private DisplayWeapon DisplayWeapon
        {
            get
            {
                if (this._displayWeapon == null)
                {
                    this._displayWeapon = UtilGeneral.InstantiateObject<DisplayWeapon>("Prefab UI/Display/Display Weapon", this.ContainerWeapon);
                    this._displayWeapon.SetEnableAction(false);
                }

                return this._displayWeapon;
            }
        }

        /// <summary>
        /// Checks the backing fields instead of the properties so that hiding never instantiates a
        /// prefab that has not been needed yet.
        /// </summary>
        private void HideAll()
        {
            this.ImageCurrency.gameObject.SetActive(false);
            this.ImageFurniture.gameObject.SetActive(false);
            this.DisplayCostume.gameObject.SetActive(false);

            if (this._displayCard != null)
            {
                this._displayCard.gameObject.SetActive(false);
            }

            if (this._displayWeapon != null)
            {
                this._displayWeapon.gameObject.SetActive(false);
            }
        }

        public void Show(BaseReward reward)
        {
            // A depth of -1 means the spawned display keeps its prefab depth.
            this.Show(reward, -1);
        }

        public void Show(BaseReward reward, int customDepth)
        {
            // Hiding first keeps only one view visible when the same component shows rewards of
            // different types one after another.
            this.HideAll();

            var rewardType = reward.RewardType;
            switch (rewardType)
            {
                //currency
                case "BCoins":
                case "GCash":
                case "Gems":
                case "TeamExp":
                case "Exp":
                    this.ImageCurrency.gameObject.SetActive(true);
                    // Each currency type shares this one sprite, chosen by the type string, with
                    // the amount formatted underneath.
                    UtilImage.SetReward(this.ImageCurrency, reward.RewardType);
                    this.LabelCurrency.text = UtilTextFormat.FormatNumber(reward.Value);
                    break;
                //weapon
                case "Weapon":
                    var weaponData = BaseCollectionSystem<CollectionWeapons, GameWeaponBase>.GetInstance().GetData(reward.ExtraData.ItemID);
                    this.DisplayWeapon.gameObject.SetActive(true);
                    this.DisplayWeapon.ChangeDisplay(weaponData);

                    // Only the spawned weapon and card displays take customDepth; the currency,
                    // costume and furniture views keep their own depth.
                    if (customDepth != -1)
                    {
                        this.DisplayWeapon.Depth.SetDepth(customDepth);
                    }
                    break;
                //tactic card
                case "TacticCard":
                    // Looks the card up by the reward's ItemID and shows it through the
                    // static-data overload of SetBaseCard, so no level or owned effects appear.
                    var cardData = BaseCollectionSystem<CollectionCards, GameCardsData>.GetInstance().GetData(reward.ExtraData.ItemID);
                    this.DisplayCard.gameObject.SetActive(true);
                    this.DisplayCard.SetBaseCard(cardData);

                    if (customDepth != -1)
                    {
                        this.DisplayCard.DepthManager.SetDepth(customDepth);
                    }
                    break;
                //costume, pellano
                case "GHCostume":
                    // Pellano and match costumes come from different collections but share the
                    // same costume display.
                    var gameCostumeData = BaseCollectionSystem<CollectionPellanoCostumes, GamePellanoCostumeData>.GetInstance().GetData(reward.ExtraData.ItemID);
                    this.DisplayCostume.gameObject.SetActive(true);
                    this.DisplayCostume.ChangeDisplay(gameCostumeData);
                    break;
                //costume, match
                case "MatchSkin":
                    // Same costume view as above, filled from the match costume collection
                    // instead.
                    var matchCostumeData = BaseCollectionSystem<CollectionMatchCostumes, GameMatchCostumeData>.GetInstance().GetData(reward.ExtraData.ItemID);
                    this.DisplayCostume.gameObject.SetActive(true);
                    this.DisplayCostume.ChangeDisplay(matchCostumeData);
                    break;
                //furniture
                case "Furniture":
                    this.ImageFurniture.gameObject.SetActive(true);
                    // Furniture is shown only as an image loaded by ItemID, with no label.
                    UtilImage.SetFurniture(this.ImageFurniture, reward.ExtraData.ItemID);
                    break;
            }
        }
    }
}
