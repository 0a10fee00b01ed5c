/*
 * Creates, loads, finalizes and completes ranked matches through RequestManager actions, and
 * relays each response to a callback kept in a static field. Create and load share OnReady and
 * hand over MatchData. Finalize and completesync share OnFinalize and hand over the
 * RankMatchResult. A new request of either pair therefore replaces a still-pending callback of its
 * partner.
 */
using System;
using System.Collections.Generic;

namespace TELVILIO
{
	public class RankMatchRequestHandler
	{
		public class RankMatchCompleteData : RequestManager.ActionData
		{
			public string MatchID;
		}

		public class RankMatchLoadData : RequestManager.ActionData
		{
			public string MatchID;
		}

		public class RankMatchResult : MatchRoomManager.MatchFinalizeResult
		{
			public string Error;

			public SelfUserCharData.MatchHistoryData NewMatchHistory;

			public List<int> IncreaseRankedBar;
		}

		public class RankMatchDataReturn : RequestManager.BaseReturnData
		{
			public string Error;

			public MatchData MatchData;
		}

		public class NewBoxData
		{
			public int BoxIdx;

			public string BoxType;
		}

		private const string MatchErrorCards = "Card Uses Error";

		private const string MatchErrorUpdateKey = "Update Key Error";

		private const string ErrorString = "Error";

		private static Action<MatchData> OnReady;

		private static Action<RankMatchRequestHandler.RankMatchResult> OnFinalize;

		private static EventDelegate.Callback OnComplete;

		public static void CreateRankBotMatchRequest(Action<MatchData> callback)
		{
			// Stores the callback in OnReady, which the load request also uses.
			RankMatchRequestHandler.OnReady = callback;
			// An empty ActionData is sent, so the create action carries no parameters.
			RequestManager.ActionData actData = new RequestManager.ActionData();
			RequestManager.GetInstance().ActionRequest<RankMatchRequestHandler.RankMatchDataReturn>("rankedplay.create", actData, new Action<RankMatchRequestHandler.RankMatchDataReturn>(RankMatchRequestHandler.OnGetRankMatch));
		}

		private static void OnGetRankMatch(RankMatchRequestHandler.RankMatchDataReturn data)
		{
			UtilGeneral.ExecuteCallback<MatchData>(ref RankMatchRequestHandler.OnReady, data.MatchData);
		}

		public static void FinalizeRankBotMatchRequest(MatchRoomManager.MatchFinalizeData actData, Action<RankMatchRequestHandler.RankMatchResult> callback)
		{
			// Finalize and completesync both end in OnFinalizeRankMatch, so their results reach
			// the caller the same way.
			RankMatchRequestHandler.OnFinalize = callback;
			RequestManager.GetInstance().ActionRequest<RankMatchRequestHandler.RankMatchResult>("rankedplay.finalize", actData, new Action<RankMatchRequestHandler.RankMatchResult>(RankMatchRequestHandler.OnFinalizeRankMatch));
		}

		public static void CompleteRankSyncMatchRequest(string matchID, Action<RankMatchRequestHandler.RankMatchResult> callback)
		{
			RankMatchRequestHandler.OnFinalize = callback;
			RankMatchRequestHandler.RankMatchCompleteData actData = new RankMatchRequestHandler.RankMatchCompleteData
			{
				MatchID = matchID
			};
			RequestManager.GetInstance().ActionRequest<RankMatchRequestHandler.RankMatchResult>("rankedplay.completesync", actData, new Action<RankMatchRequestHandler.RankMatchResult>(RankMatchRequestHandler.OnFinalizeRankMatch));
		}

		private static void OnFinalizeRankMatch(RankMatchRequestHandler.RankMatchResult data)
		{
			UtilGeneral.ExecuteCallback<RankMatchRequestHandler.RankMatchResult>(ref RankMatchRequestHandler.OnFinalize, data);
		}

		public static void LoadRankMatchRequest(string matchID, Action<MatchData> callback)
		{
			RankMatchRequestHandler.OnReady = callback;
			RankMatchRequestHandler.RankMatchLoadData actData = new RankMatchRequestHandler.RankMatchLoadData
			{
				MatchID = matchID
			};
			RequestManager.GetInstance().ActionRequest<RankMatchRequestHandler.RankMatchDataReturn>("rankedplay.load", actData, new Action<RankMatchRequestHandler.RankMatchDataReturn>(RankMatchRequestHandler.OnLoadRankMatch));
		}

		private static void OnLoadRankMatch(RankMatchRequestHandler.RankMatchDataReturn data)
		{
			// On error code #3002 a #9002 error popup is shown instead, and OnReady is not
			// invoked, so the caller's callback stays stored until a later create or load replaces
			// it; any other Error value still passes MatchData to the callback.
			if (data.Error == "#3002")
			{
				MainLoader.ShowPopupError("#9002");
            }else
			{
				UtilGeneral.ExecuteCallback<MatchData>(ref RankMatchRequestHandler.OnReady, data.MatchData);
			}
			
		}
	}
}
