/*
 * A price record: a currency Type named by one of the string constants, an integer amount and an
 * id.
 */
using System;

namespace TELVILIO {
	public class BasePrice {
		public const string TypeFree = "Free";
		public const string TypeReal = "Real";
		public const string TypeGems = "Gems";
		public const string TypeGCash = "GCash";
		public const string TypeBCoins = "BCoins";

		public string Type;
		public int Value;
		public string PriceID;
	}
}
