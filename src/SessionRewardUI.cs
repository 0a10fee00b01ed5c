/*
 * Shows the first session box from the user's inventory in one of three containers: a countdown
 * until its ActiveTimestamp, a progress bar toward the mission target, or a finished state once
 * the bar count reaches that target. SetSessionBox rebuilds this view from SelfUserData, and
 * Update keeps the countdown live and switches to progress when it ends. Opening a box runs a
 * blocking popup, then the get-item popup, a view refresh, the home reward animation and finally
 * the claim-exp popup. PlayAnimationBar tweens the bar between two counts and refreshes the view
 * afterwards.
 */
namespace TELVILIO
{
	using System.Collections.Generic;
	using UnityEngine;

	public class SessionRewardUI : MonoBehaviour {
		private const string PlayFormatText = "Play to get rewards";
		private const string KillFormatText = "Kill {0} to get rewards";

		private const string PlayFormatTooltip =
			"Win mission or play either rank or cup to fill the bar in order to claim this reward.";
		private const string KillFormatTooltip =
			"Kill opponent players in any match to fill the bar in order to claim this reward.";

		private const string TimeLeftFormat = "{0}";

		[Header("===EmptyContainer===")]
		public GameObject EmptyContainer;
		public UILabel TimeRemainingLabel;

		[Header("===ProgressContainer===")]
		public GameObject ProgressContainer;
		public UISprite BoxSprite;
		public UIProgressBar ProgressBarSprite;
		public UILabel StackInfoLabel;
		public GameObject StackInfoContainer;
		public UIPlayTween PlayTween;
		public TweenProgressBar fillTween;
		public UILabel GoalLabel;
		public ButtonTELVILIO ProgressButton;

		[Header("===FinishContainer===")]
		public GameObject FinishContainer;

		/// <summary>
		/// Indexed by SetContainerActive: 0 empty, 1 progress, 2 finished; the order is fixed in
		/// Awake.
		/// </summary>
		private GameObject [] _containerList;
		private EventDelegate.Callback _onAnimationCallback;

		private bool _isCooldown;
		private int _timeRemaining;
		/// <summary>
		/// First session box, captured for the countdown in Update.
		/// </summary>
		private UserInventoryData.SessionRewardData _topBox;
		private EventDelegate.Callback _callback;
		private List<BaseReward> _rewardList;

		private void Awake()
		{
			_containerList = new GameObject[ ] {EmptyContainer, ProgressContainer, FinishContainer };
			EventDelegate.Set(ProgressButton.OnFinished, ShowProgressTooltip);
		}

		private void ShowProgressTooltip()
		{
			UserInventoryData userInventory = SelfUserData.GetInstance().UserInventory; 
			int sessionChestMissionType = userInventory.GetSessionChestMissionType();
			string toolTip = string.Empty;

			// Mission type 0 is play and 1 is kill; any other type leaves the tooltip empty and
			// nothing is shown.
			switch(sessionChestMissionType)
			{
			case 0: //play
				toolTip = PlayFormatTooltip;
				break;
			case 1: //kill
				toolTip = KillFormatTooltip;
				break;
			}

			if(!string.IsNullOrEmpty(toolTip))
			{
				Tooltip.ShowTooltip(toolTip);
			}
		}

		public void OpenSessionBox(EventDelegate.Callback callback = null)
		{
			// Runs at the end of the next SetSessionBox, which follows the get-item popup.
			_callback = callback;
			HomeScreen home = HomeScreen.GetInstance();

			home.BlockingManager.ShowPopupOpenSessionBox(OnOpenSessionBox);
		}

		private void OnOpenSessionBox()
		{
			HomeAdditionalInfo homeAdd = HomeAdditionalInfo.GetInstance();
			// Kept so the reward animation can run after the get-item popup closes.
			_rewardList = homeAdd.BoxRewardData;
			PopupGetItem.ShowPopupMultiRewardItem(homeAdd.BoxRewardData, OnPopupGetItemComplete);
		}

		private void OnPopupGetItemComplete()
		{
			SetSessionBox();

			HomeScreen home = BaseExtendScreen<HomeScreen>.GetInstance();

			if (home != null)
			{
				home.RewardAnimation.ShowAnimation(_rewardList, OnAnimationRewardFinished);
			}
		}

		public void SetSessionBox()
		{
            _isCooldown = false;
			UserInventoryData userInventory = SelfUserData.GetInstance().UserInventory; 

			int curTime = UtilTime.GetCurrentTimestamp ();
			// Counts boxes already active; the stack badge appears only for two or more, e.g.
			// three boxes with two active show 2.
			int stackBox = CountSessionBox(curTime);
			bool showStack = stackBox > 1;
			StackInfoContainer.SetActive(showStack);
			StackInfoLabel.text = UtilTextFormat.FormatNumber (stackBox);

			// SessionBox must hold at least one entry; only the first box drives the containers.
			UserInventoryData.SessionRewardData firstData = userInventory.SessionBox[0];

			SetLabelSessionMission();

			if (curTime >= firstData.ActiveTimestamp)
			{
				SetSessionBoxProgress();
			}
			else
			{
				SetContainerActive(0);
				SetSessionBoxEmpty();
			}

			UtilGeneral.ExecuteCallback(ref _callback);
		}

		private void OnAnimationRewardFinished()
		{
			HomeScreen home = HomeScreen.GetInstance();
			home.BlockingManager.ShowClaimExp(null);
		}

		public void PlayAnimationBar(int beforeValue, int afterValue, EventDelegate.Callback callback)
		{
			UserInventoryData userInventory = SelfUserData.GetInstance().UserInventory; 

			int missionTarget = userInventory.GetMissionTargetCount();

			// Counts become bar fractions: before 3 and after 5 with a target of 10 tween from 0.3
			// to 0.5.
			float fillFrom = (float)beforeValue / (float)missionTarget;
			float fillTo = (float)afterValue / (float)missionTarget;

			SetFillTween(fillFrom, fillTo);

			_onAnimationCallback = callback;
			// Set before Play so the refresh and the caller's callback run when this tween ends.
			EventDelegate.Set(PlayTween.onFinished, OnAnimationFinished);
			PlayTween.Play(true);
		}

		private void OnAnimationFinished()
		{
			SetSessionBox();
			UtilGeneral.ExecuteCallback(ref _onAnimationCallback);
		}

		private int CountSessionBox(int currTime)
		{
			UserInventoryData userInventory = SelfUserData.GetInstance().UserInventory; 
			int totalCount = 0;

			foreach(UserInventoryData.SessionRewardData data in userInventory.SessionBox)
			{
				if (currTime >= data.ActiveTimestamp)
				{
					totalCount++;
				}
			}

			return totalCount;
		}

		private void SetLabelSessionMission()
		{
			UserInventoryData userInventory = SelfUserData.GetInstance().UserInventory; 
			int type = userInventory.GetSessionChestMissionType();

			switch(type)
			{
			case 0: //play
				GoalLabel.text = string.Format(PlayFormatText);
				break;
			case 1: //kill
				// The kill text includes the target, e.g. a target of 5 gives Kill 5 to get
				// rewards; other types leave the label unchanged.
				GoalLabel.text = string.Format(KillFormatText, userInventory.GetMissionTargetCount());
				break;
			}
		}

		private void SetContainerActive(int idx)
		{
			foreach(GameObject o in _containerList)
			{
				o.SetActive(false);
			}

			_containerList[idx].SetActive(true);
		}

		private void SetSessionBoxProgress()
		{
			UserInventoryData userInventory = SelfUserData.GetInstance().UserInventory; 
			UserInventoryData.SessionRewardData firstData = userInventory.SessionBox[0];

			UtilImage.SetSessionBoxSprite(firstData.BoxType, BoxSprite);

			int missionTarget = userInventory.GetMissionTargetCount();

			if(firstData.BarCount < missionTarget)
			{
				// From and to are equal, so replaying the tween holds the bar at the current
				// fraction, e.g. 4 of 10 gives 0.4.
				float percentage = (float) firstData.BarCount / (float) missionTarget;

				float fillFrom = (float) firstData.BarCount / (float)missionTarget;
				float fillTo = (float) firstData.BarCount / (float)missionTarget;

				SetFillTween(fillFrom, fillTo);
				ProgressBarSprite.Set(percentage, true);
				SetContainerActive(1);
			}
			else
			{
				SetContainerActive(2);
			}
		}

		private void SetSessionBoxEmpty()
		{
			UserInventoryData userInventory = SelfUserData.GetInstance().UserInventory; 
			UserInventoryData.SessionRewardData firstData = userInventory.SessionBox[0];

			_topBox = firstData;

			int curTime = UtilTime.GetCurrentTimestamp ();

			// The current time is read again here, so a box that became active after
			// SetSessionBox's check goes straight to the progress view.
			_timeRemaining = firstData.ActiveTimestamp - curTime;

			if(_timeRemaining > 0)
			{
				_isCooldown = true;
				TimeRemainingLabel.text = string.Format(TimeLeftFormat, UtilTime.GetFormattedTimeLeft(_timeRemaining,UtilTime.TimeLeftFormat.TIMELEFT_HOUR_MINUTE_SECOND));
			}
			else
			{
				SetContainerActive(1);
				SetSessionBoxProgress();
			}
		}

		private void Update()
		{
			if(_isCooldown)
			{
				if(_timeRemaining > 0)
				{
					int computeCurrentTime = _topBox.ActiveTimestamp - UtilTime.GetCurrentTimestamp();

					// Timestamps are whole seconds, so the label is only rewritten when the
					// remaining count changes.
					if(_timeRemaining != computeCurrentTime)
					{
						_timeRemaining = computeCurrentTime;

						TimeRemainingLabel.text = string.Format(TimeLeftFormat, UtilTime.GetFormattedTimeLeft(_timeRemaining,UtilTime.TimeLeftFormat.TIMELEFT_HOUR_MINUTE_SECOND));
					}
				}
				else
				{
					// Once the countdown is no longer positive, the cooldown stops and the
					// progress or finished container takes over.
					_isCooldown = false;
					SetContainerActive(1);
					SetSessionBoxProgress();
				}
			}
		}

		private void SetFillTween(float from, float to)
		{
			fillTween.from = from;
			fillTween.to = to;
		}
	} //end SessionRewardUI
} //end ESS
