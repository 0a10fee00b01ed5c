/*
 * End-of-season reward amounts; HasReward is true when any currency is positive or a box id is
 * set.
 */
namespace TELVILIO
{
	public class ConfEndSeasonReward
	{
		public int GCash;
		public int Gems;
		public int BCoins;
		public string Box;

		public bool HasReward()
		{
			return this.GCash > 0 || this.Gems > 0 || this.BCoins > 0 || !string.IsNullOrEmpty(Box);
		}

	}
}
