/*
 * Plays a box-opening animation in one shared prefab for three cases and acts when the animation
 * finishes. It either hands Close to a caller-supplied handler, or closes and then runs the stored
 * callback. For free gems, it closes only after the redeem request replies.
 */
using System;
using UnityEngine;

namespace TELVILIO
{
	public class PopupOpenBox : SimpleExtendPopup<PopupOpenBox>
	{	

		public UISprite BoxSprite;
		public Animation Anim;
		private UserInventoryData.RewardBoxSlot _rewardBoxSlot;
		private EventDelegate.Callback _callback;
		private int _boxIdx;


		public static void ShowOpenBoxAnimation(Action<UISprite> setBoxImage, Action<EventDelegate.Callback> onAnimationComplete)
		{
			PopupOpenBox popup = ScreenShowPopup("Prefab UI/Popup Open Rewardbox");
			setBoxImage(popup.BoxSprite);
			popup.StartAnimPopupBox(onAnimationComplete);
		}

		public static void ShowOpenChestFromDailyReward(string boxType, EventDelegate.Callback callback)
		{
			PopupOpenBox popup = ScreenShowPopup("Prefab UI/Popup Open Rewardbox");
			UtilImage.SetChestSprite(boxType, popup.BoxSprite);
			popup._callback = callback;
			popup.StartAnimPopupChestFromDailyReward();
		}

		public static void ShowOpenFreeGems(EventDelegate.Callback callback)
		{
			PopupOpenBox popup = ScreenShowPopup("Prefab UI/Popup Open Rewardbox");
			popup.BoxSprite.spriteName = "icon_gem";
			popup._callback = callback;
			popup.StartAnimPopupFreeGold();
		}

		private void StartAnimPopupBox(Action<EventDelegate.Callback> onAnimationComplete)
		{
			ActiveAnimation anim = ActiveAnimation.Play(Anim, AnimationOrTween.Direction.Forward);

			EventDelegate.Set(anim.onFinished, () => 
				{
					// The handler decides when the popup closes by calling the Close it is given.
					onAnimationComplete(Close);
				});
		}

		private void StartAnimPopupChestFromDailyReward()
		{
			ActiveAnimation anim = ActiveAnimation.Play(Anim, AnimationOrTween.Direction.Forward);
			
			EventDelegate.Set(anim.onFinished, () => 
				{
					Close();
					UtilGeneral.ExecuteCallback(ref _callback);
				});
		}

		private void StartAnimPopupFreeGold()
		{
			ActiveAnimation anim = ActiveAnimation.Play(Anim, AnimationOrTween.Direction.Forward);
			
			EventDelegate.Set(anim.onFinished, () => 
				{
					// Closing waits for the redeem reply, so the popup stays open while the
					// request is pending.
					PellanoRequestHandler.RedeemFreeGold(()=> 
						{
							Close();
							UtilGeneral.ExecuteCallback(ref _callback);
						});
				});
		}
	}
}
