/*
 * One daily reward entry with type, nested reward, rarity, amount and chest id.
 */
namespace TELVILIO {
	public class DailyReward {
		public string Type;
		public BaseReward Reward;
		public int Rarity;
		public int Amount;
		public string ChestID;
	}
}
