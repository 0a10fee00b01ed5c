/*
 * Shows the bomb's remaining time in whole seconds, using the bomb taken from the match controller
 * in Awake.
 */
using UnityEngine;

namespace TELVILIO
{
	public class MatchBombTimer : MonoBehaviour
	{
		public UILabel TimeLabel;

		private BombController _bomb;

		private void Awake()
		{
			_bomb = MatchController.Instance.Bomb;
		}

		private void Update()
		{
			if (_bomb.TimeCountdown < 0.0f)
			{
				TimeLabel.text = "0s";
			}
			else
			{
				// The value is rounded up, so 0.2 seconds left still shows as 1s.
				TimeLabel.text = string.Format(
					"{0}s",
					Mathf.CeilToInt(_bomb.TimeCountdown));
			}
		}
	}
}
