/*
 * Shows an item price and picks which buy button layout fits it. The base class draws the price
 * values, and both button sprites get the currency icon from the price's main type.
 */
namespace TELVILIO
{
	using UnityEngine;

	public class PopupBuyPrice : ShopPrice
	{
		[Header("===Buttons===")]
		public GameObject CashSinglePriceButton;
		public GameObject CreditSinglePriceButton;
		public GameObject DoublePriceButtons;
		public UISprite SpriteButtonSingle;
		public UISprite SpriteButtonDouble;

		public override void DisplayPrice(
			ItemPrice price,
			ItemPrice discount = null
		)
		{
			base.DisplayPrice(price, discount);

			EnumCurrency priceType = price.GetPriceType(false);

			UtilImage.SetCurrencyIcon(
				SpriteButtonSingle, priceType
			);
			UtilImage.SetCurrencyIcon(
				SpriteButtonDouble, priceType
			);

			// BCoins or GCash together with Gems shows the double buttons, and BCoins or GCash
			// alone shows the cash button. Gems alone shows the credit button, and a price of all
			// zeros falls back to the cash button.
			if (price.BCoins != 0 || price.GCash != 0)
			{
				if (price.Gems != 0)
				{
					this.CashSinglePriceButton.SetActive(false);
					this.CreditSinglePriceButton.SetActive(false);
					this.DoublePriceButtons.SetActive(true);
				}
				else
				{
					this.CashSinglePriceButton.SetActive(true);
					this.CreditSinglePriceButton.SetActive(false);
					this.DoublePriceButtons.SetActive(false);
				}
			}
			else if (price.Gems != 0)
			{
				this.CashSinglePriceButton.SetActive(false);
				this.CreditSinglePriceButton.SetActive(true);
				this.DoublePriceButtons.SetActive(false);
			}
			else
			{
				this.CashSinglePriceButton.SetActive(true);
				this.CreditSinglePriceButton.SetActive(false);
				this.DoublePriceButtons.SetActive(false);
			}
		}
	}
}
