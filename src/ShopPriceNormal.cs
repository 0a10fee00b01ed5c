/*
 * Renders a plain price label with its currency icon. The first overload takes an amount and
 * currency directly. The second resolves the currency from the bool and reads the matching amount
 * from the ItemPrice.
 */
namespace TELVILIO
{
	using UnityEngine;

	public class ShopPriceNormal : MonoBehaviour
	{
		public UILabel PriceLabel;
		public UISprite PriceIcon;

		public void ChangeDisplay(int price, EnumCurrency enumCurrency)
		{
			this.PriceLabel.text = UtilGeneral.DisplayCurrency(price);
			UtilImage.SetCurrencyIcon(this.PriceIcon, enumCurrency);
		}

		public void ChangeDisplay(ItemPrice price, bool isPremium)
		{
			EnumCurrency enumCurrency = price.GetPriceType(isPremium);
			this.PriceLabel.text = UtilGeneral.DisplayCurrency(price[enumCurrency]);
			UtilImage.SetCurrencyIcon(this.PriceIcon, enumCurrency);
		}
	}
}
