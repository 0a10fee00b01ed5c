/*
 * Runs the client side of matchmaking. A find request, ranked or cup, is sent from IDLE and resent
 * until the server's FindMatch reply moves the state to FINDING. A later MatchAssigned reply
 * records the room and bot flag and hands the result to the stored callback. The payload carries
 * the data's Type as MatchType plus the full matchmaking data. Only Disconnect sets the state back
 * to IDLE, so a new search needs a disconnect in between, and Connect resets the room and bot
 * fields.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;

namespace TELVILIO {

	public class MatchmakingSocketController : SocketController
	{
        public enum MatchmakingState
        {
            IDLE,
            FINDING
        }

        public MatchmakingState State { get; private set; }
        /// <summary>
        /// This holds the last ranked or cup data sent, and its Type supplies the MatchType field.
        /// </summary>
        public MatchmakingData RequestData { get; private set; }
        
        public string MatchedRoomID { get; private set; }

        /// <summary>
        /// Was assigned bot or not
        /// </summary>
        public bool IsPlayingBot { get; private set;}
        
	    private Action<MatchmakingResultData> _onMatchAssigned;
	    
	    public MatchmakingSocketController(string url, int host) : base(url, host)
	    {
	        State = MatchmakingState.IDLE;
	        _onMatchAssigned = null;

            MatchedRoomID = string.Empty;
            // Until a MatchAssigned reply says otherwise, the player counts as paired with a bot
            // and no room is known, and Connect restores these same defaults.
            IsPlayingBot = true;
	    }

        public override void Connect(Action<bool> onConnected) {
            MatchedRoomID = string.Empty;
            IsPlayingBot = true;
            base.Connect(onConnected);
        }

        public override void Disconnect(Action onDisconnect)
	    {
            State = MatchmakingState.IDLE;
            _onMatchAssigned = null;

            base.Disconnect(onDisconnect);
	    }
        
        protected override void HandleResponse(SyncServerResponse response)
        {
	        // Unsuccessful replies are handled only by the base class.
	        base.HandleResponse(response);
	        
            if (response.Success)
            {
                string responseType = response.RetType;
                switch (responseType)
                {
                    case ConstClientRequest.FindMatch:
                        HandleResponseFindMatch(response);
                        break;

                    case ConstClientRequest.MatchAssigned:
                        HandleResponseMatchAssigned(response);
                        break;

                    default:
                        UnityEngine.Debug.Log(string.Format("Can't handle response with type {0}", responseType));
                        break;
                }
            }
        }
        
        private void HandleResponseFindMatch(SyncServerResponse response)
        {   
            // on match found, stop request
            StopRequestChecking();

            // FINDING ends the resend loop's wait and blocks further find requests.
            State = MatchmakingState.FINDING;
        }

        private void HandleResponseMatchAssigned(SyncServerResponse response)
        {   
            // If the reply lacks result data, the callback gets null and the room and bot fields
            // keep their previous values.
            MatchmakingResultData matchResult = null;
            if (response.RetData != null && response.RetData["MatchmakingResultData"] != null)
            {
                matchResult = response.RetData["MatchmakingResultData"].ToObject<MatchmakingResultData>();

                MatchedRoomID = matchResult.RoomID;
                IsPlayingBot = matchResult.IsPairedBot;
            }

            UtilGeneral.ExecuteCallback(ref _onMatchAssigned, matchResult);
        }

        public void SendFindRankedMatchRequest(MatchmakingRankedData matchmakingData, Action<MatchmakingResultData> onMatchAssigned) {

            // A call made while already FINDING is ignored, so the first callback stays in place.
            if (State == MatchmakingState.IDLE) {

                RequestData = matchmakingData;
                _onMatchAssigned = onMatchAssigned;

                ClientRequest findMatchRequest = new ClientRequest();
                findMatchRequest.RequestType = ConstClientRequest.FindMatch;
                findMatchRequest.Data = new Newtonsoft.Json.Linq.JObject();
                // MatchType is read from RequestData, which was just set to the same object that
                // is serialized on the next line.
                findMatchRequest.Data["MatchType"] = Newtonsoft.Json.Linq.JToken.FromObject(RequestData.Type);
                findMatchRequest.Data["MatchmakingData"] = Newtonsoft.Json.Linq.JToken.FromObject(matchmakingData);

                // send match request
                var content = ClientRequest.CreateDataSocket(findMatchRequest);
                // The request is queued once here, ResendRequestUntil repeats it until FINDING is
                // reached, and on failure the callback receives null.
                EnqueueOutgoingData(content);

                // resend until get response
                ResendRequestUntil(findMatchRequest, () => State == MatchmakingState.FINDING, (isSuccess) =>
                {
                    // failed to find match, invoke callback with null
                    if (!isSuccess)
                    {
                        UtilGeneral.ExecuteCallback(ref _onMatchAssigned, null);
                    }
                });
            }
        }
        
        public void SendFindCupMatchRequest(MatchmakingCupData matchmakingData, Action<MatchmakingResultData> onMatchAssigned) {

            // This follows the same flow as the ranked request and differs only in the data type
            // passed in.
            if (State == MatchmakingState.IDLE) {

                RequestData = matchmakingData;
                _onMatchAssigned = onMatchAssigned;

                ClientRequest findMatchRequest = new ClientRequest();
                findMatchRequest.RequestType = ConstClientRequest.FindMatch;
                findMatchRequest.Data = new Newtonsoft.Json.Linq.JObject();
                findMatchRequest.Data["MatchType"] = Newtonsoft.Json.Linq.JToken.FromObject(RequestData.Type);
                findMatchRequest.Data["MatchmakingData"] = Newtonsoft.Json.Linq.JToken.FromObject(matchmakingData);

                // send match request
                var content = ClientRequest.CreateDataSocket(findMatchRequest);
                EnqueueOutgoingData(content);

                // resend until get response
                ResendRequestUntil(findMatchRequest, () => State == MatchmakingState.FINDING, (isSuccess) =>
                {
                    // failed to find match, invoke callback with null
                    if (!isSuccess)
                    {
                        UtilGeneral.ExecuteCallback(ref _onMatchAssigned, null);
                    }
                });
            }
        }
    }
}
