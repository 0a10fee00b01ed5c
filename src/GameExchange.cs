/*
 * Exchange offer keyed by ExchangeID that trades a price for a reward.
 */
namespace TELVILIO {
	public class GameExchange: BaseDataSystem {
		public string ExchangeID;
		public string Name;
		public BaseReward Content;
		public BasePrice Price;

		public string DataID {
			get { return ExchangeID; }
		}
	}
}
