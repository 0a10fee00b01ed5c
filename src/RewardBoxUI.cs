/*
 * Reward box slot on the home screen. A newly added box plays the scale tween first, and
 * OnFinishedScale then starts the rotate tween; other boxes rotate at once.
 */
namespace TELVILIO
{
	public class RewardBoxUI : BaseRewardBoxUI
	{
		public UIPlayTween ScalePlayTween;
		public UIPlayTween RotatePlayTween;

		public override void SetRewardBox(int slotIdx, string boxType)
		{
			base.SetRewardBox(slotIdx, boxType);

			if (HomeAdditionalInfo.GetInstance().NewBoxIdx == SlotIdx)
			{
				UnityEngine.Debug.Log("New Idx " + HomeAdditionalInfo.GetInstance().NewBoxIdx);
				ScalePlayTween.Play(true);
			}
			else
			{
				RotatePlayTween.Play(true);
			}
		}

		public void OnFinishedScale()
		{
			RotatePlayTween.Play(true);
		}

		public void OnClickRewardBox()
		{
			HomeScreen home = BaseExtendScreen<HomeScreen>.GetInstance();

			// Openable when this is the active box past its open time or the slot is in OpenBox;
			// during the FirstChest tutorial the unlock popup is shown instead.
			bool activeOpenChest = BoxSlot.ActiveBox == SlotIdx &&
				UtilTime.GetCurrentTimestamp() > BoxSlot.OpenTimestamp;

			bool inOpenChest = activeOpenChest || BoxSlot.OpenBox.Contains(SlotIdx);

			bool inTutorial = TutorialManager.IsInTutorial(TutorialManager.Tutorial.FirstChest);

			if (inTutorial || !inOpenChest)
			{
				home.BlockingManager.ShowPopupUnlockBox(SlotIdx, TimeLeft);
			}
			else
			{
				home.BlockingManager.ShowPopupOpenChestAnimation(BoxType, (EventDelegate.Callback close) =>
				{
					PellanoRequestHandler.OpenChest(SlotIdx, close);	
				}, home.OnPopupOpenRewardBoxFinish);
			}
		}
	} // end RewardBoxUI
} //end ESS
