/*
 * Creates and ends cup matches through RequestManager actions. "match.createcupbot" returns the
 * MatchData for a cup, and "match.finalizecupbot" or "match.completecupsync" return a
 * CupMatchResult. Each request stores its caller's callback in a static field that the matching
 * reply handler runs, so a new request replaces a callback that is still waiting.
 */
using System;
using UnityEngine;


namespace TELVILIO
{
public class MatchRequestHandler
{
	public class CreateCupMatchRequest : RequestManager.ActionData
	{
		public string CupID;
	}

	public class CupMatchDataReturn : RequestManager.BaseReturnData
	{
		public MatchData MatchData;
	}
	/// <summary>
	/// Set by CreateCupBotMatchRequest and run with the reply's MatchData.
	/// </summary>
	private static Action<MatchData> OnReady;



	public class CupMatchCompleteData : RequestManager.ActionData
	{
		public string MatchID;
	}

	public class CupMatchResult : MatchRoomManager.MatchFinalizeResult
	{
		public bool IsWin;
		
		public SelfUserCharData.MatchHistoryData NewMatchHistory;
		public ClaimReturn ClaimReturn;
	}
	private static Action<CupMatchResult> OnFinalize;
	private static EventDelegate.Callback OnComplete;


	public static void CreateCupBotMatchRequest(string cupID, Action<MatchData> callback)
	{
		OnReady = callback;

		CreateCupMatchRequest actData			= new CreateCupMatchRequest();
		actData.CupID							= cupID;

		RequestManager.GetInstance().ActionRequest<CupMatchDataReturn>("match.createcupbot",
			actData, OnCupBotMatchCreated);
	}
	private static void OnCupBotMatchCreated(CupMatchDataReturn data)
	{
		UtilGeneral.ExecuteCallback<MatchData>(ref OnReady, data.MatchData);
	}


	public static void FinalizeCupBotMatchRequest(MatchRoomManager.MatchFinalizeData actData, Action<CupMatchResult> callback)
	{
		OnFinalize = callback;

		RequestManager.GetInstance().ActionRequest<CupMatchResult>("match.finalizecupbot",
			actData, OnFinalizeCupMatch);
	}
	/// <summary>
	/// Shares OnFinalize with FinalizeCupBotMatchRequest, so starting one while the other waits
	/// replaces the earlier callback.
	/// </summary>
	public static void CompleteCupSyncMatchRequest(string matchID, Action<CupMatchResult> callback)
	{
		OnFinalize = callback;

		CupMatchCompleteData actData			= new CupMatchCompleteData();
		actData.MatchID							= matchID;

		RequestManager.GetInstance().ActionRequest<CupMatchResult>("match.completecupsync",
			actData, OnFinalizeCupMatch);
	}
	private static void OnFinalizeCupMatch(CupMatchResult data)
	{
		UtilGeneral.ExecuteCallback<CupMatchResult>(ref OnFinalize, data);
	}
}}
