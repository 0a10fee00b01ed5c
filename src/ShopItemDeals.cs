/*
 * Fills one shop tile for either a daily deal or an exchange offer: name, reward content, price
 * block and buy button. Each call replaces the button's click handler, so the handler passes this
 * tile's current deal or exchange ID to the caller's buy callback. A deal already in the user's
 * bought-deals set shows the purchased block and a disabled button. An exchange is always shown as
 * buyable.
 */
using System;
using UnityEngine;

namespace TELVILIO
{
	public class ShopItemDeals : MonoBehaviour
	{
		public UILabel LabelName;
		public UILabel LabelTimer;

		[Header("Item Info")]
		public ContentReward Content;

		[Header("Price")]
		public GameObject BlockPriceBase;
		public UILabel LabelPriceBase;
		public GameObject BlockPriceCurrency;
		public UILabel LabelPriceCurrency;
		public UISprite IconPriceCurrency;

		public ButtonTELVILIO ButtonAction;
		public GameObject BlockButtonBuy;
		public GameObject BlockButtonPurchased;

		public void ShowDeals(GameDeals deal, Action<string> actionBuy)
		{
			SelfUserCharData charData = SelfUserData.GetInstance().UserCharData;
			// Membership in BoughtDeals decides both which button block is visible and whether the
			// button can be pressed.
			bool isBought = charData.DailyDeals.BoughtDeals.Contains(deal.DealID);

			this.BlockButtonBuy.SetActive(!isBought);
			this.BlockButtonPurchased.SetActive(isBought);

			BaseReward baseReward = deal.GetContent();
			this.LabelName.text = baseReward.GetName();
			this.Content.Show(baseReward);

			ShowPrice(deal.Price);

			ButtonAction.isEnabled = !isBought;
			// Set replaces earlier handlers instead of adding one, so a reused tile never also
			// fires a previous deal's callback.
			EventDelegate.Set(ButtonAction.OnFinished, () =>
			{
				actionBuy.Invoke(deal.DealID);
			});
		}

		public void ShowExchange(GameExchange exchange, Action<string> actionBuy)
		{
			this.BlockButtonBuy.SetActive(true);
			this.BlockButtonPurchased.SetActive(false);

			this.LabelName.text = exchange.Name;
			this.Content.Show(exchange.Content);

			ShowPrice(exchange.Price);

			ButtonAction.isEnabled = true;
			EventDelegate.Set(ButtonAction.OnFinished, () =>
			{
				actionBuy.Invoke(exchange.ExchangeID);
			});
		}

		private void ShowPrice(BasePrice price)
		{
			// "Free" and "Real" both use the plain text block. Real looks up the price record by
			// PriceID and prefixes "$ ". Any other Type is treated as a reward/currency name,
			// shown with its icon and the formatted Value.
			if (price.Type.Equals("Free"))
			{
				this.BlockPriceBase.SetActive(true);
				this.BlockPriceCurrency.SetActive(false);

				this.LabelPriceBase.text = "FREE";
			}
			else if (price.Type.Equals("Real"))
			{
				this.BlockPriceBase.SetActive(true);
				this.BlockPriceCurrency.SetActive(false);

				GamePrice realPrice = CollectionPrice.GetInstance().GetData(price.PriceID);
				this.LabelPriceBase.text = string.Format("$ {0}", realPrice.Price);
			}
			else
			{
				this.BlockPriceBase.SetActive(false);
				this.BlockPriceCurrency.SetActive(true);

				UtilImage.SetReward(this.IconPriceCurrency, price.Type);
				this.LabelPriceCurrency.text = UtilTextFormat.FormatNumber(price.Value);
			}
		}

		/// <summary>
		/// Only the three currency names listed map to a value; any other string, null included,
		/// throws.
		/// </summary>
		public EnumCurrency GetEnumCurrency(string rewardType)
		{
			switch (rewardType)
			{
				case "Gems":
					return EnumCurrency.Gems;
				case "BCoins":
					return EnumCurrency.BCoins;
				case "GCash":
					return EnumCurrency.GCash;
			}
			throw new Exception(string.Format("Unknown RewardType {0}", rewardType));
		}
	}
}
