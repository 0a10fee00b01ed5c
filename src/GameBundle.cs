/*
 * Purchasable bundle of rewards with a price and a one-time flag, stored in collections under its
 * BundleID.
 */
using System.Collections.Generic;

namespace TELVILIO {
	public class GameBundle : BaseDataSystem {
		public string BundleID;
		public string Name;
		public bool OneTime;
		public BasePrice Price;
		public List<BaseReward> BundleContent;

		public string DataID
		{
			get{ return BundleID; }
		}
	}
}
