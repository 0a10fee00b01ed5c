/*
 * Shop item definition keyed by ItemID, with price helpers. GetDiscountedPrice and GetDiscount
 * look up a per-item discount in the dynamic system's ShopDiscount map. The sell-price helpers
 * scale prices by multipliers from the static general config and round up.
 */
using UnityEngine;

namespace TELVILIO
{
	public class GameItemShopData : BaseDataSystem
	{
		public const int WeaponItemType = 1;
		public const int MatchSkinItemType = 2;
		public const int GHSkinItemType = 3;

		public string ItemID;
		public int ClassType;
		public int GHLevel;
		public ItemPrice Price;

		public string DataID
		{
			get { return ItemID; }
		}

		public static int CalculatePrice(int price, int discount)
		{
			// The discount is a percentage. For example, price 150 with discount 20 gives
			// ceil(0.8*150)=120, and 15 off 7 gives ceil(5.95)=6.
			return Mathf.CeilToInt((100 - discount) / 100f * price);
		}

		public static ItemPrice CalculateWeaponSellPrice(ItemPrice price, UserInventoryData.InventoryWeapon invWeapon)
		{
			int durability = invWeapon.Durability;
			ItemPrice result = new ItemPrice();

			ConfGeneral config = SystemStatic.GetInstance().General;
			// Scales by durability directly, and only BCoins is set in the result.
			result.BCoins = Mathf.CeilToInt(price.BCoins * config.BCoinsSellMultiplier * durability);

			return result;
		}

		public ItemPrice GetDiscountedPrice()
		{
			ItemPrice result = new ItemPrice();
			var discountPrice = SystemDynamic.GetInstance().ShopDiscount;
			if(discountPrice != null && discountPrice.ContainsKey(this.ItemID))
			{
				ItemPrice discount = discountPrice[this.ItemID];

				// Discount fields hold percentages. A BCoins discount takes precedence over a
				// GCash one, and Gems is discounted on its own. Any currency without a positive
				// discount is left unset in the result rather than copied at full price.
				if(discount.BCoins > 0)
				{
					result.BCoins = Mathf.CeilToInt((100 - discount.BCoins) / 100f * this.Price.BCoins);
				}
				else if(discount.GCash > 0)
				{
					result.GCash = Mathf.CeilToInt((100 - discount.GCash) / 100f * this.Price.GCash);
				}

				if(discount.Gems > 0)
				{
					result.Gems = Mathf.CeilToInt((100 - discount.Gems) / 100f * this.Price.Gems);
				}
			}
			else
			{
				result.BCoins = this.Price.BCoins;
				result.GCash = this.Price.GCash;
				result.Gems = this.Price.Gems;
			}
			return result;
		}

		public ItemPrice GetDiscount()
		{
			ItemPrice result;
			var discountPrice = SystemDynamic.GetInstance().ShopDiscount;
			if(discountPrice != null && discountPrice.ContainsKey(this.ItemID))
			{
				result = discountPrice[this.ItemID];
			}
			else
			{
				// Items without an entry get a fresh ItemPrice rather than null.
				result = new ItemPrice();
			}

			return result;
		}

		/// <summary>
		/// Resale value for amount copies. Uses the first positive price among BCoins and GCash,
		/// each with its own multiplier. Gem-priced skins pay BCoins for match skins and GCash for
		/// pellano skins, using the premium multipliers.
		/// </summary>
		public ItemPrice GetSkinSellPrice(bool isMatch, int amount)
		{
			ConfGeneral config = SystemStatic.GetInstance().General;
			ItemPrice result = new ItemPrice();

			if(this.Price.BCoins > 0)
			{
				// For example, amount 2, BCoins 50 and a multiplier of 0.5 give 50.
				result.BCoins = Mathf.CeilToInt(amount * this.Price.BCoins * config.BCoinsSellMultiplier);
			}
			else if(this.Price.GCash > 0)
			{
				result.GCash = Mathf.CeilToInt(amount * this.Price.GCash * config.NormalGHSkinMultiplier);
			}
			else if(isMatch)
			{
				result.BCoins = Mathf.CeilToInt(amount * this.Price.Gems * config.PremiumMatchSkinMultiplier);
			}
			else
			{
				result.GCash = Mathf.CeilToInt(amount * this.Price.Gems * config.PremiumGHSkinMultiplier);
			}

			return result;
		}
	}
}
