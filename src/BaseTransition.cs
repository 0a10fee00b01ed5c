/*
 * Base for screen transitions: subclasses implement preparing, closing, opening and progress
 * display, and report through the closed and loading flags, which Awake sets to false.
 */
using UnityEngine;

namespace TELVILIO {
	public abstract class BaseTransition : MonoBehaviour {
		public LoadingLabel LoadLabel;

		public bool TransitionClosed {get; protected set;}
		public bool TweenLoading {get; protected set;}
		
		#region Abstract
		public abstract void Prepare ();
		public abstract void CloseScreen ();
		public abstract void OpenScreen();
		public abstract void SetProgress(float progress);
		#endregion
		
		private void Awake () {
			TransitionClosed = false;
			TweenLoading = false;
		}
	}
}
