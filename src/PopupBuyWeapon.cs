/*
 * Runs the popup for buying a weapon at a chosen durability. Show makes the display card once,
 * spawns a new 3D weapon each time, centres it and opens on durability 12. Update spins the weapon
 * about its mesh centre. BuyWithCash and BuyWithCredit pick a price for the current durability and
 * pass it to Buy with a buy method of 1 or 2. Close destroys the 3D model, so each Show builds a
 * fresh one.
 */
using UnityEngine;

namespace TELVILIO
{
    public class PopupBuyWeapon : LayerExtendPopup<PopupBuyWeapon>
    {
        public Transform WeaponCardParent;
        public Transform Container3D;
        public PopupBuyPrice Price;
        public UILabel LabelTitle;

        public float SpeedWeaponRotation = 0.5f;

        private GameWeaponBase _weaponData;
        private DisplayWeapon _card;
        private WeaponSkin _weapon3D;
        private GameItemShopData _shopData;
        /// <summary>
        /// Current durability; it indexes the price data and is sent with the buy request.
        /// </summary>
        private int _durability;
        private bool _isPremium;

        
        public static void ShowPopup(string itemID)
        {
            PopupBuyWeapon thisPopup = ScreenShowPopup("Prefab UI/Popup Buy Weapon");
            thisPopup.Show(itemID);
        }

        private void Update()
        {
            if (_weapon3D != null)
            {
                // Rotating about the mesh bounds centre rather than the pivot keeps an off-centre
                // model turning in place.
                Vector3 weaponCenter = _weapon3D.MainMesh.bounds.center;

                _weapon3D.transform.RotateAround(weaponCenter, Vector3.up, SpeedWeaponRotation);
            }
        }

        public void Show(string weaponID)
        {
            if (_card == null)
            {
                _card = UtilGeneral.InstantiateObject<DisplayWeapon>("Prefab UI/Display/Display Weapon", WeaponCardParent);
            }

            GameWeaponBase weaponData = CollectionWeapons.GetInstance().GetData(weaponID);
            _weapon3D = UtilModel.GetWeaponObject(weaponData, Container3D);
            Vector3 weaponCenter = _weapon3D.MainMesh.bounds.center;
            // Moves the weapon by the gap between its pivot and its bounds centre. With the pivot
            // at the origin and the centre at (1,0,0) it moves by (−1,0,0), so the centre lands
            // where the pivot was.
            _weapon3D.transform.position += _weapon3D.transform.position - weaponCenter;

            _weaponData = weaponData;
            _shopData = CollectionItemShop.GetInstance().GetData(weaponID);

            UtilWeapon.AdjustPopupBuyWeaponContainer(Container3D.transform, weaponData);
            // The popup always opens on durability 12.
            ChangeTabDurability(12, false);
            
            LabelTitle.text = $"Buy {weaponData.Name}";
        }

        private void ChangeTabDurability(int durability, bool isPermanent)
        {
            _durability = durability;
            _card.ChangeDisplay(_weaponData, durability);
            Price.DisplayPrice(_shopData.Price[durability], _shopData.GetDiscount());
        }
        
        public void BuyWithCash()
        {
            // The discounted price for this durability is used only when the cash-side discount is
            // non-zero.
            int price = _shopData.GetDiscount()[false] != 0 ? _shopData.GetDiscountedPrice()[_durability][false] : _shopData.Price[_durability][false];
            Buy(price, 1);
        }

        public void BuyWithCredit()
        {
            int price = _shopData.GetDiscount()[true] != 0 ? _shopData.GetDiscountedPrice()[_durability][true] : _shopData.Price[_durability][true];
            Buy(price, 2);
        }

        private void Buy(int price, int buyMethod)
        {
            SelfUserCharData userCharData = SelfUserData.GetInstance().UserCharData;
            // Method 2 is the gems path and is checked against gems. Method 1 is checked against
            // B-Coins.
            _isPremium = buyMethod == 2;

            if (_isPremium)
            {
                if (userCharData.Gems < price)
                {
                    GeneralPopUpConfirmation.ShowInformation("Not Enough Gems", "You don't have enough Gems to buy weapon");
                    return;
                }
            }
            else
            {
                if (userCharData.BCoins < price)
                {
                    GeneralPopUpConfirmation.ShowInformation("Not Enough B-Coins", "You don't have enough B-Coins to buy weapon.");
                    return;
                }
            }

            PopupRequestHandler.SendPopupBuyWeaponRequest(_shopData.ItemID, _durability, buyMethod, AfterBuyComplete);
        }
        
        /// <summary>
        /// Refreshes the shop's money display and closes first. It then opens the item-received
        /// popup with the inventory entry's durability as the quantity.
        /// </summary>
        private void AfterBuyComplete(UserInventoryData.InventoryWeapon invWeaponData)
        {
            ShopScreen.GetInstance().ChangeMoneyVisual();
            Close();
            
            int quantity = invWeaponData.Durability;
            PopupGetItem.ShowPopupGetWeapon(invWeaponData.WeaponID, quantity);
        }
        
        public override void Close()
        {
            if (_weapon3D != null)
            {
                // The object is hidden at once because Destroy removes it only at the end of the
                // frame.
                _weapon3D.gameObject.SetActive(false);
                Destroy(_weapon3D.gameObject);
            }
            
            _weapon3D = null;            

            base.Close();
        }
    }
}
