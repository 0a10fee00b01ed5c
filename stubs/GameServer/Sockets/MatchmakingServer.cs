// Stands in for the game's matchmaking socket server (TCP 12005, MatchmakingSocketController's
// peer). FindMatch {"MatchType", "MatchmakingData": {"UserID", ...[, "CupID"]}} is acknowledged
// ("FindMatch"), then answered "MatchAssigned" {"MatchmakingResultData": {"RoomID", "IsPairedBot"}}:
// two users looking for the same match type (and cup) get one new room; a user still alone after
// BotWait seconds is paired with a bot (no room, IsPairedBot true) and plays a bot match over HTTP.
// A user who disconnects stops looking.
using System;
using System.Collections.Generic;
using System.Threading;
using Newtonsoft.Json.Linq;
using TELVILIO;

namespace GameServer.Sockets
{
    public class MatchmakingServer : SyncSocketServer
    {
        /// <summary>The port GameServerSocketManager names for matchmaking.</summary>
        public const int DefaultPort = 12005;

        private readonly List<Seeker> _seekers = new List<Seeker>();

        public MatchmakingServer(SyncRooms rooms, float botWaitSeconds = 3f) : base(rooms)
        {
            BotWait = botWaitSeconds;
        }

        /// <summary>Seconds a user waits alone before a bot is paired with it.</summary>
        public float BotWait { get; private set; }

        protected override void Handle(SyncConnection connection, string requestType, JToken data)
        {
            if (requestType != ConstClientRequest.FindMatch)
            {
                throw new ServerRefusal("Unknown request " + requestType);
            }
            JToken request = data == null ? null : data["MatchmakingData"];
            string userID = request == null ? null : (string)request["UserID"];
            if (string.IsNullOrEmpty(userID) || data["MatchType"] == null)
            {
                throw new ServerRefusal("Invalid matchmaking data");
            }
            MatchmakingData.MatchType matchType = (MatchmakingData.MatchType)(int)data["MatchType"];
            string cupID = matchType == MatchmakingData.MatchType.Cup ? (string)request["CupID"] ?? string.Empty : string.Empty;
            connection.UserID = userID;

            Reply(connection, ConstClientRequest.FindMatch, new JObject());

            Seeker self = _seekers.Find(s => s.UserID == userID);
            if (self != null)
            {
                if (self.Connection == connection)
                {
                    return; // a resent request: still looking
                }
                Drop(self); // looking again from a new connection
            }

            Seeker match = _seekers.Find(s => s.MatchType == matchType && s.CupID == cupID);
            if (match != null)
            {
                Drop(match);
                SyncRoom room = Rooms.Create(matchType, cupID, match.UserID, userID);
                Log("matchmaking: " + match.UserID + " and " + userID + " paired in " + room.RoomID);
                Assign(match.Connection, room.RoomID, false);
                Assign(connection, room.RoomID, false);
                return;
            }

            Seeker seeker = new Seeker { Connection = connection, UserID = userID, MatchType = matchType, CupID = cupID };
            seeker.BotTimer = new Timer(_ => PairWithBot(seeker), null, (int)(BotWait * 1000), Timeout.Infinite);
            _seekers.Add(seeker);
        }

        protected override void OnDisconnected(SyncConnection connection)
        {
            foreach (Seeker seeker in _seekers.FindAll(s => s.Connection == connection))
            {
                Drop(seeker);
            }
        }

        protected override void OnStop()
        {
            foreach (Seeker seeker in _seekers.ToArray())
            {
                Drop(seeker);
            }
        }

        private void PairWithBot(Seeker seeker)
        {
            lock (Rooms.Lock)
            {
                if (!_seekers.Contains(seeker))
                {
                    return;
                }
                Drop(seeker);
                Log("matchmaking: " + seeker.UserID + " paired with a bot");
                Assign(seeker.Connection, string.Empty, true);
            }
        }

        private void Assign(SyncConnection connection, string roomID, bool isPairedBot)
        {
            JObject retData = new JObject
            {
                { "MatchmakingResultData", new JObject { { "RoomID", roomID }, { "IsPairedBot", isPairedBot } } },
            };
            Reply(connection, ConstClientRequest.MatchAssigned, retData);
        }

        private void Drop(Seeker seeker)
        {
            _seekers.Remove(seeker);
            seeker.BotTimer.Dispose();
        }

        private class Seeker
        {
            public SyncConnection Connection;
            public string UserID;
            public MatchmakingData.MatchType MatchType;
            public string CupID;
            public Timer BotTimer;
        }
    }
}
