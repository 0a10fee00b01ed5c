/*
 * Averages frames over a window of _refreshTime seconds and prints the rate; OnEnable resets the
 * counters and shows a placeholder.
 */
using UnityEngine;

namespace TELVILIO
{
	public class FPSCounter : MonoBehaviour
	{
		public UILabel FPSLabel;

		public float _refreshTime = 0.5f;

		private int _frameCounter = 0;
		private float _timeCounter = 0;
		private float _lastFramerate = 0;

		private void OnEnable ()
		{
			_frameCounter = 0;
			_timeCounter = 0;
			_lastFramerate = 0;

			FPSLabel.text = "FPS -";
		}

		private void Update ()
		{
			if ( _timeCounter < _refreshTime )
			{
				_timeCounter += Time.deltaTime;
				_frameCounter++;
			}
			else
			{
				// For example, 30 frames over 0.5 seconds prints FPS 60.00.
				_lastFramerate = _frameCounter / _timeCounter;
				_frameCounter = 0;
				_timeCounter = 0;

				FPSLabel.text = string.Format("FPS {0:N2}", _lastFramerate);
			}
		}
	}
}
