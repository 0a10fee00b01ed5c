/*
 * Builds the JSON requests a socket client sends to the game servers. Each factory fills a request
 * type string and an optional JObject payload. CreateDataSocket then serializes the whole request
 * and hands the JSON text to UtilData.CreateDataSocket, which returns the ByteString that the
 * socket controllers queue for sending.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Renvetra.IO.Transport;

namespace TELVILIO {

    public class ClientRequest {
        /// <summary>
        /// Json.NET writes both public fields as the message's two top-level members, and under
        /// default serializer settings a null Data is written as a JSON null.
        /// </summary>
        public string RequestType;
        public JToken Data;

        public static ByteString CreateDataSocket(ClientRequest request) {
            string json = JsonConvert.SerializeObject(request);
            ByteString byteString = UtilData.CreateDataSocket(json);

            return byteString;
        }
        
        public static ClientRequest CreateClientRequest(string requestType, JToken data) {
            ClientRequest request = new ClientRequest();
            request.RequestType = requestType;
            request.Data = data;
            return request;
        }

        public static ClientRequest CreateJoinRoomRequest(string userID, string roomID, MatchSyncStartData startData) {
            string requestType = "Join";

            JObject data = new JObject();
            data["UserID"] = userID;
            data["RoomID"] = roomID;
            // When the start data's Type equals the cup constant, the value is cast to
            // MatchSyncCupStartData before conversion, and that cast throws InvalidCastException
            // if the object is not of that type.
            data["MatchSyncStartData"] = startData.Type == ConstClientRequest.MatchCup ? JToken.FromObject((MatchSyncCupStartData)startData) : JToken.FromObject(startData);

            return CreateClientRequest(requestType, data);
        }

        public static ClientRequest CreateRejoinRoomRequest(string userID, string roomID) {
            string requestType = "RejoinRoom";

            JObject data = new JObject();
            data["UserID"] = userID;
            data["RoomID"] = roomID;

            return CreateClientRequest(requestType, data);
        }

        /// <summary>
        /// The prepare, start-round, end-round and resume requests carry no payload, so their Data
        /// is null.
        /// </summary>
        public static ClientRequest CreatePrepareMatchRequest() {
            string requestType = "PrepareMatch";
            return CreateClientRequest(requestType, null);
        }

        public static ClientRequest CreateStartRoundRequest() {
            string requestType = "StartRound";
            return CreateClientRequest(requestType, null);
        }

        public static ClientRequest CreateEndRoundRequest() {
            string requestType = "EndRound";
            return CreateClientRequest(requestType, null);
        }

        public static ClientRequest CreateEndMatchRequest(MatchRoomManager.MatchFinalizeData finalizeData) {
            string requestType = "EndMatch";

            JObject data = new JObject();
            data["MatchFinalizeData"] = JToken.FromObject(finalizeData);
            
            return CreateClientRequest(requestType, data);
        }

        public static ClientRequest CreateEmoteRequest(int emoteID) {
            string requestType = "Emote";

            JObject data = new JObject();
            data["EmoteID"] = emoteID;

            return CreateClientRequest(requestType, data);
        }

        /// <summary>
        /// PingChecker accepts a reply only when its Turn matches the turn sent here.
        /// </summary>
        public static ClientRequest CreatePingRequest(int turn, float elapsedTime) {
            string requestType = "Ping";

            JObject data = new JObject();
            data["Turn"] = turn;
            data["TimeElapsed"] = elapsedTime;

            return CreateClientRequest(requestType, data);
        }

        public static ClientRequest CreateResumeMatchRequest() {
            string requestType = "ResumeMatch";

            JObject data = null;
            return CreateClientRequest(requestType, data);
        }

    }

}
