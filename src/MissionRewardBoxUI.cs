/*
 * Plays the reward box's "RewardboxGet" clip forward through ActiveAnimation and runs a stored
 * callback when the clip finishes.
 */
using System;
using UnityEngine;

namespace TELVILIO
{
	public class MissionRewardBoxUI : BaseRewardBoxUI
	{
		[SerializeField]
		private Animation _rewardAnimation;

		private Action	_onAnimationCallback;

		/// <summary>
		/// Plays the animation.
		/// </summary>
		public void PlayAnimation(Action onAnimationCallback)
		{
			// A second call before the clip ends replaces the stored callback, so only the latest
			// one runs.
			_onAnimationCallback = onAnimationCallback;

			ActiveAnimation animation = ActiveAnimation.Play(_rewardAnimation, "RewardboxGet", AnimationOrTween.Direction.Forward);
			EventDelegate.Set(animation.onFinished, OnAnimationFinished);
		}

		/// <summary>
		/// Raises the animation finished event.
		/// </summary>
		private void OnAnimationFinished()
		{
			UtilGeneral.ExecuteCallback(ref _onAnimationCallback);
		}

	}

}
