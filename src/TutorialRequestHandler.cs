/*
 * Keeps tutorial progress in sync with the server and requests a tutorial skip, holding the skip
 * callback in a static field until the reply arrives.
 */
using UnityEngine;
using System;


namespace TELVILIO
{
	public class TutorialRequestHandler
	{
		private class TutorialData : RequestManager.ActionData
		{
			public int TutorialProgress = 0;
		}

		public static void SendTutorial(int tutorialProgress)
		{
			// Refresh the local data first, and then send the request.
			var tData = new TutorialData();
			tData.TutorialProgress = tutorialProgress;

			var cData = SelfUserData.GetInstance().UserCharData;
			cData.Tutorial.Progress = tutorialProgress;

			// Queued as back-loading data rather than sent as an action, so no callback is taken.
			RequestManager.GetInstance().AddBackLoadingData("tutorial.settutprogress", tData);
		}

		private static EventDelegate.Callback _callback;

		public static void SkipTutorial(EventDelegate.Callback callback)
		{
			// A second skip before the first reply replaces this stored callback.
			_callback = callback;

			RequestManager.GetInstance().ActionRequest<RequestManager.BaseReturnData>
				("tutorial.skiptutorial", new RequestManager.ActionData(), OnSkipTutorial);
		}

		private static void OnSkipTutorial(RequestManager.BaseReturnData data)
		{
			UtilGeneral.ExecuteCallback(ref _callback);
		}
	}
}
