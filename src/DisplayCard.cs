/*
 * Renders a tactic card in several contexts. SetBaseCard from static GameCardsData sets rarity,
 * side, colors, image and bonus lines. The BaseUserCards overload calls it, stores the card, and
 * overrides capacity, level and effects. The tactic-list methods add a progress view and a
 * selection overlay that add and remove the card through a TacticCardList. The popup methods reuse
 * the same base with level-up or get-item blocks, and SetNoTactic draws a fixed placeholder.
 * Reveal state is read from persistence and recorded on the TacticScreen when the card becomes
 * visible.
 */
namespace TELVILIO
{
    using System.Collections.Generic;
    using UnityEngine;

    public class DisplayCard : MonoBehaviour
    {
        public GameObject CapacityBlock;
        public UILabel CapacityLabel;
        public UILabel RarityLabel;
        public UILabel NameLabel;
        public GameObject IconT;
        public GameObject IconCT;
        public UILabel LevelLabel;

        public UISprite CardBorder;
        public UISprite CardHeader;
        public UISprite NameSprite;
        public UITexture CardImage;
        public UISprite BorderImage;
        public UIButton CardButton;

        public DepthManager DepthManager;
        public UIWidget Widget;

        [Header("===Content===")]
        public ItemArrange ContentTable;
        public GameObject[] ContentBlocks;
        public UILabel[] ContentLabels;
        public UISprite[] ContentIcons;
        public GameObject DescBlock;
        public UILabel DescLabel;
        public GameObject BlockHoloEpic;
        public GameObject BlockHoloLegend;

        [Header("===Tactic Scroll View===")]
        public GameObject TacticBlock;
        public UIProgressBar TacticProgressBar;
        public UILabel TacticProgressLabel;
        public GameObject TacticLevelUpBlock;
        public GameObject TacticMaxBar;
        public GameObject TacticActionControl;
        public GameObject TacticNewLabel;
        public GameObject TacticSelectedBlock;
        public UIPlayTween TacticSelectedTween;
        /// <summary>
        /// Set by SetTacticCard; TacticOnClick and TacticAfterLevelUp use it, so SetTacticCard must
        /// run before either of them.
        /// </summary>
        private TacticCardList _tacticContainer;
        /// <summary>
        /// Only ever set to true in this class, so each instance records a reveal at most once.
        /// </summary>
        private bool _checkRevealed;

        [Header("===Popup LevelUp View===")]
        public GameObject LevelupBlock;
        public UIProgressBar LevelupProgressBar;
        public UILabel LevelupProgressLabel;
        public GameObject LevelupMaxBar;
        public GameObject LevelupArrowCapacity;
        public GameObject LevelupArrowQuantity;
        public GameObject LevelupArrowEffect;

        /// <summary>
        /// Assigned only by the BaseUserCards overload of SetBaseCard; the static-data overload
        /// leaves it unchanged.
        /// </summary>
        public BaseUserCards UserCard { get; private set; }
        public string CardName 
        { 
            get { return this.NameLabel.text; }
            set { this.NameLabel.text = value; } 
        }

        public bool IsOverlay { get; private set; }
 
        /// <summary>
        /// Records the card as revealed on the first frame its widget is visible while a
        /// TacticScreen exists. The screen's RevealedItem must already hold the "UserRevealedCard"
        /// entry.
        /// </summary>
        private void Update()
        {
            if (this.UserCard == null)
            {
                return;
            }

            if (BaseExtendScreen<TacticScreen>.GetInstance() != null && !this._checkRevealed && this.Widget.isVisible)
            {
                BaseExtendScreen<TacticScreen>.GetInstance().RevealedItem["UserRevealedCard"].Add(this.UserCard.CardID);
                this._checkRevealed = true;
            }
        }

        /// <summary>
        /// EventDelegate.Set replaces any existing click handlers rather than adding to them.
        /// </summary>
        public void SetGeneralButton(bool enable, EventDelegate.Callback onClick)
        {
            this.CardButton.isEnabled = enable;
            EventDelegate.Set(this.CardButton.onClick, onClick);
        }

        /// <summary>
        /// Draws a placeholder card using NoTacticColorData and a fixed card image. It hides level,
        /// capacity, side icons and every content line, and does not change UserCard.
        /// </summary>
        public void SetNoTactic()
        {
            this.RarityLabel.text = "Default";
            this.CapacityBlock.gameObject.SetActive(false);
            this.NameLabel.text = "Free Roam";
            this.BlockHoloEpic.SetActive(false);
            this.BlockHoloLegend.SetActive(false);
            this.LevelLabel.gameObject.SetActive(false);
            this.IconT.SetActive(false);
            this.IconCT.SetActive(false);
            this.NullDescription();
            
            this.NameSprite.color = UtilColor.GetNoTacticNameColor();
            var util = UtilColor.GetInstance();
            this.BorderImage.color = util.NoTacticColorData.OutlineRarityCardColor;
            this.CardBorder.color = util.NoTacticColorData.BorderRarityCardColor;
            this.CardHeader.color = util.NoTacticColorData.HeaderRarityCardColor;
            this.RarityLabel.color = util.NoTacticColorData.TintRarityCardColor;
            this.RarityLabel.effectColor = util.NoTacticColorData.OutlineRarityCardColor;
            this.RarityLabel.applyGradient = false;
            UtilImage.SetCard(this.CardImage, "T000001");
        }

        /// <summary>
        /// Calls SetBaseCard before switching blocks so that the popup starts from a fully drawn
        /// card. The bar is clamped, but the label is not: Amount 30 and UpgradeAmount 20 give a
        /// full bar and "30/20". The effect arrow shows if any entry in effectLabelInc is true.
        /// </summary>
        public void SetPopupLevelupCard(BaseUserCards cardData, bool capacityInc, bool quantityInc, List<bool> effectLabelInc)
        {
            this.SetBaseCard(cardData);
            this.TacticBlock.SetActive(false);
            this.LevelupBlock.SetActive(true);

            var newAmount = cardData.Amount;
            this.LevelupProgressBar.value = Mathf.Clamp01(newAmount / (float)cardData.UpgradeAmount);
            this.LevelupProgressLabel.text = string.Format("{0}/{1}", newAmount, cardData.UpgradeAmount);


            var isMax = cardData.IsMaxLevel;
            this.LevelupProgressBar.gameObject.SetActive(!isMax);
            this.LevelupMaxBar.SetActive(isMax);

            this.LevelupArrowCapacity.SetActive(capacityInc);
            this.LevelupArrowQuantity.SetActive(quantityInc);
            this.LevelupArrowEffect.SetActive(effectLabelInc.Exists((o) =>
                {
                    var isTrue = true;
                    return o == isTrue;
                }));
        }

        /// <summary>
        /// Shows progress toward the next level with the level-up prompt and action controls
        /// hidden. The max bar replaces the progress bar at max level.
        /// </summary>
        public void SetPopupGetItemCard(BaseUserCards cardData, int amount)
        {
            this.TacticBlock.SetActive(true);
            this.SetBaseCard(cardData);
            
            var newAmount = cardData.Amount;
            this.TacticProgressBar.value = Mathf.Clamp01(newAmount / (float)cardData.UpgradeAmount);
            this.TacticProgressLabel.text = string.Format("{0}/{1}", newAmount, cardData.UpgradeAmount);

            var isMax = cardData.IsMaxLevel;
            this.TacticProgressBar.gameObject.SetActive(!isMax);
            this.TacticLevelUpBlock.SetActive(false);
            this.TacticMaxBar.SetActive(isMax);            
            this.TacticActionControl.SetActive(false);
        }

        /// <summary>
        /// Resets the overlay directly, without the tween. Exactly one state shows: the progress
        /// bar when the card is neither ready to level nor at max, the level-up block when it is
        /// ready and not at max, or the max bar at max. The "new" label shows while persistence has
        /// not yet marked the card as revealed.
        /// </summary>
        public void SetTacticCard(BaseUserCards data, TacticCardList cardList)
        {
            this.IsOverlay = false;
            this.TacticSelectedBlock.SetActive(false);
            this._tacticContainer = cardList;

            this.SetBaseCard(data);
            this.TacticBlock.SetActive(true);
            this.TacticProgressBar.value = Mathf.Clamp01(data.Amount / (float)data.UpgradeAmount);
            this.TacticProgressLabel.text = string.Format("{0}/{1}", data.Amount, data.UpgradeAmount);
            
            var isLevelUp = data.IsCardLevelUp;
            var isMax = data.IsMaxLevel;
            this.TacticProgressBar.gameObject.SetActive(!isLevelUp && !isMax);
            this.TacticLevelUpBlock.SetActive(isLevelUp && !isMax);            
            
            this.TacticMaxBar.SetActive(isMax);

            var isRevealed = BasePersistenceSystem<UserDataPersistenceSystem>.GetInstance().RevealedItem.IsItemRevealed("UserRevealedCard", data.CardID);
            this.TacticNewLabel.SetActive(!isRevealed);
        }

        /// <summary>
        /// Acts only on a change, so repeated calls do not replay the tween; the tween plays
        /// forward when showing and when hiding.
        /// </summary>
        public void TacticSetOverlay(bool show)
        {
            if (this.IsOverlay != show)
            {
                this.IsOverlay = show;
                this.TacticSelectedBlock.SetActive(show);
                this.TacticSelectedTween.Play(true);
            }
        }
        /// <summary>
        /// Toggles selection. Removal always clears the overlay, while adding shows it only if the
        /// list's AddCard returns true.
        /// </summary>
        public void TacticOnClick()
        {
            if (this.IsOverlay)
            {
                this._tacticContainer.RemoveCard(this.UserCard.CardID);
                this.TacticSetOverlay(false);
            }
            else
            {
                if (this._tacticContainer.AddCard(this.UserCard.CardID))
                {
                    this.TacticSetOverlay(true);
                }
            }
        }

        public void TacticShowPopupLevelup()
        {
            // TacticAfterLevelUp runs as the popup's callback.
            PopupLevelUpCard.ShowPopup(this.UserCard, this.TacticAfterLevelUp);
        }

        /// <summary>
        /// Shows the get-card popup, which runs tutorial step 7 when it closes, then refreshes
        /// currency. SetTacticCard clears the overlay, so the overlay state is saved first and
        /// restored after the redraw. Tactic data, eligibility for the card's side and the screen's
        /// card setup are then refreshed.
        /// </summary>
        private void TacticAfterLevelUp()
        {
            PopupGetItem.ShowPopupGetCard(this.UserCard.CardID, () => { TutorialManager.HandleTutorialUI(7); });
            BaseExtendScreen<TacticScreen>.GetInstance().RefreshCurrency();
            var isOverlay = this.IsOverlay;
            this.SetTacticCard(this.UserCard, this._tacticContainer);

            if (isOverlay)
            {
                this.TacticSetOverlay(true);
            }

            var data = TacticData.GetInstance();
            data.RefreshCardData();
            data.RefreshEligible(this.UserCard.IsCounterCard);
            BaseExtendScreen<TacticScreen>.GetInstance().Card.CardSetup.Refresh();
        }

        /// <summary>
        /// Stores the card before the static overload runs. That overload fills the capacity,
        /// description and an empty level from static data, which are then overwritten with the
        /// user's capacity, level and effects.
        /// </summary>
        public void SetBaseCard(BaseUserCards userCard)
        {
            var cardData = userCard.CardData;
            this.UserCard = userCard;
            this.SetBaseCard(cardData);
            this.CapacityBlock.gameObject.SetActive(true);
            this.CapacityLabel.text = string.Format("{0}", userCard.Capacity);
            this.LevelLabel.text = string.Format("Lv. {0}", this.UserCard.Level);
            this.SetDescription(userCard.CardData, userCard.Effects);
        }

        /// <summary>
        /// Rarities 0 and 1 both read "Common", and values outside 0 to 5 read "Undefined". The
        /// color tables are indexed directly by rarity, so each table needs an entry for every
        /// rarity used. Only rarities 4 and 5 show a holo block.
        /// </summary>
        public void SetBaseCard(GameCardsData cardData)
        {
            var rarity = cardData.Rarity;
            var isT = cardData.IsTerrorist;
            var rarityLabel = string.Empty;

            switch (rarity)
            {
                case 0:
                    rarityLabel = "Common";
                    break;
                case 1:
                    rarityLabel = "Common";
                    break;
                case 2:
                    rarityLabel = "Uncommon";
                    break;
                case 3:
                    rarityLabel = "Rare";
                    break;
                case 4:
                    rarityLabel = "Epic";
                    break;
                case 5:
                    rarityLabel = "Legendary";
                    break;
                default:
                    rarityLabel = "Undefined";
                    break;
            }

            switch (rarity)
            {
                case 4:
                    this.BlockHoloEpic.SetActive(true);
                    this.BlockHoloLegend.SetActive(false);
                    break;
                case 5:
                    this.BlockHoloEpic.SetActive(false);
                    this.BlockHoloLegend.SetActive(true);
                    break;
                default:
                    this.BlockHoloEpic.SetActive(false);
                    this.BlockHoloLegend.SetActive(false);
                    break;
            }

            this.SetDescription(cardData, cardData.BonusEffects);

            this.CapacityBlock.gameObject.SetActive(true);
            this.CapacityLabel.text = string.Format("{0}", cardData.Cost);
            this.RarityLabel.text = rarityLabel;
            this.NameLabel.text = string.Format("{0}", cardData.Name);
            this.IconT.SetActive(isT);
            this.IconCT.SetActive(!isT);
            this.LevelLabel.text = string.Empty;
            this.NameSprite.color = UtilColor.GetCardSideColor(isT);
            this.BorderImage.color = UtilColor.GetCardSideColor(isT);
            this.CardBorder.color = UtilColor.GetInstance().BorderRarityCardColor[rarity];
            this.CardHeader.color = UtilColor.GetInstance().HeaderRarityCardColor[rarity];
            this.RarityLabel.color = UtilColor.GetInstance().TintRarityCardColor[rarity];
            this.RarityLabel.effectColor = UtilColor.GetInstance().OutlineRarityCardColor[rarity];

            // A non-empty gradient list is read at positions 0 and 1, so it must hold at least two
            // colors.
            if (UtilColor.GetInstance().GradientRarityCardColor[rarity].Count > 0)
            {
                this.RarityLabel.gradientTop = UtilColor.GetInstance().GradientRarityCardColor[rarity][0];
                this.RarityLabel.gradientBottom = UtilColor.GetInstance().GradientRarityCardColor[rarity][1];
                this.RarityLabel.applyGradient = true;
            }
            else
            {
                this.RarityLabel.applyGradient = false;
            }

            UtilImage.SetCard(this.CardImage, cardData.CardID);
        }

        /// <summary>
        /// Hides every content line and the description, as used by the placeholder card.
        /// </summary>
        private void NullDescription()
        {
            foreach (var block in this.ContentBlocks)
            {
                block.SetActive(false);
            }

            this.DescBlock.SetActive(false);
        }

        /// <summary>
        /// Fills content lines in order: first each positive tactic value, then the route, then
        /// Stats and Effect bonuses. The remaining lines up to the third are hidden and the table
        /// is rearranged. Example: RouteAB -30 gives "Route A +30%", 20 gives "Route B +20%", and 0
        /// adds no line.
        /// </summary>
        private void SetDescription(GameCardsData cardData, List<GameCardsData.CardsEffectBonus> effectList)
        {
            var tacticValue = cardData.TacticValue;
            var routeValue = cardData.RouteAB;
            var description = cardData.Description;
            var contentIndex = 0;

            //TacticStat
            var iconT = "icon_stat_tactic";
            // Reads exactly eight tactic values, naming each by the same index in TacticKey.
            for (var i = 0; i < 8; i++)
            {
                var value = tacticValue[i];

                if (value > 0)
                {
                    string name = GameCardsData.CardTacticValue.TacticKey[i];
                    this.SetContent(name, value.ToString(), iconT, ref contentIndex);
                }
            }

            //Route A/B
            if (routeValue < 0)
            {
                this.SetContent("Route A", -(routeValue) + "%", iconT, ref contentIndex);
            }
            else if (routeValue > 0)
            {
                this.SetContent("Route B", routeValue + "%", iconT, ref contentIndex);
            }

            var iconStats = "icon_stat_buff";
            var iconEffect = "icon_stat_armor";
            // Effect types other than "Stats" and "Effect" are skipped and use no line.
            for (var i = 0; i < effectList.Count; i++)
            {
                var effect = effectList[i];
                if (effect.Type.Equals("Stats"))
                {
                    var bonusName = ConstAttribute.GetAttrName(effect.Attr);
                    this.SetContent(bonusName, effect.Value.ToString(), iconStats, ref contentIndex);
                }
                else if (effect.Type.Equals("Effect"))
                {
                    string name = effect.Attr;
                    this.SetContent(name, effect.Value.ToString(), iconEffect, ref contentIndex);
                }
            }

            for (; contentIndex < 3; contentIndex++)
            {
                this.ContentBlocks[contentIndex].SetActive(false);
            }


            if (!string.IsNullOrEmpty(description))
            {
                this.DescBlock.SetActive(true);
                this.DescLabel.text = description;
            }
            else
            {
                this.DescBlock.SetActive(false);
            }

            // Arranging after visibility changes lets the table close the gaps left by hidden
            // lines.
            this.ContentTable.Arrange();
        }

        /// <summary>
        /// Writes one line, such as "Route A" and "30%" becoming "Route A +30%". It then advances
        /// the shared index so the next call fills the next line.
        /// </summary>
        private void SetContent(string type, string value, string icon, ref int index)
        {
            this.ContentLabels[index].text = string.Format("{0} +{1}", type, value);
            this.ContentIcons[index].spriteName = icon;
            this.ContentBlocks[index].SetActive(true);
            UtilColor.SetCardBulletPointColor(this.ContentIcons[index], icon);
            index++;
        }
    }
}
