/*
 * Answers questions about the local user's cups from the UserCup held by SelfUserData: progress
 * from CupProgress, schedule windows from GetCupList or CupList, and wins from CupHistory. Time
 * checks compare a timestamp with TimeStart and TimeEnd, and IsCupOpeningNeeded builds on
 * GetLiveCup and the persisted last-seen cup.
 */
using System.Collections.Generic;

namespace TELVILIO
{
	public class UtilCup
	{
		public static string GetCurrentStageName(string cupID)
		{
			UserCup userCup          = SelfUserData.GetInstance().UserCup;
			GameCup gameCup          = BaseCollectionSystem<CollectionCup, GameCup>.GetInstance().GetData(cupID);
			UserCupProgress progress = null;
			
			// Progress stays null when the user has no entry for this cup, which selects the
			// fallback label.
			userCup.CupProgress.TryGetValue(cupID, out progress);
			if (progress != null)
			{
				return GetStageName(progress.MatchWin, gameCup.MatchCount);
			}
			else
			{
				return "Undefined Stage";
			}
		}

		public static string GetStageName(int currentStage, int totalStage)
		{
			// The gap is the number of matches left to play: 5 total with 3 won gives index 2,
			// while no matches left, more wins than matches, or a gap above 4 give the fallback.
			int stageDiff = totalStage - currentStage;
			if (stageDiff <= 0 || stageDiff > 4)
			{
				return "Undefined Stage";
			}
			else
			{
				return ConstCup.StageNames[stageDiff];
			}
		}
		
		public static string GetStageJourneyName(int currentStage, int totalStage)
		{
			// Same gap rule as GetStageName, reading the journey table instead.
			int stageDiff = totalStage - currentStage;
			if (stageDiff <= 0 || stageDiff > 4)
			{
				return "undefined stage";
			}
			else
			{
				return ConstCup.StageNamesJourney[stageDiff];
			}
		}

		public static bool IsUserWonCup(string cupID)
		{
			UserCup userCup          = SelfUserData.GetInstance().UserCup;
			GameCup gameCup          = BaseCollectionSystem<CollectionCup, GameCup>.GetInstance().GetData(cupID);
			UserCupProgress progress = null;
			
			userCup.CupProgress.TryGetValue(cupID, out progress);
			
			// Without progress the cup counts as not won.
			return (progress != null ? progress.IsWinner(gameCup) : false);
		}

		public static bool IsUserJoinedCup(string cupID)
		{
			UserCup userCup          = SelfUserData.GetInstance().UserCup;
			UserCupProgress progress = null;
			
			userCup.CupProgress.TryGetValue(cupID, out progress);
			
			// Reports whether the entry is still alive, unlike HasUserJoinedCup, which accepts any
			// recorded entry.
			return (progress != null ? progress.IsAlive : false);
		}

		public static bool HasUserJoinedCup(string cupID)
		{
			UserCup userCup          = SelfUserData.GetInstance().UserCup;
			UserCupProgress progress = null;
			
			userCup.CupProgress.TryGetValue(cupID, out progress);
			
			return (progress != null ? progress.EntryCount > 0 : false) ;
		}

		public static bool IsCupUpcoming(string cupID, int currentTime)
		{
			UserCup userCup      = SelfUserData.GetInstance().UserCup;
			UserCupList cupData  = userCup.GetCupList(cupID);
			
			// A listed cup is upcoming before TimeStart, live from TimeStart until TimeEnd, and
			// closed from TimeEnd on; an unlisted cup is false in all three checks.
			return (cupData != null ? currentTime < cupData.TimeStart : false);
		}

		public static bool IsCupLive(string cupID, int currentTime)
		{
			UserCup userCup     = SelfUserData.GetInstance().UserCup;
			UserCupList cupData = userCup.GetCupList(cupID);
			
			if (cupData != null)
			{
				return currentTime >= cupData.TimeStart && currentTime < cupData.TimeEnd;
			}
			else
			{
				return false;
			}
		}

		public static bool IsCupClosed(string cupID, int currentTime)
		{
			UserCup userCup      = SelfUserData.GetInstance().UserCup;
			UserCupList cupData  = userCup.GetCupList(cupID);
			
			return (cupData != null ? !(currentTime < cupData.TimeEnd) : false);
		}

		public static string GetLiveCup()
		{
			UserCup userCup = SelfUserData.GetInstance().UserCup;
			int currentTime = UtilTime.GetCurrentTimestamp();
			
			// Takes the first cup in array order whose window holds now; the empty-string result
			// is what IsCupOpeningNeeded tests for.
			for (int i = 0; i < userCup.CupList.Length; ++i)
			{
				UserCupList cupData = userCup.CupList[i];
				
				if (currentTime >= cupData.TimeStart && currentTime < cupData.TimeEnd)
				{
					return cupData.CupID;
				}
			}
			
			return string.Empty;
		}

		public static int GetNextCupTimeStart()
		{
			UserCup userCup = SelfUserData.GetInstance().UserCup;
			int currentTime = UtilTime.GetCurrentTimestamp();

			for (int i = 0; i < userCup.CupList.Length; ++i)
			{
				UserCupList cupData = userCup.CupList[i];
				
				// Takes the first later-starting entry in array order, not necessarily the
				// earliest; -1 means none.
				if (cupData.TimeStart > currentTime)
				{
					return cupData.TimeStart;
				}
			}
			
			return -1;
		}

		public static int GetCurrentCupTimeEnd()
		{
			UserCup userCup = SelfUserData.GetInstance().UserCup;
			int currentTime = UtilTime.GetCurrentTimestamp();
			
			for (int i = 0; i < userCup.CupList.Length; ++i)
			{
				UserCupList cupData = userCup.CupList[i];

				// Uses the same window test as GetLiveCup, so this is that cup's end, or -1.
				if (currentTime >= cupData.TimeStart && currentTime < cupData.TimeEnd)
				{
					return cupData.TimeEnd;
				}
			}

			return -1;
		}

		public static bool IsCupOpeningNeeded()
		{
			bool cupOpeningNeeded = false;
			string liveCupId      = GetLiveCup();
			
			if (!string.IsNullOrEmpty(liveCupId))
			{
				UserDataPersistenceSystem.UserGeneralData generalData = BasePersistenceSystem<UserDataPersistenceSystem>.GetInstance().GeneralData;
				string lastSeenCup                                    = generalData.LastSeenCupOpening;
				
				// An opening is needed only while a cup is live and its ID differs from the last
				// one recorded as seen.
				cupOpeningNeeded = !liveCupId.Equals(lastSeenCup);
			}
			
			return cupOpeningNeeded;
		}

		public static int GetHistoricalTotalCupWon()
		{
			int numOfCups     = 0;
			UserCup userCup   = SelfUserData.GetInstance().UserCup;
			Dictionary<string, int> cupHistory  = userCup.CupHistory;

			foreach(KeyValuePair<string, int> entry in cupHistory)
			{
				// Counts cups with a positive value rather than summing, so a value of 3 adds one.
				if (entry.Value > 0)
				{
					++numOfCups;
				}
			}
			return numOfCups;
		}
	}
}
