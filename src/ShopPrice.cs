/*
 * Shows an item's price in one of two layouts. The single layout covers one currency. The double
 * layout shows BCoins on top and Gems below. Each line switches between a plain label and a
 * struck-through sale label when the discount for that currency is nonzero. The code pairs the
 * ItemPrice bool index true with Gems and false with BCoins. DisplayPermanentPrice bypasses this
 * and always shows a single Gems price.
 */
namespace TELVILIO
{
	using UnityEngine;

	public class ShopPrice : MonoBehaviour
	{
		// All price blocks
		[Header("===Single Price===")]
		public GameObject SinglePrice;
		public ShopPriceNormal PriceNormal;
		public ShopPriceSale PriceSale;

		[Header("===Double Price===")]
		public GameObject DoublePrice;
		public ShopPriceNormal TopPriceNormal;
		public ShopPriceSale TopPriceSale;
		public ShopPriceNormal BottomPriceNormal;
		public ShopPriceSale BottomPriceSale;

		// Logic
		public virtual void DisplayPrice(ItemPrice price, ItemPrice discount)
		{
			// The double layout is used only when both BCoins and Gems are nonzero. If either is
			// zero the single layout is used, and when both are zero it shows the BCoins side,
			// which is 0.
			if (price.BCoins == 0 || price.Gems == 0)
				this.DisplaySinglePrice(price, discount);
			else
				this.DisplayDoublePrice(price, discount);
		}

		/// <summary>
		/// Takes plain amounts and always shows them in Gems in the single layout, whatever the
		/// item's currency.
		/// </summary>
		public virtual void DisplayPermanentPrice(int price, int discount)
		{
			this.SinglePrice.SetActive(true);
			this.DoublePrice.SetActive(false);

			if (discount != 0)
			{
				this.PriceNormal.gameObject.SetActive(false);
				this.PriceSale.gameObject.SetActive(true);

				// The sale label shows the original price struck through beside the amount
				// CalculatePrice derives from price and discount.
				int discountPrice = GameItemShopData.CalculatePrice(price, discount);
				this.PriceSale.ChangeDisplay(price, discountPrice, EnumCurrency.Gems);
			}
			else
			{
				this.PriceNormal.gameObject.SetActive(true);
				this.PriceSale.gameObject.SetActive(false);

				this.PriceNormal.ChangeDisplay(price, EnumCurrency.Gems);
			}
		}

		private void DisplaySinglePrice(ItemPrice price, ItemPrice discount)
		{
			SinglePrice.SetActive(true);
			DoublePrice.SetActive(false);

			// True when a Gems price exists, so a Gems-only item shows Gems and a BCoins-only item
			// shows BCoins.
			bool questionCurrencyType = price.Gems != 0;
			// A null discount, or a zero discount in the chosen currency, falls back to the plain
			// label.
			if (discount != null && discount[questionCurrencyType] != 0)
			{
				PriceNormal.gameObject.SetActive(false);
				PriceSale.gameObject.SetActive(true);

				int discountPrice = GameItemShopData.CalculatePrice(
					price[questionCurrencyType], discount[questionCurrencyType]);
				EnumCurrency enumCurrency = price.GetPriceType(questionCurrencyType);
				PriceSale.ChangeDisplay(price[questionCurrencyType], discountPrice, enumCurrency);
			}
			else
			{
				PriceNormal.gameObject.SetActive(true);
				PriceSale.gameObject.SetActive(false);

				EnumCurrency enumCurrency = price.GetPriceType(questionCurrencyType);
				PriceNormal.ChangeDisplay(price[questionCurrencyType], enumCurrency);
			}
		}

		private void DisplayDoublePrice(ItemPrice price, ItemPrice discount)
		{
			SinglePrice.SetActive(false);
			DoublePrice.SetActive(true);

			// Top Text
			if (discount != null && discount.BCoins != 0)
			{
				TopPriceNormal.gameObject.SetActive(false);
				TopPriceSale.gameObject.SetActive(true);

				int discountPrice = GameItemShopData.CalculatePrice(price[false], discount[false]);
				EnumCurrency enumCurrency = price.GetPriceType(false);
				TopPriceSale.ChangeDisplay(price[false], discountPrice, enumCurrency);
			}
			else
			{
				TopPriceNormal.gameObject.SetActive(true);
				TopPriceSale.gameObject.SetActive(false);

				EnumCurrency enumCurrency = price.GetPriceType(false);
				TopPriceNormal.ChangeDisplay(price[false], enumCurrency);
			}

			// Bottom Text
			if (discount != null && discount.Gems != 0)
			{
				BottomPriceNormal.gameObject.SetActive(false);
				BottomPriceSale.gameObject.SetActive(true);

				int discountPrice = GameItemShopData.CalculatePrice(price[true], discount[true]);
				EnumCurrency enumCurrency = price.GetPriceType(true);
				BottomPriceSale.ChangeDisplay(price[true], discountPrice, enumCurrency);
			}
			else
			{
				BottomPriceNormal.gameObject.SetActive(true);
				BottomPriceSale.gameObject.SetActive(false);

				EnumCurrency enumCurrency = price.GetPriceType(true);
				BottomPriceNormal.ChangeDisplay(price[true], enumCurrency);
			}
		}
	}
}
