/*
 * Supplies UI text: tooltip shortcuts for member capacity and the three currencies, plus the
 * title, progress line and tooltip for ranked crates. The three crate methods share one index from
 * 0 to 4 (win rank, win streak, win round, kill, play) and return an empty string for any other
 * value. The description and tooltip strings contain a {0} placeholder that callers must fill.
 */
namespace TELVILIO
{
	public class UtilInfo
	{
		public static void ShowMemberCapacityTooltip()
		{
			Tooltip.ShowTooltip("Member Capacity", "Maximum amount of member you can keep");
		}

		public static void ShowPriceGCashInfo()
		{
			// Currency tooltips pass only a title, using Tooltip's single-argument form.
			Tooltip.ShowTooltip("GCash");
		}

		public static void ShowPriceBCoinsInfo()
		{
			Tooltip.ShowTooltip("BCoins");
		}

		public static void ShowPriceGemsInfo()
		{
			Tooltip.ShowTooltip("Gems");
		}

		#region Ranked Crates
		public static string GetRankedChestTitle(int chestType)
        {
			switch (chestType)
            {
				case 0:
					return "Win Rank Crates";
				case 1:
					return "Win Streak Crates";
				case 2:
					return "Win Round Crates";
				case 3:
					return "Kill Rank Crates";
				case 4:
					return "Play Rank Crates";
            }
			return string.Empty;
        }

		/// <summary>
		/// {0} takes the count, so chest type 1 formatted with 3 reads Win 3x in a row to claim.
		/// </summary>
		public static string GetRankedChestDescription(int chestType)
		{
			switch (chestType)
			{
				case 0:
					return "Win rank {0}x to claim";
				case 1:
					return "Win {0}x in a row to claim";
				case 2:
					return "Win round {0}x to claim";
				case 3:
					return "Kill {0}x to claim";
				case 4:
					return "Play rank {0}x to claim";
			}
			return string.Empty;
		}

		public static string GetRankedChestTooltip(int chestType)
		{
			switch (chestType)
			{
				case 0:
					return "Win rank to claim this reward. The reward is refreshed {0} after being claimed.";
				case 1:
					return "Win rank successfully in a row to claim this reward. The reward is refreshed {0} after being claimed.";
				case 2:
					return "Win round in rank match to claim this reward. The reward is refreshed {0} after being claimed.";
				case 3:
					return "Kill opponent players in rank match to claim this reward.The reward is refreshed {0} after being claimed.";
				case 4:
					return "Play rank to claim this reward. The reward is refreshed {0} after being claimed.";
			}
			return string.Empty;
		}
		#endregion
	}
}
