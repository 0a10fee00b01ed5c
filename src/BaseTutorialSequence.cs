/*
 * Base behaviour for a tutorial step. It stores a click callback and runs it through
 * UtilGeneral.ExecuteCallback when OnClick fires.
 */
using System;
using UnityEngine;

namespace TELVILIO {
	public class BaseTutorialSequence : MonoBehaviour
	{
		protected EventDelegate.Callback _onClick;

		public void SetCallback(EventDelegate.Callback callback) {
			_onClick = callback;
		}

		public virtual void OnClick() {
			UtilGeneral.ExecuteCallback(ref _onClick);
		}

		public virtual void SetLabel(string textInput) {
			// Subclasses that use labels must override this, because the base version throws.
			throw new Exception("Not Implemented");
		}
	}
}
