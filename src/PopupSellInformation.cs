/*
 * Shows the receipt after a sale: a title, a sold line with an optional count, and the amount
 * received with its currency icon. Each of the three static entry points opens the same prefab,
 * sets the icon for its item type, and passes its own count to the shared Show.
 */
using UnityEngine;

namespace TELVILIO
{
    public class PopupSellInformation : SimpleExtendPopup<PopupSellInformation>
    {
        public UILabel  Title;
        public UILabel  Content;
        public UILabel  Price;
		public UILabel Return;

		[SerializeField] private UISprite CurrencySprite;

        public static void ShowWeaponInfo(string itemName, int durability, int price, Transform parent)
        {
            PopupSellInformation popup = ScreenShowPopup("Prefab UI/Popup Sell Information");
            // Weapons always show the BCoins icon.
            UtilImage.SetCurrencyIcon(popup.CurrencySprite, EnumCurrency.BCoins);
            // A weapon's durability is passed as the count, so it appears as the "(xN)" figure.
            popup.Show(itemName, durability, price);
        }

        public static void ShowSkinInfo(string itemName, int amount, int price, EnumCurrency currency, Transform parent)
        {
            PopupSellInformation popup = ScreenShowPopup("Prefab UI/Popup Sell Information");
            // Skins use whichever currency the sale returned.
            UtilImage.SetCurrencyIcon(popup.CurrencySprite, currency);
            popup.Show(itemName, amount, price);
        }

        public static void ShowFurnitureInfo(string itemName, int price, Transform parent)
        {
            PopupSellInformation popup = ScreenShowPopup("Prefab UI/Popup Sell Information");
            // Furniture passes 0 as the count, so the plain wording is used and the currency icon
            // stays as the prefab has it.
            popup.Show(itemName, 0, price);
        }

        /// <summary>
        /// Example: itemName "Sword" with 3 gives "Successfully sold Sword (x3).". The price is
        /// formatted through DisplayCurrency.
        /// </summary>
        private void Show(string itemName, int durability, int price)
        {
            Title.text      = string.Format("{0} Has Been Sold", itemName);

			// A count of 0 is shown without the "(xN)" suffix.
			if (durability == 0)
			{
				Content.text = string.Format("Successfully sold {0}.", itemName);
			}
			else
			{
				Content.text = string.Format("Successfully sold {0} (x{1}).", itemName, durability);
			}

            Price.text      = string.Format("You Got [c][036D03FF]{0}[/c]        In Return", price.DisplayCurrency());
			Return.text     = "In Return";
        }
    }
}
