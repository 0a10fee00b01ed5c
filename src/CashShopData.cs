/*
 * Cash shop product: its id, name, credit price and the base plus bonus cash it grants.
 */
namespace TELVILIO {
	public class CashShopData {
		public class CashShopContent {
			public int BaseCash;
			public int BonusCash;
		}

		public string ProductID;
		public string Name;
		public int CreditPrice;

		public CashShopContent PackageContent;
	}
}
