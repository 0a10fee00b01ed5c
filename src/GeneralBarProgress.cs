/*
 * Animates a fill bar between two values, then hides itself once Play's 1.5-second lifetime runs
 * out.
 */
using UnityEngine;

namespace TELVILIO
{
	public class GeneralBarProgress : MonoBehaviour
	{
		[SerializeField] private TweenFill _barItem;
		[SerializeField] private UISprite _spriteResult;
		[SerializeField] private UIPlayTween _tweenProgress;

		private const float LifeTime = 1.5f;

		private float _lifeTimer;

		public void ShowProgress (float from, float to, bool autoPlay)
		{
			// The target is kept at least 0.1 above the start, so from 0.5 and to 0.55 becomes
			// 0.6.
			float adjustedFrom = from + 0.1f;
			if ( to < adjustedFrom )
			{
				to = adjustedFrom;
			}

			_barItem.from = from;
			_barItem.to = to;
			_spriteResult.fillAmount = to;

			if ( autoPlay )
			{
				Play();
			}
		}

		public void ShowProgress (float from, float to)
		{
			ShowProgress(from, to, true);
		}

		public void Play ()
		{
			_lifeTimer = LifeTime;
			_tweenProgress.Play(true);
			gameObject.SetActive(true);
		}

		private void EndTween ()
		{
			gameObject.SetActive(false);
		}

		private void Update ()
		{
			// A timer at zero hides the object on the next frame.
			if ( _lifeTimer > 0 ) { _lifeTimer -= Time.deltaTime; }
			else { EndTween(); }
		}
	}
}
