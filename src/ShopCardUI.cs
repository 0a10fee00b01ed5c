/*
 * Shows one shop card for either a weapon or a skin, in a buyable or a locked state, and tracks
 * when a newly shown item has been seen. The Display methods store the current item ID, costume
 * type and kind, and switch between the item and weapon visuals. They also pick the price,
 * discount badge and new label, and rebind the buy button to the matching popup. Update watches
 * the card's widget and, the first time a buyable card becomes visible, records the item as
 * revealed on the shop screen and clears its notification.
 */
using UnityEngine;

namespace TELVILIO
{
    public class ShopCardUI : MonoBehaviour
    {
        public ItemCardUI ItemCard;
        public DisplayWeapon WeaponCard;
        public GameObject NewLabel;

        public ShopDiscount DiscountMainWeapon;
        public ShopDiscount DiscountAdditionalWeapon;
        public ShopDiscount DiscountSkin;
        public ShopPrice BuyPrice;
        public ButtonTELVILIO BuyButton;
        public UIWidget Widget;

        public ShopLockedCardUI LockedCard;

        private string _currentItemID;
        private EnumCostume _currentCostumeType;
        private bool _isWeapon;
        /// <summary>
        /// Guards the reveal in Update so it runs once per display. The buyable Display methods
        /// reset it to false and the locked ones set it to true, so locked items are never recorded
        /// as revealed.
        /// </summary>
        private bool _checkRevealed;

        private void Update()
        {
            // Needs an item ID, no reveal yet in this display, and a visible widget; a card that
            // was never given an item stays idle.
            if (!string.IsNullOrEmpty(_currentItemID) && !_checkRevealed && Widget.isVisible)
            {
                // The key selects the set in ShopScreen.RevealedItem and is the same key used with
                // IsItemRevealed below for that kind.
                string revealedItemModel = _isWeapon ? "ShopRevealedWeapon" : "ShopRevealedSkin";
                ShopScreen shopScreen = ShopScreen.GetInstance();
                shopScreen.RevealedItem[revealedItemModel].Add(_currentItemID);
                // Passes the kind so the item tab can drop this ID from the weapon or costume
                // badge groups.
                shopScreen.DisplayItem.UpdateNotification(_isWeapon,_currentItemID);
                _checkRevealed = true;
            }
        }

        public void DisplayWeapon(string weaponID, ItemPrice price, ItemPrice discount)
        {
            _currentItemID = weaponID;
            _isWeapon = true;
            _checkRevealed = false;

            ItemCard.gameObject.SetActive(false);
            WeaponCard.gameObject.SetActive(true);

            GameWeaponBase dataWeapon = CollectionWeapons.GetInstance().GetData(weaponID);
            WeaponCard.ChangeDisplay(dataWeapon);

            // Weapon cards show only the gem entry of the price, while skin cards pass the whole
            // price.
            BuyPrice.DisplayPrice(price[ItemPrice.Key.Gem], discount);

            // The new label reflects the persisted revealed state, not the in-screen RevealedItem
            // set that Update adds to.
            bool isRevealed = BasePersistenceSystem<UserDataPersistenceSystem>.GetInstance().RevealedItem.IsItemRevealed("ShopRevealedWeapon", weaponID);
            NewLabel.SetActive(!isRevealed);

            DiscountSkin.gameObject.SetActive(false);
            // Main weapons and other weapons use separate discount badges; exactly one of them is
            // shown and the skin badge is hidden.
            if (UtilWeapon.IsMainWeapon(weaponID))
            {
                DiscountMainWeapon.gameObject.SetActive(true);
                DiscountAdditionalWeapon.gameObject.SetActive(false);
                DiscountMainWeapon.DisplayDiscount(discount);
            }
            else
            {
                DiscountMainWeapon.gameObject.SetActive(false);
                DiscountAdditionalWeapon.gameObject.SetActive(true);
                DiscountAdditionalWeapon.DisplayDiscount(discount);
            }

            LockedCard.gameObject.SetActive(false);
            // OnFinished is cleared before adding, so a reused card calls only the popup for its
            // latest item instead of stacking handlers.
            BuyButton.OnFinished.Clear();
            BuyButton.isEnabled = true;
            EventDelegate.Add(BuyButton.OnFinished, ShowPopupBuyWeapon);
        }

        public void DisplaySkin(string costumeID, EnumCostume costumeType)
        {
            GameItemShopData gameItemShopData = CollectionItemShop.GetInstance().GetData(costumeID);
            // Price and discount come from the shop item data, so RefreshDisplaySkin can redraw a
            // card with current values from just the stored ID and costume type.
            DisplaySkin(costumeID, costumeType, gameItemShopData.Price, gameItemShopData.GetDiscount());
        }

        public void DisplaySkin(string costumeID, EnumCostume costumeType, ItemPrice price, ItemPrice discount)
        {
            _currentItemID = costumeID;
            _currentCostumeType = costumeType;
            _isWeapon = false;
            _checkRevealed = false;

            ItemCard.gameObject.SetActive(true);
            WeaponCard.gameObject.SetActive(false);
            ItemCard.DisplaySkin(costumeID, costumeType, false);

            BuyPrice.DisplayPrice(price, discount);
            bool isRevealed = BasePersistenceSystem<UserDataPersistenceSystem>.GetInstance().RevealedItem.IsItemRevealed("ShopRevealedSkin", costumeID);
            NewLabel.SetActive(!isRevealed);

            DiscountMainWeapon.gameObject.SetActive(false);
            DiscountAdditionalWeapon.gameObject.SetActive(false);
            DiscountSkin.gameObject.SetActive(true);
            DiscountSkin.DisplayDiscount(discount);

            LockedCard.gameObject.SetActive(false);
            BuyButton.OnFinished.Clear();
            BuyButton.isEnabled = true;
            EventDelegate.Add(BuyButton.OnFinished, ShowPopupBuySkin);
        }

        public void ShowPopupBuyWeapon()
        {
            PopupBuyWeapon.ShowPopup(_currentItemID);
        }

        public void ShowPopupBuySkin()
        {
            PopupBuySkin.ShowPopup(_currentItemID,_currentCostumeType, this);
        }

        public void RefreshDisplaySkin()
        {
            DisplaySkin(_currentItemID, _currentCostumeType);
        }

        public void DisplayLockedWeapon(string weaponID, int level)
        {
            _currentItemID = weaponID;
            _isWeapon = true;
            _checkRevealed = true;

            ItemCard.gameObject.SetActive(false);
            WeaponCard.gameObject.SetActive(true);

            GameWeaponBase dataWeapon = CollectionWeapons.GetInstance().GetData(weaponID);
            WeaponCard.ChangeDisplay(dataWeapon);

            LockedCard.gameObject.SetActive(true);
            // Locked cards show the level in the locked overlay instead of a discount badge, and
            // disable the buy button and clear its handlers.
            LockedCard.ShowLockedWeapon(UtilWeapon.IsMainWeapon(weaponID), level);
            NewLabel.SetActive(false);

            DiscountMainWeapon.gameObject.SetActive(false);
            DiscountAdditionalWeapon.gameObject.SetActive(false);
            DiscountSkin.gameObject.SetActive(false);
            BuyButton.isEnabled = false;
            BuyButton.OnFinished.Clear();
        }

        public void DisplayLockedSkin(string costumeID, EnumCostume costumeType, int level)
        {
            _currentItemID = costumeID;
            _isWeapon = false;
            _checkRevealed = true;

            ItemCard.gameObject.SetActive(true);
            WeaponCard.gameObject.SetActive(false);
            ItemCard.DisplaySkin(costumeID, costumeType, false);
            LockedCard.gameObject.SetActive(true);
            LockedCard.ShowLockedSkin(level);
            NewLabel.SetActive(false);

            DiscountMainWeapon.gameObject.SetActive(false);
            DiscountAdditionalWeapon.gameObject.SetActive(false);
            DiscountSkin.gameObject.SetActive(false);
            BuyButton.isEnabled = false;
            BuyButton.OnFinished.Clear();
        }
    }
}
