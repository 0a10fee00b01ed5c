using UnityEngine;

namespace TELVILIO
{
	/// <summary>
	/// Root of the match result scene (scene 4). The outcome is shown by the match screen before
	/// it leaves; a mission's rewards by the mission screen when it resumes, the others' by the
	/// home screen's blocking chain, so this screen goes on to that screen once it has opened.
	/// </summary>
	public class ResultScreen : BaseExtendScreen<ResultScreen>
	{
		public override void StartScreen()
		{
			base.StartScreen();
			bool isMission = HomeAdditionalInfo.GetInstance().LastMatchType == MatchRoomManager.MatchType.Mission;
			UtilScreen.ChangeScreen(isMission ? EnumScreen.Mission : EnumScreen.HomeScreen);
		}
	}
}
