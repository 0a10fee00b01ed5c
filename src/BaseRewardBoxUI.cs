/*
 * Drives one reward box slot on screen. SetRewardBox binds the slot index and box type, then
 * SetDynamicData reads the user's box slot state and toggles the timer, ready, lock and glow
 * objects. Update repeats that every frame once binding has finished, unless the home info flag
 * pauses it.
 */
using UnityEngine;

namespace TELVILIO {
	public class BaseRewardBoxUI : MonoBehaviour {
		public UILabel LockTimerLabel;
		public GameObject LockContainer;
		public GameObject RewardGlow;

		public GameObject TimerContainer;
		public UILabel TimerLabel;
		public UILabel PremiumLabel;

		public UISprite SpriteBox;
		public GameObject ReadyIcon;

		protected UserInventoryData.RewardBoxSlot BoxSlot;
		public int SlotIdx;
		public string BoxType;
		public int TimeLeft;
		/// <summary>
		/// Stays false while SetRewardBox is binding, so Update never refreshes a half-set slot.
		/// </summary>
		private bool _isReady = false;

		public virtual void SetRewardBox(int slotIdx, string boxType) {
			_isReady = false;

			UtilImage.SetChestSprite(boxType, SpriteBox);
			SlotIdx = slotIdx;
			BoxType = boxType;
			BoxSlot = SelfUserData.GetInstance().UserInventory.BoxSlot;
			SetDynamicData();
			_isReady = true;
		}

		public void SetDynamicData() {
			// The active slot and already-opened slots show a countdown or a ready state. Any
			// other slot shows as locked, with the chest's full unlock time.
			if(BoxSlot.ActiveBox == SlotIdx || BoxSlot.OpenBox.Contains(SlotIdx)) {
				if(BoxSlot.ActiveBox == SlotIdx) {
					// Seconds remaining equal the open timestamp minus now. For example, open at
					// 1000 and now 940 gives 60, shown as a timer with a cost from GetCost; 0 or
					// below shows as ready.
					TimeLeft = BoxSlot.OpenTimestamp - UtilTime.GetCurrentTimestamp();
				}
				else {
					TimeLeft = 0;
				}

				if(TimeLeft > 0) {
					TimerLabel.text = UtilTime.GetFormattedTimeLeft(TimeLeft, UtilTime.TimeLeftFormat.TIMELEFT_HOUR_MINUTE_SECOND);
					int ShowCost = UserInventoryData.RewardBoxSlot.GetCost(TimeLeft);
					PremiumLabel.text = UtilTextFormat.FormatNumber(ShowCost);

					TimerContainer.SetActive(true);
					ReadyIcon.SetActive(false);
					LockContainer.SetActive(false);
					RewardGlow.SetActive(false);
				}

				else {
					ReadyIcon.SetActive(true);
					TimerContainer.SetActive(false);
					LockContainer.SetActive(false);
					RewardGlow.SetActive(true);
				}
			}

			else {
				// Reads UnlockTime from the chest collection by BoxType, so an unknown box type
				// throws here.
				TimeLeft = BaseCollectionSystem<CollectionGameChest, GameChestData>.GetInstance().GetData(BoxType).UnlockTime;
				string timeLeft = UtilTime.GetFormattedTimeLeft(TimeLeft, UtilTime.TimeLeftFormat.TIMELEFT_HOUR_OR_MINUTE);
				LockTimerLabel.text = timeLeft;

				TimerContainer.SetActive(false);
				ReadyIcon.SetActive(false);
				LockContainer.SetActive(true);
				RewardGlow.SetActive(true);
			}
		}

		void Update() {
			if(HomeAdditionalInfo.GetInstance().IsStoppedTimeRewardBox) {
				return;
			}

			if(_isReady == true) {
				SetDynamicData();
			}
		}
	}
}
