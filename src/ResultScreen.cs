using UnityEngine;

namespace TELVILIO
{
	/// <summary>
	/// Root of the match result scene (scene 4). The outcome is shown by the match screen before
	/// it leaves, and the rewards by the home screen's blocking chain, so this screen goes on to
	/// the home screen once it has opened.
	/// </summary>
	public class ResultScreen : BaseExtendScreen<ResultScreen>
	{
		public override void StartScreen()
		{
			base.StartScreen();
			UtilScreen.ChangeScreen(EnumScreen.HomeScreen);
		}
	}
}
