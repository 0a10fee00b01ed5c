/*
 * Plays the pack-opening animation for one of four card types. It shows only the matching card
 * object and picks the regular clip for Regular and Steel, the premium clip for Gold and Diamond.
 * It plays a sound and runs the callback when the animation finishes.
 */
using System.Linq;
using UnityEngine;

namespace TELVILIO
{
	public class PopupCardTransition : MonoBehaviour 
	{
		public Animation CardAnimation;
		public GameObject CardRegular;
		public GameObject CardSteel;
		public GameObject CardGold;
		public GameObject CardDiamond;

		private const string _regularClip = "RegularPackOpening";
		private const string _premiumClip = "PremiumPackOpening";

		public void Show(string cardType, EventDelegate.Callback callback)
		{
			string[] validCardType =
			{
				"Regular",
				"Steel",
				"Gold",
				"Diamond"
			};

			// An unknown type is only logged, so the callback never runs.
			if (!validCardType.Contains(cardType))
			{
				UnityEngine.Debug.LogError($"Card Type: {cardType} not recognize.");
				return;
			}
			
			bool isRegular = cardType.Equals("Regular");
			bool isSteel = cardType.Equals("Steel");

			CardRegular.SetActive(isRegular);
			CardSteel.SetActive(isSteel);
			CardGold.SetActive(cardType.Equals("Gold"));
			CardDiamond.SetActive(cardType.Equals("Diamond"));

			string animationClipName = isRegular || isSteel ? _regularClip : _premiumClip;
			ActiveAnimation activeAnimation = ActiveAnimation.Play(CardAnimation, animationClipName, AnimationOrTween.Direction.Forward);
			
			MainLoader.PlaySFX(UtilSound.SFXType.GachaCard);
			// Set replaces any handler left from an earlier Show, so only this callback fires.
			EventDelegate.Set(activeAnimation.onFinished, callback);
		}
	}
}
