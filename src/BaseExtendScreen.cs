/*
 * Typed current-screen access, plus the screen's music on prepare and resume.
 */
using UnityEngine;

namespace TELVILIO {
	public abstract class BaseExtendScreen<T> : BaseScreen where T : BaseExtendScreen<T> {

		public static T GetInstance () {
			// Null when the current screen is of another type.
			return Instance as T;
		}

		public override void PrepareScreen () {
			base.PrepareScreen();
			MainLoader.PlayBGMByScreen(this);
		}

		public override void ResumeScreen () {
			base.ResumeScreen();
			MainLoader.PlayBGMByScreen(this);
		}
	}

}
