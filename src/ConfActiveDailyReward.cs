/*
 * Configuration for one daily reward campaign: its id, start and end timestamps as strings, a
 * repeat flag and the per-day rewards.
 */
using System.Collections.Generic;

namespace TELVILIO
{
	public class ConfActiveDailyReward
	{
		public string RewardID;
		public string StartTimestamp;
		public string EndTimestamp;
		public bool IsRepeatable;
		public List<DailyReward> DailyData;
	}
}
