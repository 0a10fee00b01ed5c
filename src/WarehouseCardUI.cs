/*
 * Shows one warehouse item, either a weapon or a skin, with its sell price, a sell button and a
 * "new" label. DisplayWeapon and DisplaySkin record the current item and clear the reveal flag.
 * Update then, on the first frame the widget is visible, adds the ID to the warehouse screen's
 * revealed set for its kind and asks the screen to update notifications, once per display call.
 * The sell button opens the weapon or skin sell popup for the item currently recorded.
 */
using UnityEngine;

namespace TELVILIO
{
  public class WarehouseCardUI : MonoBehaviour
  {
    public ItemCardUI ItemCard;
    public DisplayWeapon WeaponCard;
    public ShopPriceNormal SellPrice;

    public ButtonTELVILIO SellButton;
    public GameObject NewLabel;

    public UIWidget Widget;
    public UISprite SellButtonIcon;

    private string _currentItemID;
    private EnumCostume _currentCostumeType;
    private bool _isWeapon;
    private bool _checkRevealed;

    //--------------------
    // Public
    //--------------------
    private void Update()
    {
      // All three conditions are needed: an item is set, it has not been reported yet, and the
      // widget is on screen.
      if (!string.IsNullOrEmpty(_currentItemID) && !_checkRevealed && Widget.isVisible)
      {
        var screen = BaseExtendScreen<WarehouseScreen>.GetInstance();
        if (_isWeapon)
        {
          screen.RevealedWeapon.Add(_currentItemID);
        }
        else
        {
          screen.RevealedSkin.Add(_currentItemID);
        }

        screen.Content.UpdateNotification(_isWeapon, _currentItemID);
        _checkRevealed = true;
      }
    }

    public void DisplayWeapon(string weaponGID)
    {
      _currentItemID = weaponGID;
      _checkRevealed = false;
      _isWeapon = true;

      var inventory = SelfUserData.GetInstance().UserInventory;
      var weaponInfo = inventory.WeaponList[weaponGID];
      var weaponID = weaponInfo.WeaponID;
      var weaponDurab = weaponInfo.Durability;
      var weapon = CollectionWeapons.GetInstance().GetData(weaponID);

      ItemCard.gameObject.SetActive(false);
      WeaponCard.gameObject.SetActive(true);
      WeaponCard.ChangeDisplay(weapon, weaponDurab);


      // Weapons are sellable only when shop data exists for them; otherwise the price shows 0
      // BCoins and the button is hidden.
      if (CollectionItemShop.GetInstance().HaveData(weaponID))
      {
        var hint = CollectionItemShop.GetInstance().GetData(weaponID);
        var currentPrice = GameItemShopData.CalculateWeaponSellPrice(hint.Price, weaponInfo);
        // The selected currency type picks both the amount from the price and the icon on the
        // button.
        var priceType = currentPrice.GetPriceType(false);
        SellPrice.ChangeDisplay(currentPrice[priceType], priceType);
        UtilImage.SetCurrencyIcon(SellButtonIcon, priceType);
        SellButton.gameObject.SetActive(true);
        EventDelegate.Set(SellButton.OnFinished, ShowPopupSellWeapon);
      }
      else
      {
        SellPrice.ChangeDisplay(0, EnumCurrency.BCoins);
        SellButton.gameObject.SetActive(false);
      }

      // The "new" label comes from persisted reveal state, not from the screen's set that Update
      // fills.
      var revealed = BasePersistenceSystem<UserDataPersistenceSystem>.GetInstance().
        RevealedItem.
        IsItemRevealed("UserRevealedWeapon", weaponGID);

      NewLabel.SetActive(!revealed);
    }

    public void DisplaySkin(string costumeID, EnumCostume costumeType)
    {
      _currentItemID = costumeID;
      _currentCostumeType = costumeType;
      _checkRevealed = false;
      _isWeapon = false;

      ItemCard.gameObject.SetActive(true);
      WeaponCard.gameObject.SetActive(false);
      ItemCard.DisplaySkin(costumeID, costumeType, true);

      var selected = CollectionItemShop.GetInstance().GetData(costumeID);
      var isMatchType = UtilCostume.IsMatchType(costumeType);
      var price = selected.GetSkinSellPrice(isMatchType, 1);

      SellPrice.ChangeDisplay(price, false);
      UtilImage.SetCurrencyIcon(SellButtonIcon, price.GetPriceType(false));

      var revealed = BasePersistenceSystem<UserDataPersistenceSystem>.GetInstance().
        RevealedItem.
        IsItemRevealed("UserRevealedSkin", costumeID);

      NewLabel.SetActive(!revealed);

      SellButton.gameObject.SetActive(true);
      // EventDelegate.Set replaces the previous callback, so a card reused from a weapon now opens
      // the skin popup.
      EventDelegate.Set(SellButton.OnFinished, ShowPopupSellSkin);
    }

    public void ShowPopupSellWeapon()
    {
      PopupSellWeapon.ShowPopup(_currentItemID);
    }

    public void ShowPopupSellSkin()
    {
      PopupSellSkin.ShowPopup(_currentItemID, _currentCostumeType);
    }

    public void RefreshDisplaySkin()
    {
      // Calling DisplaySkin again clears _checkRevealed, so Update reports the skin as revealed
      // once more when visible.
      DisplaySkin(_currentItemID, _currentCostumeType);
    }
  }
}
