/*
 * Starts and finalizes mission matches for a stage with the "mission.create" and
 * "mission.finalize" actions. Creating returns MatchData to the caller, and finalizing updates
 * local mission and reward state on a win and then hands the MissionResult back. Callbacks wait in
 * static fields until the reply handler runs them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace TELVILIO
{
public class MissionRequestHandler
{
	public class CreateMatchRequest : RequestManager.ActionData
	{
		public string StageID;
	}

	public class MatchDataResult : RequestManager.BaseReturnData
	{
		public string Error;
		public MatchData MatchData;
	}
	private static Action<MatchData> OnReady;



	public class MissionResult : MatchRoomManager.MatchFinalizeResult
	{
		public string StageID;
		public int ScoreTeam;
		public int ScoreOpp;
		public List<string>				ClearState;

		public NewBoxData RandomReward;
		public Dictionary<string, BaseReward[]> ClearReward;
		public RewardReturnData RewardReturn;

		public string UnlockWorld;
		public string UnlockStage;
	}

	public class NewBoxData
	{
		public string ChestID;
		public int ChestIndex;
	}
	private static Action<MissionResult> OnFinalize;


	public static void CreateMissionMatchRequest(string stageID, Action<MatchData> onReady)
	{
		OnReady = onReady;

		CreateMatchRequest actData				= new CreateMatchRequest();
		actData.StageID							= stageID;

		RequestManager.GetInstance().ActionRequest<MatchDataResult>("mission.create",
			actData, OnGetMatchData);
	}
	private static void OnGetMatchData(MatchDataResult data)
	{
		UtilGeneral.ExecuteCallback<MatchData>(ref OnReady, data.MatchData);
	}


	/// <summary>
	/// actData comes from MatchRoomManager and is sent as is.
	/// </summary>
	public static void FinalizeMissionMatchRequest(MatchRoomManager.MatchFinalizeData actData, Action<MissionResult> callback)
	{
		OnFinalize = callback;

		RequestManager.GetInstance().ActionRequest<MissionResult>("mission.finalize",
			actData, OnFinalizeMissionMatch);
	}
	
	/// <summary>
	/// A win means ScoreTeam is strictly above ScoreOpp. With 2 to 2 or 1 to 3 the stage is not
	/// marked clear and no reward is claimed, but the callback still gets the result.
	/// </summary>
	public static void OnFinalizeMissionMatch(MissionResult result)
	{
		if (result.ScoreTeam > result.ScoreOpp)
		{
			SelfUserData selfUsr				= SelfUserData.GetInstance();
			selfUsr.UserMission.SetStageClear(result.StageID, result.ScoreTeam, result.ScoreOpp, result.ClearState);
			selfUsr.ClaimReward(result.RewardReturn);
		}

		UtilGeneral.ExecuteCallback<MissionResult>(ref OnFinalize, result);
	}
}}
