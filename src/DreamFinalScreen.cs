using UnityEngine;

namespace TELVILIO
{
	/// <summary>
	/// Intro story screen that runs tutorial group 1, plays a white then a black transition, runs
	/// group 2, then moves to the home screen.
	/// </summary>
	public class DreamFinalScreen : BaseExtendScreen<DreamFinalScreen> 
	{
		public UIPlayTween WhitePlayTween;
		public UIPlayTween BlackPlayTween;
		public Transform Container;

		public override void PrepareScreen()
		{
			MainLoader.PlayBGMByScreen(this);

			TutorialMainUI tutorialUI = TutorialMainUI.GetInstance();
			tutorialUI.AddTutorialGroup("1", TutorialPart1Complete);
		}

		public override void StartScreen()
		{
			base.StartScreen();

			AnalyticManager.LogFunnelDirect("funnel_tutorial", "fevt_screen_intro");
		}

		private void TutorialPart1Complete()
		{
			WhitePlayTween.Play(true);
			// The onFinished handler is set after Play is called, so the next step runs when this
			// tween ends.
			EventDelegate.Set(WhitePlayTween.onFinished, StartPart2);
		}

		private void StartPart2()
		{
			BlackPlayTween.Play(true);
			EventDelegate.Set(BlackPlayTween.onFinished, TutorialPart2);
		}

		private void TutorialPart2()
		{
			TutorialMainUI tutorialUI = TutorialMainUI.GetInstance();
			tutorialUI.AddTutorialGroup("2", TutorialPart2Complete);
		}

		private void TutorialPart2Complete()
		{
			UtilScreen.ChangeScreen(EnumScreen.HomeScreen);
		}
	}
}
