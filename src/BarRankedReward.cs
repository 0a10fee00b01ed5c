/*
 * Draws one ranked-chest bar in one of three states and handles claiming it. SetupView compares
 * the current time with the chest's ActiveTimestamp. Once that time is reached, the bar shows
 * progress or completion, depending on BarCount against the configured target. Before it, the bar
 * shows the claimed block with a countdown. The claim button plays the open-box animation, sends
 * the claim to the server, shows the rewards and then invokes the refresh callback. When the
 * countdown ends, MakeChestAvailable invokes the same callback so the owner can redraw.
 */
using UnityEngine;
using System.Collections.Generic;


namespace TELVILIO
{
	public class BarRankedReward : MonoBehaviour
	{
		/// <summary>
		/// Every bar shares one CountdownTimer, so the bar ID is put into the subscription key to
		/// give each bar its own entry.
		/// </summary>
		const string _timerRefresh = "Ranked Chest Refresh {0}";

		// Serialize Field ---------------------------------------
		[Header("Blocks")]
		[SerializeField]
		private GameObject _blockProgress;
		[SerializeField]
		private GameObject _blockCompleted;
		[SerializeField]
		private GameObject _blockClaimed;

		[Header("Item")]
		[SerializeField]
		private UISprite _spriteBox;
		[SerializeField]
		private UILabel _labelTitle;
		[SerializeField]
		private UILabel _labelDescription;
		[SerializeField]
		private ProgressBarStepped _progressBar;

		[Header("End")]
		[SerializeField]
		private CountdownTimer _timer;
		[SerializeField]
		private UILabel _labelNextTimer;

		[Header ("Buttons")]
		[SerializeField]
		private ButtonTELVILIO _buttonClaim;
		[SerializeField]
		private ButtonTELVILIO _buttonProgress;
		// -------------------------------------------------------



		private int _barID;
		private UserInventoryData.UserRankedChest _chest;
		private EventDelegate.Callback _onRefresh;

		private string _tooltipInfo;



		public void SetupView(int barID, UserInventoryData.UserRankedChest rankedChest, EventDelegate.Callback onRefresh)
		{
			_barID      = barID;
			_chest      = rankedChest;
			_onRefresh  = onRefresh;


			int  chestType             = _chest.ChestType;
			ConfRankedChest rankConf   = BaseInstanceSystem<SystemStatic>.GetInstance().RankedChest;
			// ChestList is indexed directly by the chest type, so the type must be a valid index
			// into the config list.
			ConfRankedChest.RankedChestData rankData = rankConf.ChestList[chestType];


			// A timestamp at or before now means the chest is active; a future timestamp means it
			// was claimed and is waiting to come back.
			bool isFinishEndTime = UtilTime.GetCurrentTimestamp() >= _chest.ActiveTimestamp;
			if (isFinishEndTime)
			{
				_blockClaimed.SetActive(false);

				int target        = rankData.Target;
				// With a target of 5, a BarCount of 3 shows the progress block and a BarCount of 5
				// or more shows the completed block.
				bool isTargetDone = _chest.BarCount >= target;
				_blockProgress.SetActive(!isTargetDone);
				_blockCompleted.SetActive(isTargetDone);

				if (!isTargetDone)
				{
					_labelTitle.text       = UtilInfo.GetRankedChestTitle(chestType);
					string descTempalte    = UtilInfo.GetRankedChestDescription(chestType);
					_labelDescription.text = string.Format(descTempalte, target);

					_progressBar.SetupView(target);
					// The count is cast to float before dividing, so 3 of 5 gives 0.6 rather than
					// integer 0.
					_progressBar.UpdateView((float)_chest.BarCount / target);
				}
			}
			else
			{
				_blockProgress.SetActive(false);
				_blockCompleted.SetActive(false);

				string subID = string.Format(_timerRefresh, _barID);
				// Any earlier subscription under this key is cleared first, so calling SetupView
				// again does not leave a second countdown running for the same bar.
				_timer.StopSubscribe(subID);
				_timer.Subscribe(subID, _chest.ActiveTimestamp, UtilTime.TimeLeftFormat.TIMELEFT_DAY_HOUR_MINUTE, UpdateEndTimer, MakeChestAvailable);

				_blockClaimed.SetActive(true);
			}


			// The tooltip is built in every state, from the configured cooldown formatted as a
			// long time-left string.
			string tooltipTemplate = UtilInfo.GetRankedChestTooltip(chestType);
			string timeFormat      = UtilTime.GetFormattedTimeLeft(rankData.Cooldown, UtilTime.TimeLeftFormat.TIMELEFT_LONG);
			_tooltipInfo           = string.Format(tooltipTemplate, timeFormat);


			// EventDelegate.Set replaces the existing handlers, so repeated setups do not stack
			// extra claim or tooltip calls.
			EventDelegate.Set(_buttonClaim.OnFinished,    ClaimReward);
			EventDelegate.Set(_buttonProgress.OnFinished, ShowTooltip);
		}

		/// <summary>
		/// This is the countdown's end callback; the chest ID it receives is ignored and only the
		/// owner's refresh runs.
		/// </summary>
		private void MakeChestAvailable(string chestID)
		{
			UtilGeneral.ExecuteCallback(ref _onRefresh);
		}			

		private void ClaimReward()
		{			
			// The first lambda copies this bar's chest sprite onto the animation's box. The second
			// lambda gets a close callback, which it calls only after the server returns the
			// rewards. Refresh runs only after the rewards popup is dismissed.
			PopupOpenBox.ShowOpenBoxAnimation((UISprite boxSprite) =>
				{
					UtilImage.SetRankedChestSprite(_spriteBox.spriteName, boxSprite);
				},
				(EventDelegate.Callback close) =>
				{
					PellanoRequestHandler.ClaimRankedChest(_barID, (List<BaseReward> rewards) =>
						{
							close();
							PopupGetItem.ShowPopupMultiRewardItem(rewards, () =>
								{
									UtilGeneral.ExecuteCallback(ref _onRefresh);
								});
						});
				});
		}

		private void ShowTooltip()
		{
			if (!string.IsNullOrEmpty(_tooltipInfo))
			{
				Tooltip.ShowTooltip(_tooltipInfo);
			}
		}

		private void UpdateEndTimer(string time)
		{
			_labelNextTimer.text = time;
		}
	}
}
