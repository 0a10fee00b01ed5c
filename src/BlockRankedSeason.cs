/*
 * Shows the current season's name from its month and counts down to the season end. UpdateView
 * also sets up each reward bar with its index and with UpdateView itself as the refresh callback.
 * A claim, or a chest timer running out in any bar, therefore redraws the whole block and all its
 * bars.
 */
using UnityEngine;


namespace TELVILIO
{
	public class BlockRankedSeason : MonoBehaviour
	{
		const string _seasonName = "{0} Play";
		const string _timerSeasonEnd = "Ranked Season End";

		// Serialize Field ---------------------------------------
		[Header("Contents")]
		[SerializeField]
		private UILabel _labelSeasonName;
		[SerializeField]
		private UILabel _labelSeasonEndTime;
		[SerializeField]
		private BarRankedReward[] _rankRewards;

		[Header("Timer")]
		[SerializeField]
		private CountdownTimer _timer;
		// -------------------------------------------------------



		public void UpdateView()
		{
			SystemData.BaseExtendSeason currSeason = BaseInstanceSystem<SystemData>.GetInstance().CurrentSeason;

			_labelSeasonName.text = string.Format(_seasonName, UtilTime.GetMonthName(currSeason.SeasonInfo.Month));

			// Clears the previous season-end subscription before adding a new one, since
			// UpdateView runs again on every bar refresh.
			_timer.StopSubscribe(_timerSeasonEnd);
			_timer.Subscribe(_timerSeasonEnd, currSeason.EndTimestamp, UtilTime.TimeLeftFormat.TIMELEFT_DAY_HOUR_MINUTE, UpdateEndTime);


			UserInventoryData inventory = SelfUserData.GetInstance().UserInventory;
			// The loop runs over the serialized bars, so the inventory's RankedChest must hold at
			// least as many entries. The index i becomes the bar ID used for the claim request.
			for (int i = 0; i < _rankRewards.Length; i++)
			{
				_rankRewards[i].SetupView(i, inventory.RankedChest[i], UpdateView);
			}
		}

		private void UpdateEndTime(string endTime)
		{
			_labelSeasonEndTime.text = endTime;
		}
	}
}
