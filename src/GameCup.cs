/*
 * Cup definition keyed by CupID, with rules, map, match and round counts, and a reward.
 */
namespace TELVILIO {
	public class GameCup: BaseDataSystem {
		public string Type;
		public string CupID;
		public string Name;
		public string Logo;
		public string RulesID;
		public int MatchCount;
		public int RoundCount;
		public string Map;
		public BaseReward Rewards;


		public string DataID {
			get { return CupID; }
		}
	}
}
