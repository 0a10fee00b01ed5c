// Stands in for the game's match socket server (TCP 12000, MatchSocketController's peer). Both
// clients simulate the match from the same MatchData; this server is the room around them:
//  - Join {"UserID", "RoomID"} into a room matchmaking made (ack "Join" {"RoomID"}); once both have
//    joined, "PrepareMatch" {"MatchData"} to both; once both answered PrepareMatch, "StartMatch".
//  - StartRound and EndRound are barriers: each is answered to the players waiting at it once every
//    player still connected (and not ended) waits there.
//  - Ping {"Turn", "TimeElapsed"} is answered "Ping" {"PingResponseData": {"Turn" (the same),
//    "TimeMatchElapsed", "TimeSinceLastPing"}}, the furthest match time a player reported and the
//    seconds since that report; Emote {"EmoteID"} goes to the opponent.
//  - EndMatch {"MatchFinalizeData"} is recorded (Rooms.TakeResult) and acknowledged.
//  - RejoinRoom {"UserID", "RoomID"} from a player who dropped out of a started match: ack
//    "RejoinRoom", then "ResumeMatch" {"RoomID", "TimeElapsed", "MatchState", "MatchData"}; the
//    client confirms with ResumeMatch.
// A player who leaves a room before the match starts makes it fail for the other (Success false),
// whose client then falls back to a bot match.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Newtonsoft.Json.Linq;
using TELVILIO;

namespace GameServer.Sockets
{
    public class MatchServer : SyncSocketServer
    {
        /// <summary>The port GameServerSocketManager names for the match server.</summary>
        public const int DefaultPort = 12000;

        public const string ErrorNoRoom = "Room not found";
        public const string ErrorOpponentLeft = "Opponent left the match";

        private readonly Func<SyncRoom, JToken> _matchData;
        private readonly Dictionary<SyncConnection, SyncPlayer> _seats = new Dictionary<SyncConnection, SyncPlayer>();
        private readonly Dictionary<SyncPlayer, SyncRoom> _roomOf = new Dictionary<SyncPlayer, SyncRoom>();

        /// <param name="matchData">Makes the MatchData of a room whose two players have joined
        /// (UserData.Home for Players[0], Away for Players[1]); its "MatchID" keys the results. It
        /// runs on a socket thread under Rooms.Lock; null makes the room fail.</param>
        public MatchServer(SyncRooms rooms, Func<SyncRoom, JToken> matchData) : base(rooms)
        {
            _matchData = matchData;
        }

        protected override void Handle(SyncConnection connection, string requestType, JToken data)
        {
            switch (requestType)
            {
                case ConstClientRequest.JoinRoom:
                    Join(connection, data);
                    return;
                case ConstClientRequest.RejoinRoom:
                    Rejoin(connection, data);
                    return;
            }

            SyncPlayer player;
            if (!_seats.TryGetValue(connection, out player))
            {
                throw new ServerRefusal(ErrorNoRoom);
            }
            SyncRoom room = _roomOf[player];
            switch (requestType)
            {
                case ConstClientRequest.PrepareMatch:
                    Prepare(room, player);
                    break;
                case ConstClientRequest.StartRound:
                case ConstClientRequest.EndRound:
                    player.Waiting = requestType;
                    Release(room, requestType);
                    break;
                case ConstClientRequest.PingAction:
                    Ping(room, player, data);
                    break;
                case ConstClientRequest.EmoteAction:
                    Reply(room.Opponent(player).Connection, ConstClientRequest.EmoteAction, new JObject { { "EmoteID", (int)data["EmoteID"] } });
                    break;
                case ConstClientRequest.EndMatch:
                    End(room, player, data);
                    break;
                case ConstClientRequest.ResumeMatch:
                    Log("match: " + player.UserID + " resumed " + room.RoomID);
                    break;
                default:
                    throw new ServerRefusal("Unknown request " + requestType);
            }
        }

        protected override void OnDisconnected(SyncConnection connection)
        {
            SyncPlayer player;
            if (!_seats.TryGetValue(connection, out player))
            {
                return;
            }
            _seats.Remove(connection);
            if (player.Connection != connection)
            {
                return; // already replaced by a rejoin
            }
            SyncRoom room = _roomOf[player];
            player.Connection = null;
            player.Waiting = null;
            if (!room.Started)
            {
                room.Abandoned = true;
                SyncPlayer opponent = room.Opponent(player);
                Send(opponent.Connection, false, ErrorOpponentLeft, string.Empty, null);
                return;
            }
            Release(room, ConstClientRequest.StartRound);
            Release(room, ConstClientRequest.EndRound);
        }

        private SyncPlayer Seat(SyncConnection connection, JToken data, out SyncRoom room)
        {
            string userID = data == null ? null : (string)data["UserID"];
            room = Rooms.Find(data == null ? null : (string)data["RoomID"]);
            SyncPlayer player = room == null ? null : room.Player(userID);
            if (player == null)
            {
                throw new ServerRefusal(ErrorNoRoom);
            }
            if (player.Connection != null && player.Connection != connection)
            {
                _seats.Remove(player.Connection);
                player.Connection.Close();
            }
            player.Connection = connection;
            connection.UserID = userID;
            _seats[connection] = player;
            _roomOf[player] = room;
            return player;
        }

        private void Join(SyncConnection connection, JToken data)
        {
            SyncRoom probe = Rooms.Find(data == null ? null : (string)data["RoomID"]);
            if (probe != null && probe.Abandoned)
            {
                throw new ServerRefusal(ErrorOpponentLeft);
            }
            if (probe != null && probe.Started)
            {
                throw new ServerRefusal("Match already started");
            }
            SyncRoom room;
            SyncPlayer player = Seat(connection, data, out room);
            player.Joined = true;
            Reply(connection, ConstClientRequest.JoinRoom, new JObject { { "RoomID", room.RoomID } });

            if (room.MatchData != null)
            {
                if (!player.Prepared)
                {
                    Reply(connection, ConstClientRequest.PrepareMatch, new JObject { { "MatchData", room.MatchData } });
                }
                return;
            }
            if (!room.Players[0].Joined || !room.Players[1].Joined)
            {
                return;
            }
            room.MatchData = _matchData(room);
            if (room.MatchData == null)
            {
                room.Abandoned = true;
                foreach (SyncPlayer each in room.Players)
                {
                    Send(each.Connection, false, "Match can't be created", string.Empty, null);
                }
                return;
            }
            foreach (SyncPlayer each in room.Players)
            {
                Reply(each.Connection, ConstClientRequest.PrepareMatch, new JObject { { "MatchData", room.MatchData } });
            }
        }

        private void Prepare(SyncRoom room, SyncPlayer player)
        {
            if (room.MatchData == null || room.Started)
            {
                return;
            }
            player.Prepared = true;
            if (!room.Players[0].Prepared || !room.Players[1].Prepared)
            {
                return;
            }
            room.Started = true;
            Log("match: " + room.RoomID + " started (" + room.MatchID + ")");
            foreach (SyncPlayer each in room.Players)
            {
                Reply(each.Connection, ConstClientRequest.StartMatch, new JObject { { "RoomID", room.RoomID } });
            }
        }

        /// <summary>Answers the barrier to its waiting players once every player still in the match waits there.</summary>
        private void Release(SyncRoom room, string barrier)
        {
            bool anyWaiting = false;
            foreach (SyncPlayer each in room.Players)
            {
                if (each.Connection == null || each.Ended)
                {
                    continue;
                }
                if (each.Waiting != barrier)
                {
                    return;
                }
                anyWaiting = true;
            }
            if (!anyWaiting)
            {
                return;
            }
            if (barrier == ConstClientRequest.StartRound)
            {
                room.Round++;
                room.State = EnumMatchSyncState.ROUND_STARTED;
            }
            else
            {
                room.State = EnumMatchSyncState.ROUND_ENDED;
            }
            foreach (SyncPlayer each in room.Players)
            {
                if (each.Waiting == barrier)
                {
                    each.Waiting = null;
                    Reply(each.Connection, barrier, new JObject());
                }
            }
        }

        private void Ping(SyncRoom room, SyncPlayer player, JToken data)
        {
            player.ReportedElapsed = (float)data["TimeElapsed"];
            player.SinceReport = Stopwatch.StartNew();

            float elapsed, since;
            Furthest(room, out elapsed, out since);
            JObject response = new JObject
            {
                { "Turn", (int)data["Turn"] },
                { "TimeMatchElapsed", elapsed },
                { "TimeSinceLastPing", since },
            };
            Reply(player.Connection, ConstClientRequest.PingAction, new JObject { { "PingResponseData", response } });
        }

        /// <summary>The furthest match time a player reported, and the seconds since it came (0, 0 before any ping).</summary>
        private static void Furthest(SyncRoom room, out float elapsed, out float since)
        {
            elapsed = 0f;
            since = 0f;
            foreach (SyncPlayer each in room.Players)
            {
                if (each.SinceReport == null)
                {
                    continue;
                }
                float eachSince = (float)each.SinceReport.Elapsed.TotalSeconds;
                if (each.ReportedElapsed + eachSince > elapsed + since)
                {
                    elapsed = each.ReportedElapsed;
                    since = eachSince;
                }
            }
        }

        private void End(SyncRoom room, SyncPlayer player, JToken data)
        {
            player.Ended = true;
            player.Waiting = null;
            Rooms.Record(new SyncResult
            {
                MatchID = room.MatchID,
                UserID = player.UserID,
                IsHome = player.IsHome,
                Room = room,
                FinalizeData = data == null ? null : data["MatchFinalizeData"] as JObject,
            });
            Log("match: " + player.UserID + " ended " + room.RoomID);
            Reply(player.Connection, ConstClientRequest.EndMatch, new JObject { { "RoomID", room.RoomID } });
            Release(room, ConstClientRequest.StartRound);
            Release(room, ConstClientRequest.EndRound);
        }

        private void Rejoin(SyncConnection connection, JToken data)
        {
            SyncRoom probe = Rooms.Find(data == null ? null : (string)data["RoomID"]);
            SyncPlayer known = probe == null || data == null ? null : probe.Player((string)data["UserID"]);
            if (known == null)
            {
                throw new ServerRefusal(ErrorNoRoom);
            }
            if (!probe.Started || known.Ended)
            {
                throw new ServerRefusal(known.Ended ? "Match already ended" : "Match not started");
            }
            SyncRoom room;
            SyncPlayer player = Seat(connection, data, out room);
            player.Waiting = null;
            Reply(connection, ConstClientRequest.RejoinRoom, new JObject { { "RoomID", room.RoomID } });

            float elapsed, since;
            Furthest(room, out elapsed, out since);
            JObject resume = new JObject
            {
                { "RoomID", room.RoomID },
                { "TimeElapsed", elapsed + since },
                { "MatchState", (int)room.State },
                { "MatchData", room.MatchData },
            };
            Log("match: " + player.UserID + " rejoined " + room.RoomID);
            Reply(connection, ConstClientRequest.ResumeMatch, resume);
        }
    }
}
