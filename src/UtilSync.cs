/*
 * A static front end to the game server socket manager held by MainLoader. Every member forwards
 * to it or to its Match and Matchmaking parts, and no state lives in this class. A match flows as
 * Connect, then FindRankedMatch or FindCupMatch, then JoinRoom, which reads the room ID and
 * request that matchmaking stored. StartRound and EndRound follow for each round, and EndMatch
 * finishes, also stopping the ping loop. RejoinRoom takes the last room ID from persisted session
 * data instead. User identity and rating are read from SelfUserData at the time of each call.
 */
using System;
using System.Collections;

namespace TELVILIO
{
	public static class UtilSync
	{
		/// <summary>
		/// Reads through MainLoader.Instance without a null check, as does every member except
		/// DisconnectAll.
		/// </summary>
		public static bool IsSyncMatch { get { return MainLoader.Instance.GameServerSocketManager.Match.IsMatchActive; } }

		public static bool IsServerConnected(int serverType)
		{
			return MainLoader.Instance.GameServerSocketManager.IsConnected(serverType);
		}

		public static void Connect(int serverType, Action<bool> onConnected)
		{
			MainLoader.Instance.GameServerSocketManager.Connect(serverType, onConnected);
		}

		public static void Disconnect(int serverType, Action onDisconnected = null)
		{
			MainLoader.Instance.GameServerSocketManager.Disconnect(serverType, onDisconnected);
		}

		/// <summary>
		/// The only member that checks for a missing MainLoader instance; when it is missing, the
		/// call does nothing.
		/// </summary>
		public static void DisconnectAll()
		{
			if (MainLoader.Instance != null)
			{
				MainLoader.Instance.GameServerSocketManager.DisconnectAll();
			}
		}

		/// <summary>
		/// Sends the user ID together with the current MMR value and level, read from SelfUserData
		/// when the request is built.
		/// </summary>
		public static void FindRankedMatch(Action<MatchmakingResultData> onMatchAssigned)
		{
			string _userId = SelfUserData.GetInstance().UserID;
			var _MMRData = SelfUserData.GetInstance().UserCharData.MMRData;

			MatchmakingRankedData _matchmakingRequestData = new MatchmakingRankedData(_userId, _MMRData.Value, _MMRData.Level);

			MainLoader.Instance.GameServerSocketManager.Matchmaking.SendFindRankedMatchRequest(_matchmakingRequestData, onMatchAssigned);
		}

		public static void FindCupMatch(string cupID, int cupStage, Action<MatchmakingResultData> onMatchAssigned)
		{
			string _userId = SelfUserData.GetInstance().UserID;

			MatchmakingCupData _matchmakingRequestData = new MatchmakingCupData(_userId, cupID, cupStage);

			MainLoader.Instance.GameServerSocketManager.Matchmaking.SendFindCupMatchRequest(_matchmakingRequestData, onMatchAssigned);
		}

		/// <summary>
		/// Must follow a matchmaking call that produced a result, because it reads MatchedRoomID
		/// and RequestData from the matchmaking part.
		/// </summary>
		public static void JoinRoom(Action<MatchData> onMatchStarted)
		{
			string _userId = SelfUserData.GetInstance().UserID;
			string _roomId = MainLoader.Instance.GameServerSocketManager.Matchmaking.MatchedRoomID;
			MatchmakingData _requestData = MainLoader.Instance.GameServerSocketManager.Matchmaking.RequestData;
			var _matchType = _requestData.Type;
			MatchSyncStartData _matchSyncStartData = null;

			// Cup requests are cast to MatchmakingCupData so their cup ID can go into the start
			// data. Ranked and Friendly need only the request constant. A type matching none of
			// the three leaves the start data null, and that null is still sent.
			if (_matchType == MatchmakingData.MatchType.Cup)
			{
				MatchmakingCupData _cupMatchRequestData = (MatchmakingCupData)_requestData;
				_matchSyncStartData = new MatchSyncCupStartData(ConstClientRequest.MatchCup, _cupMatchRequestData.CupID);
			}
			else if (_matchType == MatchmakingData.MatchType.Ranked)
			{
				_matchSyncStartData = new MatchSyncStartData(ConstClientRequest.MatchRanked);
			}
			else if (_matchType == MatchmakingData.MatchType.Friendly)
			{
				_matchSyncStartData = new MatchSyncStartData(ConstClientRequest.MatchFriendly);
			}

			MainLoader.Instance.GameServerSocketManager.Match.SendJoinRoomRequest(_userId, _roomId, _matchSyncStartData, onMatchStarted);
		}

		public static void RejoinRoom(Action<MatchData> onMatchStarted)
		{
			string _userId = SelfUserData.GetInstance().UserID;
			// The room ID comes from persisted match session data rather than from matchmaking, so
			// no earlier matchmaking call is needed here.
			string _roomId = BasePersistenceSystem<UserDataPersistenceSystem>.GetInstance().MatchSyncSession.LastRoomID;
			MainLoader.Instance.GameServerSocketManager.Match.SendRejoinRoomRequest(_userId, _roomId, onMatchStarted);
		}

		public static void StartRound()
		{
			MainLoader.Instance.GameServerSocketManager.Match.SendStartRoundRequest();
		}

		public static void EndRound()
		{
			MainLoader.Instance.GameServerSocketManager.Match.SendEndRoundRequest();
		}

		public static void EndMatch(MatchRoomManager.MatchFinalizeData finalizeData, Action onMatchEnd)
		{
			// Ping is stopped before the end request is sent.
			StopPing();
			MainLoader.Instance.GameServerSocketManager.Match.SendEndMatchRequest(finalizeData, onMatchEnd);
		}

		/// <summary>
		/// Returns the manager's enumerator without running it; the caller has to iterate it, for
		/// example as a coroutine. WaitForEndRound behaves the same way.
		/// </summary>
		public static IEnumerator WaitForStartRound(Action callback)
		{
			return MainLoader.Instance.GameServerSocketManager.Match.WaitForRoundStarted(callback);
		}

		public static IEnumerator WaitForEndRound(Action callback)
		{
			return MainLoader.Instance.GameServerSocketManager.Match.WaitForRoundEnded(callback);
		}

		public static void ShowEmote(EnumEmote emote)
		{
			// Emotes travel as their integer enum value, and the opponent callback below receives
			// them as int too.
			int _emoteInt = (int)emote;
			MainLoader.Instance.GameServerSocketManager.Match.SendEmoteRequest(_emoteInt);
		}

		public static void SetOpponentEmoteCallback(Action<int> onOpponentEmoteReceived)
		{
			// Assignment replaces any earlier handler rather than adding to it. The same holds for
			// SetPingReceivedCallback.
			MainLoader.Instance.GameServerSocketManager.Match.OnOpponentEmoteReceived = onOpponentEmoteReceived;
		}

		public static void StartPing()
		{
			MainLoader.Instance.GameServerSocketManager.Match.StartPing();
		}

		public static void StopPing()
		{
			MainLoader.Instance.GameServerSocketManager.Match.StopPing();
		}

		public static void Ping(int turn, float elapsedTime)
		{
			MainLoader.Instance.GameServerSocketManager.Match.SendPingRequest(turn, elapsedTime);
		}

		public static void SetPingReceivedCallback(Action<bool, PingResponseData> onPingReceived)
		{
			MainLoader.Instance.GameServerSocketManager.Match.OnPingReceived = onPingReceived;
		}

		public static string GetMatchRoomID()
		{
			return MainLoader.Instance.GameServerSocketManager.Match.RoomID;
		}

		/// <summary>
		/// This getter and the two after it return the match part's room elapsed time, rejoin
		/// timestamp and rejoin state as they stand at the time of the call.
		/// </summary>
		public static float GetMatchReconnectElapsedTime()
		{
			return MainLoader.Instance.GameServerSocketManager.Match.RoomElapsedTime;
		}

		public static float GetMatchReconnectTimestamp()
		{
			return MainLoader.Instance.GameServerSocketManager.Match.RoomRejoinedTimestamp;
		}

		public static EnumMatchSyncState GetMatchReconnectState()
		{
			return MainLoader.Instance.GameServerSocketManager.Match.RoomRejoinedState;
		}

		/// <summary>
		/// Callbacks are registered per server type, just as Connect and Disconnect take one.
		/// </summary>
		public static void SetFailedRequestCallback(int serverType, Action<string> onRequestFailed)
		{
			MainLoader.Instance.GameServerSocketManager.SetFailedRequestCallback(serverType, onRequestFailed);
		}

		public static void SetSocketErrorCallback(int serverType, Action<bool, string> onSocketError)
		{
			MainLoader.Instance.GameServerSocketManager.SetSocketErrorCallback(serverType, onSocketError);
		}
	}
}
