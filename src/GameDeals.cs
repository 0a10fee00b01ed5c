/*
 * Deal slot definition keyed by DealID. GetContent returns its reward, turning a "RandomCard"
 * reward into a concrete tactic card.
 */
namespace TELVILIO {
	public class GameDeals: BaseDataSystem {
		public string DealID;
		public int SlotNo;
		public int Weight;
		public BaseReward Content;
		public BasePrice Price;

		public string DataID {
			get { return DealID; }
		}

		private BaseReward _cardContent = null;

		public BaseReward GetContent() {
			if(!this.Content.RewardType.Equals("RandomCard")) {
				return this.Content;
			}

			// The card id comes from the user's daily deal extra data under this DealID. It is
			// cached on the first call, so later changes to that data are not picked up.
			if(this._cardContent == null) {
				SelfUserCharData.DailyDealData dealData = SelfUserData.GetInstance().UserCharData.DailyDeals;
				_cardContent = new BaseReward();
				_cardContent.RewardType = "TacticCard";
				_cardContent.Value = this.Content.Value;
				_cardContent.ExtraData = new BaseReward.Extra();
				_cardContent.ExtraData.ItemID = dealData.ExtraData[this.DealID];
			}

			return this._cardContent;
		}
	}
}
