/*
 * Shows a sale price: the original amount wrapped in [s] strikethrough markup, the discounted
 * amount, and one shared currency icon.
 */
namespace TELVILIO
{
	using UnityEngine;

	public class ShopPriceSale : MonoBehaviour
	{
		public UILabel PriceBefore;
		public UILabel PriceAfter;
		public UISprite PriceIcon;

		public void ChangeDisplay(int before, int after, EnumCurrency enumCurrency)
		{
			this.PriceBefore.text = string.Format("[s]{0}[/s]", UtilGeneral.DisplayCurrency(before));
			this.PriceAfter.text = UtilGeneral.DisplayCurrency(after);
			UtilImage.SetCurrencyIcon(this.PriceIcon, enumCurrency);
		}
	}
}
