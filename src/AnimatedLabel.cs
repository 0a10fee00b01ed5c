/*
 * Reveals a string in a UILabel one character per cycle through a coroutine, then runs the stored
 * callback; SetSkip makes the next cycle show the whole string.
 */
using System.Collections;
using UnityEngine;

namespace TELVILIO {
	public class AnimatedLabel : MonoBehaviour {
		
		public UILabel Label;
		/// <summary>
		/// Seconds between characters, so a 50-character string takes about one second to appear.
		/// </summary>
		private float _cycleTime = 0.02f;

		private string _stringTarget;
		private Coroutine _currCycle;
		private int _currentPos;
		private int _strLen;
		private EventDelegate.Callback _onFinished;
		private bool _isSkip;

		#region Editor
		[ContextMenu("Quick Setup")]
		public void QuickSetup () {
			Label = GetComponent<UILabel>();
		}
		#endregion

		public void SetTarget (string target, bool isAnimated, EventDelegate.Callback callback) {
			_stringTarget = target;
			_onFinished = callback;
			if (isAnimated) {
				StartAnimation();
			} else {
				// The non-animated path sets the text but does not run the callback.
				Label.text = target;
			}
		}
		
		public void StopAnimation () {
			if (_currCycle != null) {
				StopCoroutine(_currCycle);
				_currCycle = null;
			}
		}

		public void StartAnimation () {
			// Stopping first keeps two coroutines from writing the label at once.
			StopAnimation();
			_currentPos = 0;
			_isSkip = false;
			_strLen = _stringTarget.Length;
			_currCycle = StartCoroutine(TextAnimation());
		}

		public void SetSkip () {
			_isSkip = true;
		}
		
		private IEnumerator TextAnimation () {
			do {
				// Advances at most one character, up to the end, before waiting, so an empty target still
				// waits one cycle before the callback runs.
				_currentPos = _isSkip ? _strLen : Mathf.Min(_currentPos + 1, _strLen);
				Label.text = _stringTarget.Substring(0, _currentPos);
				yield return new WaitForSeconds(_cycleTime);
			} while (_currentPos < _strLen);
			
			// Reached only when the loop ends, so stopping the coroutine early means the callback
			// never runs.
			UtilGeneral.ExecuteCallback(ref _onFinished);
		}
	}

}
