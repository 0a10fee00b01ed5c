/*
 * Spins 3D previews while the player picks a quantity, and updates the sell price for that
 * quantity. The card and model container are created on the first Show and reused after that.
 * Match skins load one gendered model with its weapon hidden. Pellano costumes load a male and a
 * female model at fixed positions. Sell sends the chosen amount, and AfterSell refreshes the
 * warehouse before swapping to the sale receipt. Close resets the models' rotation.
 */
using UnityEngine;

namespace TELVILIO
{
    /// <summary>
    /// Sells one or more copies of a match skin or pellano costume, with spinning 3D previews.
    /// </summary>
    public class PopupSellSkin : LayerExtendPopup<PopupSellSkin>
    {
        public Transform            CardContainer;
        public Transform            SkinContainer;
        public Transform            SkinMalePosition;
        public Transform            SkinFemalePosition;
        public ShopPriceNormal      Price;

        public GameObject           ReduceButton;
        public GameObject           AddButton;

        public UILabel              AmountLabel;
        
        public float                SpeedSkinRotation = 0.5f;

		public UISprite SpriteButtonSell;

        /// <summary>
        /// Models that Update spins. Null means nothing spins, and Close sets both to null.
        /// </summary>
        private Transform           _firstModel;
        private Transform           _secondModel;

        private GameItemShopData    _shopData;
        private int                 _currentAmount;
        /// <summary>
        /// How many copies can be sold, which caps the Add button.
        /// </summary>
        private int                 _skinAmount;

        private ModelSkinContainer  _modelSkin;
        private ItemCardUI          _cardUI;

        private EnumCostume         _costumeType;

        public static void ShowPopup(string costumeID, EnumCostume costumeType)
        {
            PopupSellSkin popup = ScreenShowPopup("Prefab UI/Popup Sell Skin");
            popup.Show(costumeID, costumeType);
        }

        /// <summary>
        /// Turns each model by SpeedSkinRotation degrees per frame, so the spin speed follows the
        /// frame rate.
        /// </summary>
        private void Update()
        {
            if (_firstModel != null)
                _firstModel.Rotate(Vector3.up, SpeedSkinRotation);

            if (_secondModel != null)
                _secondModel.Rotate(Vector3.up, SpeedSkinRotation);
        }

        public void Show(string costumeID, EnumCostume costumeType)
        {
            _costumeType = costumeType;

            // The card is built only on the first Show and redrawn after that, so reopening does
            // not stack cards.
            if (_cardUI == null)
            {
                _cardUI = ItemCardUI.ShowSkinCard(CardContainer, costumeID, costumeType, true);
            }
            else
            {
                _cardUI.DisplaySkin(costumeID, costumeType, true);
            }

            if (_modelSkin == null)
            {
                _modelSkin = UtilGeneral.InstantiateObject<ModelSkinContainer>("Prefab 3D/Model Skin Container", SkinContainer);
            }

            ModelSkinContainer skin = _modelSkin;

            if (UtilCostume.IsMatchType(_costumeType))
            {
                skin.InitMatchModel(costumeID, true);
                skin.MatchContainer.Current.HideWeapon();

                GameMatchCostumeData matchCostumeData = BaseCollectionSystem<CollectionMatchCostumes, GameMatchCostumeData>.GetInstance().GetData(costumeID);
                // The costume's Gender flag picks which figure is spun, true meaning the male
                // figure for GetFigure.
                bool isMale = matchCostumeData.Gender;
                _firstModel = skin.MatchContainer.GetFigure(isMale).transform;
            }
            else
            {
                // Both the male and female figure take the custom costume, one call per gender
                // flag.
                skin.InitWholeDefaultOneCustom(costumeID, true);
                skin.InitWholeDefaultOneCustom(costumeID, false);
                skin.SetPositionPellanoModel(SkinMalePosition.position, true);
                skin.SetPositionPellanoModel(SkinFemalePosition.position, false);

                _firstModel = skin.FigureContainer.GetFigure(true).transform;
                _secondModel = skin.FigureContainer.GetFigure(false).transform;
                skin.FigureContainer.SetActiveAllFigure(true);
            }

            _shopData = BaseCollectionSystem<CollectionItemShop, GameItemShopData>.GetInstance().GetData(costumeID);

            UserInventoryData.EquipAmountData eqAmount;

            if (UtilCostume.IsMatchType(_costumeType))
            {
                // Match skins equipped on players cannot be sold. Example: 5 owned with 2 on
                // players leaves 3.
                eqAmount = SelfUserData.GetInstance().UserInventory.MatchSkinList[_shopData.ItemID];
                _skinAmount = eqAmount.Amount - eqAmount.PlayerList.Count;
            }
            else
            {
                eqAmount = SelfUserData.GetInstance().UserInventory.PellanoCostumeList[_shopData.ItemID];
                _skinAmount = eqAmount.Amount;
            }

            // Every Show starts the quantity at 1.
            ChangePrice(1);
        }

        public void AddAmount()
        {
            ChangePrice(_currentAmount + 1);
        }

        public void ReduceAmount()
        {
            ChangePrice(_currentAmount - 1);
        }

        public void MaxAmount()
        {
            ChangePrice(_skinAmount);
        }

        /// <summary>
        /// Any amount of zero or less is pulled back to 1 by a recursive call. MaxAmount with no
        /// sellable copies therefore still shows 1.
        /// </summary>
        private void ChangePrice(int amount)
        {
            if (amount <= 0)
            {
                ChangePrice(1);
                return;
            }

            _currentAmount = amount;

			var isMatchType = UtilCostume.IsMatchType(_costumeType);
			// The price and button icon come from the shop data for the whole quantity and whether
			// the costume is a match type.
			ItemPrice price = _shopData.GetSkinSellPrice(isMatchType, amount);

			Price.ChangeDisplay(price, false);
			UtilImage.SetCurrencyIcon(SpriteButtonSell, price.GetPriceType(false));

            AmountLabel.text = string.Format("x{0}", amount);

            // Reduce hides at 1, and Add hides once the amount reaches the sellable count.
            // Example: with 3 sellable, Add disappears at x3.
            ReduceButton.SetActive(amount != 1);
            AddButton.SetActive(_skinAmount > amount);
        }

        public void Sell()
        {
            PopupRequestHandler.SendPopupSellSkinRequest(_shopData.ItemID, _currentAmount, AfterSell);
        }

        /// <summary>
        /// Refreshes the warehouse money and skin list and drops the costume from its revealed set.
        /// It then closes this popup before opening the receipt.
        /// </summary>
        public void AfterSell(string costumeID, int amount, int price)
        {
            WarehouseScreen screen = BaseExtendScreen<WarehouseScreen>.GetInstance();
            screen.ChangeMoneyVisual();
            screen.Content.Container.RefreshSkinContainer();
            screen.RevealedSkin.Remove(costumeID);

            string skinName = string.Empty;
            EnumCurrency priceCurrency = EnumCurrency.GCash;

            // ClassType 2 reads the match costume name and pays in BCoins. 3 reads the pellano
            // name and pays in GCash. Any other type leaves the name empty with GCash.
            if (_shopData.ClassType == 2)
            {
                skinName = BaseCollectionSystem<CollectionMatchCostumes, GameMatchCostumeData>.GetInstance().GetData(costumeID).Name;
                priceCurrency = EnumCurrency.BCoins;
            }
            else if (_shopData.ClassType == 3)
            {
                skinName = BaseCollectionSystem<CollectionPellanoCostumes, GamePellanoCostumeData>.GetInstance().GetData(costumeID).Name;
                priceCurrency = EnumCurrency.GCash;
            }

            Close();
            PopupSellInformation.ShowSkinInfo(skinName, amount, price, priceCurrency, screen.transform);
        }

        /// <summary>
        /// Restores identity rotation so reused models face forward the next time the popup opens.
        /// Clearing the references also stops Update's spin.
        /// </summary>
        public override void Close()
        {
            if (_firstModel != null)
                _firstModel.localRotation = Quaternion.identity;

            if (_secondModel != null)
                _secondModel.localRotation = Quaternion.identity;

            _firstModel = null;
            _secondModel = null;

            base.Close();
        }
    }
}
