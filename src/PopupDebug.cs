/*
 * Debug popup that shows, edits and acts on developer settings. These include dummy match and
 * scout flags held in ConfigDebug and match debug switches stored through UtilDebug keys. It also
 * offers shortcuts for server requests, screen changes, local notifications, an FPS display and
 * analytics tests. ShowPopup loads the prefab and calls Show, which hides the tutorial overlay and
 * copies current settings into the controls. ClosePopup brings the overlay back, so leaving should
 * go through it rather than Close alone. Toggle values reach ConfigDebug only through Confirm.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace TELVILIO
{
	public class PopupDebug : SimpleExtendPopup<PopupDebug>
	{
		public UIToggle DummyMatchToggle;
		public UIToggle DummyScoutToggle;
		public ButtonTELVILIO SkipTutorialButton;
		public UILabel ToggleMatchUILabel;
		public UILabel ToggleMatchCamLabel;
		public UILabel ToggleMatchGroupLabel;
		public UILabel ToggleMatchSkipLabel;
		public UILabel ToggleMatchMapLabel;
		/// <summary>
		/// Counts test notifications so that each call picks the next of five messages.
		/// </summary>
		private int notifCycle;

		public static void ShowPopup()
		{
			PopupDebug popup = ScreenShowPopup ("Prefab UI/UI Debug");
			popup.Show ();
		}

		public void Show()
		{
			TutorialMainUI tutor = TutorialMainUI.GetInstance ();
			if(tutor != null)
			{
				tutor.gameObject.SetActive(false);
			}
			// The toggles mirror the current config here. Edits stay local until Confirm writes
			// them back.
			DummyMatchToggle.value = ConfigDebug.IsDummyMatch;
			DummyScoutToggle.value = ConfigDebug.IsDummyScout;
			Debug.Log ("Dummy match: " + ConfigDebug.IsDummyMatch);

			SelfUserData selfUserData = SelfUserData.GetInstance ();
			// Skipping the tutorial is only offered once character data exists.
			if(selfUserData.UserCharData == null)
			{
				SkipTutorialButton.isEnabled = false;
			}
			else
			{
				SkipTutorialButton.isEnabled = true;
			}

			// Labels are drawn from the stored debug keys rather than from any state held in this
			// popup.
			AdjustToggleMatchUILabel ();
			AdjustToggleMatchCamLabel ();
			AdjustToggleMatchGroupLabel ();
			AdjustToggleMatchSkipLabel ();
			AdjustToggleMatchMapLabel ();
		}

		public void Confirm ()
		{


			ConfigDebug.IsDummyMatch = DummyMatchToggle.value;
			ConfigDebug.IsDummyScout = DummyScoutToggle.value;

			Debug.Log ("Dummy match: " + ConfigDebug.IsDummyMatch);

			// Goes through ClosePopup so that the tutorial overlay hidden in Show is reactivated.
			ClosePopup ();
		}
		
		public void OpenApiTools()
		{
			string url = string.Format("{0}api_tools", "http://203.0.113.10/");
			string getParam = string.Empty;

			string userID = SelfUserData.GetInstance().UserID;
			// The query string carries the current user's ID as AutoUserID. The ID is wrapped in a
			// request object, serialized to JSON, packed by CreateDataPackage and URL-escaped.
			// With no user ID, the URL ends in a bare question mark.
			if(!string.IsNullOrEmpty(userID))
			{
				string userIDData = Newtonsoft.Json.JsonConvert.SerializeObject(new TELVILIO.WebObject.Request<string>(userID));

				string userIDDataPackage = UtilData.CreateDataPackage(userIDData);

				if(string.IsNullOrEmpty(getParam))
				{
					getParam = string.Format("{0}={1}", "AutoUserID", WWW.EscapeURL(userIDDataPackage));
				}
				else
				{
					getParam = string.Format("{0}&{1}={2}", getParam, "AutoUserID", WWW.EscapeURL(userIDDataPackage));
				}
			}

			url = string.Format("{0}?{1}", url, getParam);

			Application.OpenURL(url);
		}

		public void ResetCharacter()
		{
			// Deletes every PlayerPrefs key, not only character data.
			PlayerPrefs.DeleteAll();
			GeneralPopUpConfirmation.ShowInformation("Information", "Character has been deleted", "OK");
		}

		public void GoToHome()
		{
			UtilScreen.ChangeScreen(EnumScreen.HomeScreen);
		}

		public void ShowMatchID()
		{
			BaseScreen bs = BaseScreen.GetBaseInstance ();
			// The match ID is only read on a match screen. Either way the popup closes, restoring
			// the tutorial overlay, before the information dialog opens.
			if(bs is MatchScreen)
			{
				string matchID = UtilMatch.GetMatchID ();

				ClosePopup();
				GeneralPopUpConfirmation.ShowInformation ("Match ID", matchID);
			}
			else
			{
				ClosePopup();
				GeneralPopUpConfirmation.ShowInformation ("Error", "Can only be used in match.");
			}
		}

		public void SkipTutorial()
		{
			// OnSkipTutorial is passed as the callback for when the request finishes.
			TutorialRequestHandler.SkipTutorial (OnSkipTutorial);
		}

		private void OnSkipTutorial()
		{
			ClosePopup();
			GeneralPopUpConfirmation.ShowInformation ("Information", "Please restart.....", "OK");
		}

		//***********************DEBUG MATCH TOOLS**********
		public void ToggleMatchUI()
		{
			// Each switch flips its stored key and then redraws its label, so the text matches the
			// new value.
			UtilDebug.ToggleKeyBool("debug_matchui");
			AdjustToggleMatchUILabel ();
		}

		public void ToggleMatchCam()
		{
			UtilDebug.ToggleKeyBool("debug_matchcam");
			AdjustToggleMatchCamLabel ();
		}

		public void ToggleMatchGroup()
		{
			UtilDebug.ToggleKeyBool("debug_matchgroup");
			AdjustToggleMatchGroupLabel ();
		}

		public void ToggleMatchSkip()
		{
			UtilDebug.ToggleKeyBool("debug_matchskip");
			AdjustToggleMatchSkipLabel ();
		}

		public void ToggleMatchMap()
		{
			//0: Default
			//1: Dust2
			//2: DeathMatch
			UtilDebug.ToggleKeyInt("debug_matchmap", 6);
			AdjustToggleMatchMapLabel ();
		}

		private void AdjustToggleMatchUILabel()
		{
			// A true key means the match UI is hidden, so this text reads the opposite way from
			// the other switches.
			if(UtilDebug.IsKeyTrue("debug_matchui"))
			{
				ToggleMatchUILabel.text = "Match UI : Hidden";
			}
			else
			{
				ToggleMatchUILabel.text = "Match UI : Shown";
			}
		}

		private void AdjustToggleMatchCamLabel()
		{
			if(UtilDebug.IsKeyTrue("debug_matchcam"))
			{
				ToggleMatchCamLabel.text = "Match FreeCam : Enabled";
			}
			else
			{
				ToggleMatchCamLabel.text = "Match FreeCam : Disabled";
			}
		}

		private void AdjustToggleMatchGroupLabel()
		{
			if(UtilDebug.IsKeyTrue("debug_matchgroup"))
			{
				ToggleMatchGroupLabel.text = "Match Group Color : Enabled";
			}
			else
			{
				ToggleMatchGroupLabel.text = "Match Group Color : Disabled";
			}
		}

		private void AdjustToggleMatchSkipLabel()
		{
			if(UtilDebug.IsKeyTrue("debug_matchskip"))
			{
				ToggleMatchSkipLabel.text = "Match Skip Button : Enabled";
			}
			else
			{
				ToggleMatchSkipLabel.text = "Match Skip Button : Disabled";
			}
		}

		private void AdjustToggleMatchMapLabel()
		{
			// Values 0 to 5 get a name. Any other stored value leaves the label empty.
			string mapName = string.Empty;

			int currentVal = UtilDebug.GetKeyInt("debug_matchmap");
			switch (currentVal) {
			case 0:
				mapName = "Match Map : Default";
				break;
			case 1:
				mapName = "Match Map : Dust 2";
				break;
			case 2:
				mapName = "Match Map : DeathMatch";
				break;
			case 3:
				mapName = "Match Map : Dust 2 Night";
				break;
			case 4:
				mapName = "Match Map : DeathMatch Night";
				break;
			case 5:
				mapName = "Match Map : DeathMatch Sunset";
				break;
			}

			ToggleMatchMapLabel.text = mapName;
		}

		//**********************DEBUG TOOLS*****************

		public void ToggleFPS()
		{
			// The child's name is how this toggle finds the FPS display again, so the name set on
			// creation must match this lookup. If the child is present it is destroyed; if absent
			// it is created.
			Transform debugfpsTrans = MainLoader.Instance.transform.Find ("Debug FPS");
			if(debugfpsTrans == null)
			{
				GameObject debugObj = UtilGeneral.InstantiateObject("Prefab UI/Debug FPS", MainLoader.Instance.transform);
				debugObj.name = "Debug FPS";
			}
			else
			{
				Destroy(debugfpsTrans.gameObject);
			}
		}

		public void TestLocalNotif()
		{
			string message = string.Empty;
			// The post-increment makes the first call use case 0. The seventh call sees 6, and 6 %
			// 5 gives case 1.
			switch(notifCycle++ % 5)
			{
			case 0:
				message = "Crate is unlocked! Claim your loot!";
				break;
			case 1:
				message = "Special Crate ready! Play now & get rewarded!!";
				break;
			case 2:
				message = "Mission Tickets Restocked! play now!";
				break;
			case 3:
				message = "Free 100 Gold, claim it now!!";
				break;
			case 4:
				message = "Season ends & new one Begin! get your prize!";
				break;
			}
			PlatformManager.GetInstance().SendLocalNotification("E-Sports Saga", message, 0);
		}
			
		public void Restart()
		{
			MainLoader.Relogin ();
		}

		public void ClosePopup()
		{
			TutorialMainUI tutor = TutorialMainUI.GetInstance ();
			if(tutor != null)
			{
				tutor.gameObject.SetActive(true);
			}

			this.Close();
		}

		public void CreateMatchPlatinum()
		{
			// Each match shortcut asks the server for a match of its kind. It changes to the same
			// match scene only when the request calls back.
			DebugRequestHandler.CreatePlatinumMatch (() =>
			{
				UtilScreen.ChangeMatch("DeDust");
			});
		}

		public void CreateMatchOrdinary()
		{
			DebugRequestHandler.CreateOrdinaryMatch (() =>
			                                         {
				UtilScreen.ChangeMatch("DeDust");
			});
		}

		public void CreateMatchPlatinumKnife()
		{
			DebugRequestHandler.CreatePlatinumMatchKnife (() =>
			                                              {
				UtilScreen.ChangeMatch("DeDust");
			});
		}

		public void CreateMatchOrdinaryKnife()
		{
			DebugRequestHandler.CreateOrdinaryMatchKnife (() =>
			                                              {
				UtilScreen.ChangeMatch("DeDust");
			});
		}

		public void SendAllFunnelEvent()
		{
			// Tutorial events are sent in the dictionary's key enumeration order. LogFunnelDirect
			// accepts each one only if its index is one past the stored progress at that moment,
			// so how many are sent depends on that order and on the starting progress.
			Dictionary<string,int> tutorialDirects = ConstAnalytics.FunnelDirectMap["funnel_tutorial"];
			foreach (string item in tutorialDirects.Keys)
			{
				AnalyticManager.LogFunnelDirect("funnel_tutorial",item);
			}

			string[] progressFunnels = 
					{"funnel_ghlevel","funnel_ghfurniture","funnel_mmr","funnel_rank_play"
						,"funnel_rank_win","funnel_cup_play","funnel_dropchest","funnel_ovr"};

			foreach (string item in progressFunnels)
			{
				// Step values are passed one at a time in table order. Each call sends only steps
				// above the stored progress, and a funnel still at -1 sends nothing.
				IEnumerable<int> ProgressValues = ConstAnalytics.FunnelValueStep[item];
				foreach (var value in ProgressValues)
				{
					AnalyticManager.LogFunnelProgress(item,value);
				}
			}

			// All ten mission funnels use the steps stored under the template key.
			IEnumerable<int> missionProgressValues = ConstAnalytics.FunnelValueStep["funnel_mission_{0}"];
			for (int i = 1; i <= 10; i++)
			{
				foreach (var value in missionProgressValues)
				{
					AnalyticManager.LogFunnelProgressSplit("funnel_mission_{0}",i,value);
				}
			}

			// ClosePopup is passed as the dialog's callback.
			GeneralPopUpConfirmation.ShowInformation("Funnel Event Test","All Event Sent","OK",ClosePopup);
		}
	}
}
