/*
 * Previews one owned weapon as a rotating 3D model with its card, and sells it for BCoins. Show
 * checks the weapon is in the inventory and in the weapon collection, builds a new model, and
 * reuses the card. It prices the sale from the shop price and the inventory copy. After the sale
 * the warehouse refreshes and the receipt popup opens. Close destroys the model.
 */
using UnityEngine;

namespace TELVILIO
{
    public class PopupSellWeapon : LayerExtendPopup<PopupSellWeapon>
    {
		public Transform CardContainer;
        public Transform Container3D;
        public ShopPriceNormal Price;

        public float SpeedRotation = 0.5f;
        
		[SerializeField] private UISprite SpriteButtonSell;

        /// <summary>
        /// Rebuilt on each Show with the weapon GID.
        /// </summary>
        private PopupRequestHandler.PopupSellWeaponData _sellData;
        private string _weaponGID;
        private WeaponSkin _weapon3D;
        private DisplayWeapon _cardUI;

        public static void ShowPopup(string itemID)
        {
            PopupSellWeapon popup = ScreenShowPopup("Prefab UI/Popup Sell Weapon");
            popup.Show(itemID);
        }

        /// <summary>
        /// Rotates around the mesh bounds centre rather than the pivot, so the model spins in place
        /// whatever its pivot.
        /// </summary>
        private void Update()
        {
            if (_weapon3D != null)
            {
                Vector3 bound = _weapon3D.MainMesh.bounds.center;
                _weapon3D.transform.RotateAround(bound, Vector3.up, SpeedRotation);
            }
        }

        public void Show(string weaponGID)
        {
            _weaponGID = weaponGID;

            UserInventoryData inventory = SelfUserData.GetInstance().UserInventory;
            // Any missing inventory entry or weapon definition shows error "#9002" and leaves the
            // popup unfilled.
            if (!inventory.WeaponList.ContainsKey(weaponGID))
            {
                MainLoader.ShowPopupError("#9002"); // owned not found
                return;
            }

            UserInventoryData.InventoryWeapon invWeapon = SelfUserData.GetInstance().UserInventory.WeaponList[weaponGID];
            string weaponID = invWeapon.WeaponID;
            var collection = BaseCollectionSystem<CollectionWeapons, GameWeaponBase>.GetInstance();

            if (!collection.HaveData(weaponID))
            {
                MainLoader.ShowPopupError("#9002"); // weapon not found
                return;
            }

            GameWeaponBase weaponData = BaseCollectionSystem<CollectionWeapons, GameWeaponBase>.GetInstance().GetData(weaponID);

            // A new model is created on each Show. Close destroys it, so models do not build up.
            _weapon3D = UtilModel.GetWeaponObject(weaponData, Container3D);
            Vector3 bound = _weapon3D.MainMesh.bounds.center;
            // Shifts the model by the vector from its mesh bounds centre to its pivot, then lets
            // the weapon utility adjust the container for this weapon.
            _weapon3D.transform.position += ((_weapon3D.transform.position) - (bound)); // reset position for center object
            UtilWeapon.AdjustPopupBuyWeaponContainer(Container3D.transform, weaponData);

            if (_cardUI == null)
            {
                _cardUI = UtilGeneral.InstantiateObject<DisplayWeapon>("Prefab UI/Display/Display Weapon", CardContainer);
            }

            _cardUI.ChangeDisplay(weaponData, invWeapon.Durability);

            GameItemShopData shopData = BaseCollectionSystem<CollectionItemShop, GameItemShopData>.GetInstance().GetData(weaponID);
            // The sell price depends on the inventory copy, not only the shop price. Only its
            // BCoins part is shown.
            ItemPrice price = GameItemShopData.CalculateWeaponSellPrice(shopData.Price, invWeapon);
            Price.ChangeDisplay(price[EnumCurrency.BCoins], EnumCurrency.BCoins);
            UtilImage.SetCurrencyIcon(SpriteButtonSell, EnumCurrency.BCoins);

            _sellData = new PopupRequestHandler.PopupSellWeaponData();
            _sellData.WeaponGID = weaponGID;
        }

        public void Sell()
        {
            PopupRequestHandler.SendPopupSellWeaponRequest(_weaponGID, AfterSell);
        }

        /// <summary>
        /// Refreshes the warehouse, drops the GID from the revealed set, and closes this popup. It
        /// then shows the receipt with durability as the count.
        /// </summary>
        private void AfterSell(string name, int durability, int price)
        {
            WarehouseScreen screen = BaseExtendScreen<WarehouseScreen>.GetInstance();
            screen.ChangeMoneyVisual();
            screen.Content.Container.RefreshWeaponContainer();
            screen.RevealedWeapon.Remove(_weaponGID);
            Close();
            PopupSellInformation.ShowWeaponInfo(name, durability, price, screen.transform);
        }

        public override void Close()
        {
            // The model is deactivated first so it stops rendering this frame, since Destroy takes
            // effect at frame end.
            if (_weapon3D != null)
            {
                _weapon3D.gameObject.SetActive(false);
                Destroy(_weapon3D.gameObject);
            }

            _weapon3D = null;

            base.Close();
        }
    }
}
