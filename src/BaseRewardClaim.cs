/*
 * Response payload for a reward claim: the item rewards granted, currency totals, and the newly
 * gained skins, weapons, cards, furniture and experience, with experience grouped by player list.
 */
using System.Collections.Generic;

namespace TELVILIO {
	public class BaseRewardClaim : RequestManager.BaseReturnData {
		public class ExpRewardData {
			public int Exp;
			public List<string> PlayerIDList;
		}

		public List<BaseReward> ItemReward;

		public int GCash;
		public int Gems;
		public int BCoins;
		public List<string> NewGHSKin;
		public List<string> NewMatchSkin;
		public Dictionary<string, UserInventoryData.InventoryWeapon> NewWeapon;
		public List<string> NewCard;
		public Dictionary<string, string> NewFurniture;
		public List<ExpRewardData> NewExp;
	}
}
