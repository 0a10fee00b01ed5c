/*
 * Shows the player's highest MMR this season as a rank name and badge, plus a countdown to the
 * season end. It also fills a progress sprite showing how far that MMR sits within its rank's
 * range, taken from the static rank config. All values are read fresh on each UpdateView call.
 */
using UnityEngine;


namespace TELVILIO
{
	public class BlockRankedSeasonReward : MonoBehaviour
	{
		const string _timerID = "Ranked Reward End";

		// Serialize Field ---------------------------------------
		[Header("Content")]
		[SerializeField]
		private UILabel _labelHighestMMR;
		[SerializeField]
		private GeneralMMRLogo _logoRewardMMR;
		[SerializeField]
		private UILabel _labelRewardEndTime;
		[SerializeField]
		private UISprite _progressReward;


		[Header("Timer")]
		[SerializeField]
		private CountdownTimer _timer;
		// -------------------------------------------------------



		public void UpdateView()
		{
			SelfUserCharData charData = SelfUserData.GetInstance().UserCharData;
			int highestMMR = charData.MMRData.HighestValue;

			_labelHighestMMR.text = BaseInstanceSystem<SystemStatic>.GetInstance().GetRankName(highestMMR);
			_logoRewardMMR.DisplayMMR(highestMMR);

			SystemData.BaseExtendSeason currSeason = BaseInstanceSystem<SystemData>.GetInstance().CurrentSeason;
			_timer.StopSubscribe(_timerID);
			_timer.Subscribe(_timerID, currSeason.EndTimestamp, UtilTime.TimeLeftFormat.TIMELEFT_DAY_HOUR_MINUTE, UpdateEndTime);


			ConfRankData rankData = BaseInstanceSystem<SystemStatic>.GetInstance().GetRankData(highestMMR);
			// If no rank data matches the MMR, the bar is shown full.
			float fillAmount = 1;
			if (rankData != null)
			{
				// With a range of 1000 to 1500 and a highest MMR of 1200, the fill is 200 / 500 =
				// 0.4. The cast is applied before dividing, so the result stays fractional.
				fillAmount = (float)(highestMMR - rankData.MMR.Min) / (rankData.MMR.Max - rankData.MMR.Min);
			}

			_progressReward.fillAmount = fillAmount;
		}

		private void UpdateEndTime(string endTime)
		{
			_labelRewardEndTime.text = endTime;
		}
	}
}
