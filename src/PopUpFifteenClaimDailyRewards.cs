/*
 * Popup showing fifteen daily-login reward slots for one reward ID. ShowPopup opens it in claim
 * mode, with today's slot and the Claim block. ShowStatusPopup opens it in status mode, with the
 * OK block. Both go through Show, which stores the reward and the close callback before building
 * the slots.
 */
using UnityEngine;

namespace TELVILIO
{
	public class PopUpFifteenClaimDailyRewards : SimpleExtendPopup<PopUpFifteenClaimDailyRewards>
	{
		private const string PopupFifteenDaysReward = "Prefab UI/Popup 15 Days";

		[SerializeField] private FifteenDaysRewardContainer [] _rewardContainers;
		[SerializeField] private GameObject _blockClaim;
		[SerializeField] private GameObject _blockOK;

		private ConfActiveDailyReward _dailyReward;
		private EventDelegate.Callback _callback;

		public static void ShowPopup(ConfActiveDailyReward dailyReward, EventDelegate.Callback onFinished)
		{
			PopUpFifteenClaimDailyRewards popup =
				ScreenShowPopup(PopupFifteenDaysReward);

			popup.Show(dailyReward, true, onFinished);
		}

		public static void ShowStatusPopup(ConfActiveDailyReward dailyReward, EventDelegate.Callback onFinished)
		{
			PopUpFifteenClaimDailyRewards popup =
				ScreenShowPopup(PopupFifteenDaysReward);

			popup.Show(dailyReward, false, onFinished);
		}

		private void InitalizeDailyRewardUI(bool showToday)
		{
			int count = SelfUserData.GetInstance().UserCharData.GetDailyLoginCount(_dailyReward.RewardID);

			// The login count is the number of claimed days. With 4, slots 0 to 3 are claimed; in
			// claim mode slot 4 is today, while status mode disables today on slot 3. Status mode
			// therefore needs a count of at least 1.
			for (int i = 0; i < count; i++)
				_rewardContainers[i].SetAsClaimed();

			if (showToday)
			{
				_rewardContainers[count].SetAsToday();
				_blockClaim.SetActive(true);
				_blockOK.SetActive(false);
			}
			else
			{
				_rewardContainers[count - 1].DisableToday();
				_blockClaim.SetActive(false);
				_blockOK.SetActive(true);
			}

			SetRewardContainerTooltipDesc();
		}

		public void OnClickClaim()
		{
			// After the server claim completes, the home screen's fifteen-day display is refreshed
			// if present, then the popup closes.
			PellanoRequestHandler.ClaimDailyLogin(_dailyReward.RewardID, () => {
				HomeScreen home = HomeScreen.GetInstance();
				if(home != null)
				{
					home.Refresh15DaysReward();
				}
				Close();
			});
		}

		private void Show(ConfActiveDailyReward dailyReward, bool showToday, EventDelegate.Callback onFinished)
		{
			_dailyReward = dailyReward;
			OnClose = onFinished;
			InitalizeDailyRewardUI(showToday);
		}

		private void SetRewardContainerTooltipDesc()
		{
			int count = 15;
			for (int i = 0; i < count; i++) 
			{
				_rewardContainers [i].TooltipTitle = ConstRewardData.FifteenDaysRewardTooltips [i, 0];
				_rewardContainers [i].TooltipDesc = ConstRewardData.FifteenDaysRewardTooltips [i, 1];
			}
		}
	}
}
