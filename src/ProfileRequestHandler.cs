/*
 * Sends the chosen user name, logo, nationality and logo-check flag as a profile.editchardata
 * request and passes the callback straight to RequestManager.
 */
using System;

namespace TELVILIO
{
	public class ProfileRequestHandler
	{
		public class CreateCharData : RequestManager.BaseActionData
		{
			public string UserName;

			public string Logo;

			public string Nationality;

			public bool CheckLogo;
		}

		public static void EditCharData(string userName, string logo, string nationality, bool checkLogo, Action callback)
		{
			// Logs the registration step of the tutorial funnel before the request is sent,
			// whatever its outcome.
			AnalyticManager.LogFunnelDirect("funnel_tutorial", "fevt_act_registration");
			ProfileRequestHandler.CreateCharData createCharData = new ProfileRequestHandler.CreateCharData();
			createCharData.UserName = userName;
			createCharData.Logo = logo;
			createCharData.Nationality = nationality;
			createCharData.CheckLogo = checkLogo;
			RequestManager.GetInstance().ActionRequest("profile.editchardata", createCharData, callback);
		}
	}
}
