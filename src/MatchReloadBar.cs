/*
 * Shows a reload progress bar over a player. ShowReload starts live tracking. EndReload stops
 * tracking and plays an end animation that hides the bar once it finishes. PrepareRound cancels
 * any running end animation and hides the bar.
 */
using UnityEngine;

namespace TELVILIO
{
	public class MatchReloadBar : MonoBehaviour
	{
		public MatchBillboardPlayer Billboard;

		public const float XStripMin = -32.0f;
		public const float XStripLength = 64.0f;

		public Transform StripBar;
		public UISprite GreenBar;

		public Animation EndAnim;

		private bool _activeReload;
		private ActiveAnimation _endReloadAnim;

		public void PrepareRound()
		{
			if(_endReloadAnim != null)
			{
				_endReloadAnim.Stop(EndAnim);
			}

			_activeReload = false;
			_endReloadAnim = null;
			HideReload();
		}

		public void ShowReload()
		{
			if(_endReloadAnim != null)
			{
				_endReloadAnim.Stop(EndAnim);
				_endReloadAnim = null;
			}

			_activeReload = true;
			gameObject.SetActive(true);
			// Runs one update right away so the bar shows the current progress on its first
			// visible frame.
			Update();
		}

		public void EndReload()
		{
			_activeReload = false;
			_endReloadAnim = ActiveAnimation.Play(EndAnim, AnimationOrTween.Direction.Forward);
			EventDelegate.Set(_endReloadAnim.onFinished, EndReloadFinished);
		}

		private void EndReloadFinished()
		{
			_endReloadAnim = null;
			HideReload();
		}

		public void HideReload()
		{
			gameObject.SetActive(false);
		}

		private void Update()
		{
			if(_activeReload)
			{
				float normalized = Billboard.Player.ActionController.GetReloadPercentage();
				// Maps progress onto a strip from -32 to 32; a value of 0.5 puts the strip at x 0.
				float x = XStripMin + normalized * XStripLength;
				StripBar.localPosition = Vector3.right * x;
				GreenBar.fillAmount = normalized;
			}
		}
	}
}
