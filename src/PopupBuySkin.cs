/*
 * Runs the popup for buying one or more copies of a skin. ShowPopup opens the prefab and calls
 * Show, which fills the item card, poses one match figure or a male and female pair, loads the
 * shop data and starts at one copy. Update spins whichever models are set. ChangePrice is the
 * single place that stores the amount and refreshes the price, amount label and the add/reduce
 * buttons. Buy sends the request and AfterBuyComplete refreshes the shop. Close unsets the models
 * so spinning stops.
 */
using UnityEngine;

namespace TELVILIO
{
    public class PopupBuySkin : LayerExtendPopup<PopupBuySkin>
    {
        public Transform CardContainer;
        public Transform SkinContainer;
        public Transform SkinMalePosition;
        public Transform SkinFemalePosition;
        public PopupBuyPrice Price;
        public GameObject ReduceButton;
        public GameObject AddButton;
        public UILabel AmountLabel;

        /// <summary>
        /// Degrees added about the world up axis on every frame, so the spin speed depends on frame
        /// rate.
        /// </summary>
        public float SpeedSkinRotation = 0.5f;

        /// <summary>
        /// Models spun by Update; the second stays null for a match skin.
        /// </summary>
        private Transform _firstModel;
        private Transform _secondModel;

        private ShopCardUI _clickedShopCard;
        private ItemCardUI _thisShopCard;
        private GameItemShopData _shopData;
        private EnumCostume _costumeType;
        /// <summary>
        /// Copies the player has chosen; ChangePrice keeps it at 1 or above when stepping up from
        /// 1.
        /// </summary>
        private int _currentAmount;
        private int _cost;
        private ModelSkinContainer _modelSkin;
        
        public static void ShowPopup(string costumeID, EnumCostume costumeType, ShopCardUI shopCard)
        {
            PopupBuySkin thisPopup = ScreenShowPopup("Prefab UI/Popup Buy Skin");
            thisPopup.Show(costumeID, costumeType, shopCard);
        }

        private void Awake()
        {
            // The model container is created once per popup instance and reused by every later
            // Show.
            _modelSkin = UtilGeneral.InstantiateObject<ModelSkinContainer>("Prefab 3D/Model Skin Container", this.SkinContainer);
        }
        
        private void Update()
        {
            if (_firstModel != null)
            {
                _firstModel.Rotate(Vector3.up, SpeedSkinRotation);
            }
            if (_secondModel != null)
            {
                _secondModel.Rotate(Vector3.up, SpeedSkinRotation);
            }
        }

        public void Show(string costumeID, EnumCostume costumeType, ShopCardUI shopCard)
        {
            _clickedShopCard = shopCard;
            _costumeType = costumeType;
            
            // The card is made on the first Show and only redrawn afterwards, so the popup
            // instance can be shown again.
            if (_thisShopCard == null)
            {
                _thisShopCard = ItemCardUI.ShowSkinCard(CardContainer, costumeID, costumeType, false);
            }
            else
            {
                _thisShopCard.DisplaySkin(costumeID, costumeType);
            }

            ModelSkinContainer modelSkin = _modelSkin;
            
            // A match costume poses one figure picked by the costume's gender. Any other costume
            // poses both genders at the two marker positions.
            if (UtilCostume.IsMatchType(costumeType))
            {
                modelSkin.InitMatchModel(costumeID);
                // The weapon is hidden so only the skin is shown.
                modelSkin.MatchContainer.Current.HideWeapon();

                var matchCostumeData = CollectionMatchCostumes.GetInstance().GetData(costumeID);
                bool gender = matchCostumeData.Gender;
                _firstModel = modelSkin.MatchContainer.GetFigure(gender).transform;
            }
            else
            {
                modelSkin.InitWholeDefaultOneCustom(costumeID, true);
                modelSkin.InitWholeDefaultOneCustom(costumeID, false);
                modelSkin.SetPositionPellanoModel(SkinMalePosition.position, true);
                modelSkin.SetPositionPellanoModel(SkinFemalePosition.position, false);
                _firstModel = modelSkin.FigureContainer.GetFigure(true).transform;
                _secondModel = modelSkin.FigureContainer.GetFigure(false).transform;
                modelSkin.FigureContainer.SetActiveAllFigure(true);
            }

            _shopData = CollectionItemShop.GetInstance().GetData(costumeID);
            // Each Show starts from one copy, whatever was chosen last time.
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

        /// <summary>
        /// Sets the amount to as many single-unit prices as the balance covers, e.g. 250 gems at a
        /// price of 100 gives 2. A balance below one price gives 0, which ChangePrice turns into 1.
        /// </summary>
        public void MaxAmount()
        {
            SelfUserCharData userCharData = SelfUserData.GetInstance().UserCharData;
            // An item with no B-Coins price is treated as a gems item. The bool then selects which
            // side of the price and discount data is read.
            bool isPremium = _shopData.Price.BCoins == 0;
            // The discounted price is used only when a discount is set for that currency side.
            int price = _shopData.GetDiscount()[isPremium] != 0 ? _shopData.GetDiscountedPrice()[isPremium] : _shopData.Price[isPremium];

            int maxAmount;
            if (isPremium)
            {
                maxAmount = userCharData.Gems / price;
            }
            else
            {
                maxAmount = userCharData.GCash / price;
            }
            
            ChangePrice(maxAmount);
        }
        
        private void ChangePrice(int amount)
        {
            // A zero amount is raised to one copy through a second call.
            if (amount == 0)
            {
                ChangePrice(1);
                return;
            }
            
            _currentAmount = amount;

            SelfUserCharData userCharData = SelfUserData.GetInstance().UserCharData;
            bool isPremium = _shopData.Price.BCoins == 0;
            int price = _shopData.GetDiscount()[isPremium] != 0 ? _shopData.GetDiscountedPrice()[isPremium] : _shopData.Price[isPremium];
            
            // The displayed price is looked up by the amount itself, not computed from the unit
            // price used for the button checks.
            Price.DisplayPrice(_shopData.Price[amount], _shopData.GetDiscount());
            AmountLabel.text = $"x{amount}";
            // The reduce button is hidden at one copy.
            ReduceButton.SetActive(amount != 1);
            
            if (isPremium)
            {
                // The add button shows only if one more copy is affordable, e.g. 300 gems, price
                // 100, amount 2 needs 100 × 3 = 300, so it stays visible.
                AddButton.SetActive(userCharData.Gems >= price * (amount + 1));
            }
            else
            {
                AddButton.SetActive(userCharData.GCash >= price * (amount + 1));
            }
        }
        
        public void BuyWithCash()
        {
            Buy(false);
        }

        public void BuyWithCredit()
        {
            Buy(true);
        }

        /// <summary>
        /// Checks the balance of the chosen currency against the discounted unit price and shows a
        /// notice if it falls short. It then maps the price's currency to a buy method number and
        /// sends the request with the current amount.
        /// </summary>
        private void Buy(bool isPremium)
        {
            ItemPrice discountedPrice = _shopData.GetDiscountedPrice();
            SelfUserCharData userCharData = SelfUserData.GetInstance().UserCharData;
            
            _cost = discountedPrice[isPremium];
            EnumCurrency priceType = discountedPrice.GetPriceType(isPremium);

            // On the premium path gems are checked whatever currency type the price reports. That
            // reported type still picks the buy method below.
            if (isPremium)
            {
                if (userCharData.Gems < _cost)
                {
                    GeneralPopUpConfirmation.ShowInformation("Not Enough Gems", "You don't have enough gems to buy skin");
                    return;
                }
            }
            else if (priceType == EnumCurrency.GCash)
            {
                if (userCharData.GCash < _cost)
                {
                    GeneralPopUpConfirmation.ShowInformation("Not Enough GCash", "You don't have enough GCash to buy skin.");
                    return;
                }
            }
            else if (priceType == EnumCurrency.BCoins)
            {
                if (userCharData.BCoins < _cost)
                {
                    GeneralPopUpConfirmation.ShowInformation("Not Enough BCoins", "You don't have enough BCoins to buy skin.");
                    return;
                }
            }
            
            int buyMethod;
            // B-Coins maps to 1 and Gems to 2. Any other currency maps to 4.
            if (priceType == EnumCurrency.BCoins)
            {
                buyMethod = 1;
            }
            else if (priceType == EnumCurrency.Gems)
            {
                buyMethod = 2;
            }
            else
            {
                buyMethod = 4;
            }
            
            PopupRequestHandler.SendPopupBuySkinRequest(_shopData.ItemID, buyMethod, _currentAmount, AfterBuyComplete);
        }

        /// <summary>
        /// Runs when the buy request completes. It refreshes the shop's money display and both
        /// cards, then closes before opening the item-received popup with the amount bought.
        /// </summary>
        private void AfterBuyComplete(string costumeID, bool isMatch)
        {
            ShopScreen.GetInstance().ChangeMoneyVisual();
            _thisShopCard.DisplaySkin(costumeID, _costumeType);
            _clickedShopCard.RefreshDisplaySkin();
            Close();

            PopupGetItem.ShowPopupGetSkin(costumeID, isMatch, _currentAmount);
        }
        
        public override void Close()
        {
            // Rotations are reset so the next Show starts the models from their rest pose.
            if (_firstModel != null)
            {
                _firstModel.localRotation = Quaternion.identity;
            }
            
            if (_secondModel != null)
            {
                _secondModel.localRotation = Quaternion.identity;
            }
            
            _firstModel = null;
            _secondModel = null;

            base.Close();
        }
    }
}
