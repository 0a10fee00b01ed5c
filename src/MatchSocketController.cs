/*
 * Runs the client side of a match room session as a state machine over State. A fresh join moves
 * from IDLE to JOINED on the Join reply, then to PREPARING_GAME when PrepareMatch brings
 * MatchData, which the client echoes back. StartMatch sets GAME_STARTED and hands that MatchData
 * to the start callback, after which the state alternates between ROUND_STARTED and GAME_STARTED
 * each round until EndMatch sets GAME_ENDED. A rejoin moves from IDLE to RESUMING_GAME, and the
 * ResumeMatch reply restores the room, time, state and match data. Every Send method checks the
 * current state first, and Disconnect returns the state to IDLE.
 */
using System;
using System.Collections;

namespace TELVILIO {

	public class MatchSocketController : SocketController	{

        public enum State
        {
            IDLE,
            JOINED,
            PREPARING_GAME,
            GAME_STARTED,
            ROUND_STARTED,
            GAME_ENDED,
            /// <summary>
            /// A successful rejoin reply sets this state, and it stays until the ResumeMatch reply
            /// maps the server state onto GAME_STARTED or ROUND_STARTED.
            /// </summary>
            RESUMING_GAME
        }

        /// <summary>
        /// PingChecker keeps this value as its final-check time and a third of it, 1 second, as its
        /// check interval, and passes both to UtilGeneral.RunUntil.
        /// </summary>
        private const float PingCheckTime = 3.0f;

        public string RoomID { get; private set; }
        /// <summary>
        /// RoomElapsedTime is the server's TimeElapsed from the resume reply, and
        /// RoomRejoinedTimestamp is Time.unscaledTime when that reply arrived, so both describe the
        /// same moment.
        /// </summary>
        public float RoomElapsedTime { get; private set; }
        public float RoomRejoinedTimestamp { get; private set; }
        public EnumMatchSyncState RoomRejoinedState { get; private set; }
        /// <summary>
        /// RoomID starts null and Disconnect sets it empty, so in either case the match counts as
        /// inactive until a Join or ResumeMatch reply stores a room.
        /// </summary>
        public bool IsMatchActive { get { return !string.IsNullOrEmpty(RoomID); } }

        public Action<int> OnOpponentEmoteReceived { get; set; }

        /// <summary>
        /// The callback is stored in the PingChecker, which calls it with true for each accepted
        /// reply and once with false and null when a ping loop gives up.
        /// </summary>
        public Action<bool, PingResponseData> OnPingReceived {
            get { return _pingChecker.OnPingReceived; }
            set { _pingChecker.OnPingReceived = value; }
        }

        private State _state;
        private MatchData _matchData;
        private PingChecker _pingChecker;
        private Action<MatchData> _onMatchStarted;
        private Action _onMatchEnd;

        public MatchSocketController(string url, int host) : base(url, host) {

            _state = State.IDLE;
            _matchData = null;
            _pingChecker = new PingChecker(PingCheckTime);
        }

	    /// <summary>
	    /// The ping loop is stopped and the start and emote callbacks are dropped before the base
	    /// class disconnects; RoomRejoined values and _onMatchEnd are left as they were.
	    /// </summary>
	    public override void Disconnect(Action onDisconnect) {
            _state = State.IDLE;
            _matchData = null;
            _pingChecker.Stop();

            _onMatchStarted = null;
            RoomID = string.Empty;
            OnOpponentEmoteReceived = null;
            OnPingReceived = null;
            
            base.Disconnect(onDisconnect);
	    }
	    
        // run when match started to start ping check loop
	    public void StartPing()
	    {
	        // The guard keeps a second Start from launching another check loop while one is
	        // running.
	        if (!_pingChecker.IsStarted)
	        {
                _pingChecker.Start();
            }
	    }

        // run when match finished to stop ping check loop forcefully
        public void StopPing()
        {
            if (_pingChecker.IsStarted)
            {
                _pingChecker.Stop();
            }
        }
	    
	    /// <summary>
	    /// The base class sees every reply first, and only successful replies are dispatched here
	    /// by their RetType.
	    /// </summary>
	    protected override void HandleResponse(SyncServerResponse response)
	    {
	        base.HandleResponse(response);

            if (response.Success)
            {
                string responseType = response.RetType;
                switch (responseType)
                {
                    case ConstClientRequest.JoinRoom:
                        HandleResponseJoin(response);
                        break;
                        
                    case ConstClientRequest.RejoinRoom:
                        HandleResponseRejoin(response);
                        break;

                    case ConstClientRequest.ResumeMatch:
                        HandleResponseResume(response);
                        break;

                    case ConstClientRequest.PrepareMatch:
                        HandleResponsePrepare(response);
                        break;

                    case ConstClientRequest.StartMatch:
                        HandleResponseStart(response);
                        break;

                    case ConstClientRequest.StartRound:
                        HandleResponseStartRound(response);
                        break;

                    case ConstClientRequest.EmoteAction:
                        HandleResponseEmote(response);
                        break;

                    case ConstClientRequest.PingAction:
                        HandleResponsePing(response);
                        break;

                    case ConstClientRequest.EndRound:
                        HandleResponseEndRound(response);
                        break;

                    case ConstClientRequest.EndMatch:
                        HandleResponseEndMatch(response);
                        break;

                    default:
                        UnityEngine.Debug.Log(string.Format("Can't handle response with type {0}", responseType));
                        break;
                }
            }
	    }

        private void HandleResponseJoin(SyncServerResponse response)
        {
            // A Join reply without RoomID leaves the state at IDLE, so the resend loop started in
            // SendJoinRoomRequest keeps waiting for JOINED.
            if (response.RetData["RoomID"] != null)
            {
                // on player joined successfully, stop request
                StopRequestChecking();
                
                // Reset matchSyncSession
                BasePersistenceSystem<UserDataPersistenceSystem>.GetInstance().MatchSyncSession.Reset();
                    
                RoomID = (string) response.RetData["RoomID"];
                _state = State.JOINED;
            }
        }
            
        private void HandleResponseRejoin(SyncServerResponse response)
        {
            // on rejoin success, stop request
            StopRequestChecking();
            // RESUMING_GAME is the state that the resend predicate in SendRejoinRoomRequest waits
            // for, and it is set whatever the reply holds.
            _state = State.RESUMING_GAME;
        }

        private void HandleResponseResume(SyncServerResponse response) {
            // Without a RoomID nothing is restored or confirmed, but the start callback below
            // still runs with whatever _matchData holds, which is null after Disconnect.
            if (response.RetData != null && response.RetData["RoomID"] != null) {
                RoomID = (string) response.RetData["RoomID"];
                RoomElapsedTime = (float) response.RetData["TimeElapsed"];
                RoomRejoinedTimestamp = UnityEngine.Time.unscaledTime;
                // ROUND_STARTED resumes mid-round, and ROUND_ENDED or NONE resume between rounds.
                // Any other value leaves RESUMING_GAME in place, so SendResumeMatchResponse sends
                // nothing.
                RoomRejoinedState = response.RetData["MatchState"].ToObject<EnumMatchSyncState>();

                // resume from last server match status
                if (RoomRejoinedState == EnumMatchSyncState.ROUND_STARTED) {
                    _state = State.ROUND_STARTED;
                }
                else if (RoomRejoinedState == EnumMatchSyncState.ROUND_ENDED ||
                         RoomRejoinedState == EnumMatchSyncState.NONE) {
                    _state = State.GAME_STARTED;
                }
                
                _matchData = response.RetData["MatchData"].ToObject<MatchData>();

                // rejoined success, then send confirmation to complete rejoin
                SendResumeMatchResponse();
            }

            // invoke callback
            UtilGeneral.ExecuteCallback(ref _onMatchStarted, _matchData);
        }

        private void HandleResponsePrepare(SyncServerResponse response)
        {   
            if (response.RetData != null && response.RetData["MatchData"] != null)
            {
                _state = State.PREPARING_GAME;
                // HandleResponseStart later passes the match data stored here to the start
                // callback.
                _matchData = response.RetData["MatchData"].ToObject<MatchData>();

                // The state must already be PREPARING_GAME here, because SendPrepareMatchResponse
                // drops the echo in any other state.
                SendPrepareMatchResponse();
            }
        }
        
        private void HandleResponseStart(SyncServerResponse response)
        {
            _state = State.GAME_STARTED;
            UtilGeneral.ExecuteCallback(ref _onMatchStarted, _matchData);
        }

        private void HandleResponseStartRound(SyncServerResponse response)
        {   
            _state = State.ROUND_STARTED;
        }

        private void HandleResponseEmote(SyncServerResponse response)
        {
            // EmoteID is read as an int, and with no listener the emote is ignored.
            int emoteID = (int) response.RetData["EmoteID"];

            if (OnOpponentEmoteReceived != null)
            {
                OnOpponentEmoteReceived(emoteID);
            }
        }

        private void HandleResponsePing(SyncServerResponse response)
        {
            if (response.RetData != null && response.RetData["PingResponseData"] != null) {
                PingResponseData pingResponseData = response.RetData["PingResponseData"].ToObject<PingResponseData>();
                // PingChecker drops a reply when its loop is stopped, when it has already been
                // satisfied, or when the turn differs.
                _pingChecker.Receive(pingResponseData);
            }
        }

        private void HandleResponseEndRound(SyncServerResponse response)
        {
            // Ending a round returns to GAME_STARTED, the state that WaitForRoundEnded waits for
            // and the one that allows the next StartRound.
            _state = State.GAME_STARTED;
        }

        private void HandleResponseEndMatch(SyncServerResponse response)
        {
            _state = State.GAME_ENDED;
            
            // Reset matchSyncSession
            BasePersistenceSystem<UserDataPersistenceSystem>.GetInstance().MatchSyncSession.Reset();
            
            UtilGeneral.ExecuteCallback(ref _onMatchEnd);
        }

        #region Send Request
        
        public void SendJoinRoomRequest(string userID, string roomID, MatchSyncStartData startData, Action<MatchData> onMatchStarted)
        {
            // A call in any state other than IDLE, or with an empty room ID, is ignored and the
            // callback is not stored.
            if (_state == State.IDLE && !string.IsNullOrEmpty(roomID)) {

                // The callback gets MatchData when StartMatch arrives, or null if the resend loop
                // reports failure.
                _onMatchStarted = onMatchStarted;

                // build join request
                ClientRequest joinRequest = ClientRequest.CreateJoinRoomRequest(userID, roomID, startData);
                var content = ClientRequest.CreateDataSocket(joinRequest);
                // The request is queued once here, and ResendRequestUntil repeats it until the
                // Join reply sets JOINED.
                EnqueueOutgoingData(content);

                // resend until get response
                ResendRequestUntil(joinRequest, () => _state == State.JOINED, (isSuccess) =>
                {
                    // failed to join, invoke callback with null
                    if (!isSuccess)
                    {
                        UtilGeneral.ExecuteCallback(ref _onMatchStarted, null);
                    }
                });
            }
        }
        
        public void SendRejoinRoomRequest(string userID, string roomID, Action<MatchData> onMatchStarted)
        {
            if (_state == State.IDLE && !string.IsNullOrEmpty(roomID)) {

                // On success this callback is invoked by the ResumeMatch reply, not by the rejoin
                // reply.
                _onMatchStarted = onMatchStarted;

                // build rejoin request
                ClientRequest rejoinRequest = ClientRequest.CreateRejoinRoomRequest(userID, roomID);
                var content = ClientRequest.CreateDataSocket(rejoinRequest);
                EnqueueOutgoingData(content);

                // resend until get response
                ResendRequestUntil(rejoinRequest, () => _state == State.RESUMING_GAME, (isSuccess) =>
                {
                    // failed to join, invoke callback with null
                    if (!isSuccess)
                    {
                        UtilGeneral.ExecuteCallback(ref _onMatchStarted, null);
                    }
                });
            }
        }
        
        public void SendPrepareMatchResponse() {

            // This is sent in answer to the server's PrepareMatch and carries no payload.
            if (_state == State.PREPARING_GAME) {

                ClientRequest prepareMatchRequest = ClientRequest.CreatePrepareMatchRequest();
                var content = ClientRequest.CreateDataSocket(prepareMatchRequest);
                EnqueueOutgoingData(content);
            }
        }

        public void SendStartRoundRequest()
        {
            // StartRound is sent only between rounds, and EndRound only during one.
            if (_state == State.GAME_STARTED) {

                ClientRequest startRoundRequest = ClientRequest.CreateStartRoundRequest();
                var content = ClientRequest.CreateDataSocket(startRoundRequest);
                EnqueueOutgoingData(content);
            }
        }

        public void SendEndRoundRequest()
        {
            if (_state == State.ROUND_STARTED) {

                ClientRequest endRoundRequest = ClientRequest.CreateEndRoundRequest();
                var content = ClientRequest.CreateDataSocket(endRoundRequest);
                EnqueueOutgoingData(content);
            }
        }

        public void SendEndMatchRequest(MatchRoomManager.MatchFinalizeData finalizeData, Action onMatchEnd)
        {
            // The end callback is stored only when the request is actually sent, and with no
            // resend loop it waits for the EndMatch reply.
            if (_state == State.ROUND_STARTED || _state == State.GAME_STARTED) {

                _onMatchEnd = onMatchEnd;

                ClientRequest endMatchRequest = ClientRequest.CreateEndMatchRequest(finalizeData);
                var content = ClientRequest.CreateDataSocket(endMatchRequest);
                EnqueueOutgoingData(content);
            }
        }

        public void SendEmoteRequest(int emoteID)
        {
            // Emotes are sent only during a round.
            if (_state == State.ROUND_STARTED) {

                ClientRequest emoteRequest = ClientRequest.CreateEmoteRequest(emoteID);
                var content = ClientRequest.CreateDataSocket(emoteRequest);
                EnqueueOutgoingData(content);
            }
        }

        public void SendPingRequest(int turn, float elapsedTime)
        {
            // The call is ignored outside GAME_STARTED and ROUND_STARTED.
            if (_state == State.GAME_STARTED || _state == State.ROUND_STARTED) {

                ClientRequest pingRequest = ClientRequest.CreatePingRequest(turn, elapsedTime);
                var content = ClientRequest.CreateDataSocket(pingRequest);
                EnqueueOutgoingData(content);
            }
        }

        public void SendResumeMatchResponse() {
            // This confirms a resumed match; HandleResponseResume calls it after setting the
            // state, and in any state other than the two resumed ones nothing is sent.
            if (_state == State.GAME_STARTED || _state == State.ROUND_STARTED) {

                ClientRequest resumeMatchRequest = ClientRequest.CreateResumeMatchRequest();
                var content = ClientRequest.CreateDataSocket(resumeMatchRequest);
                EnqueueOutgoingData(content);
            }
        }

        #endregion

        #region Callback

        public IEnumerator WaitForRoundStarted(Action callback)
        {
            return WaitForState(State.ROUND_STARTED, callback);
        }
        
        /// <summary>
        /// A round has ended once the state is back at GAME_STARTED, and if it already is, the
        /// callback runs on the first step.
        /// </summary>
        public IEnumerator WaitForRoundEnded(Action callback)
        {
            return WaitForState(State.GAME_STARTED, callback);
        }

        private IEnumerator WaitForState(State state, Action callback)
        {
            // When run as a Unity coroutine this polls once per frame, and if the state is never
            // reached the callback never runs.
            while (_state != state)
            {
                yield return null;
            }

            UtilGeneral.ExecuteCallback(ref callback);
        }

        #endregion

    }
}
