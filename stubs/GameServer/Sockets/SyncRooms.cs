// Stands in for the game's socket servers (matchmaking and match): the rooms that matchmaking
// makes and the match server plays, and the results that EndMatch records for the HTTP side's
// rankedplay.completesync / match.completecupsync.
using System.Collections.Generic;
using System.Diagnostics;
using Newtonsoft.Json.Linq;
using TELVILIO;

namespace GameServer.Sockets
{
    public class SyncRooms
    {
        private readonly Dictionary<string, SyncRoom> _rooms = new Dictionary<string, SyncRoom>();
        /// <summary>Guarded by its own lock (a leaf), so the HTTP side can take results while holding its own.</summary>
        private readonly Dictionary<string, SyncResult> _results = new Dictionary<string, SyncResult>();
        private int _lastRoom;

        public SyncRooms()
        {
            Lock = new object();
        }

        /// <summary>Held while either server handles a request.</summary>
        public object Lock { get; private set; }

        /// <summary>A new room for two users (home first) found by matchmaking.</summary>
        public SyncRoom Create(MatchmakingData.MatchType matchType, string cupID, string homeUserID, string awayUserID)
        {
            lock (Lock)
            {
                SyncRoom room = new SyncRoom("room" + (++_lastRoom), matchType, cupID, homeUserID, awayUserID);
                _rooms[room.RoomID] = room;
                return room;
            }
        }

        public SyncRoom Find(string roomID)
        {
            lock (Lock)
            {
                SyncRoom room;
                return roomID != null && _rooms.TryGetValue(roomID, out room) ? room : null;
            }
        }

        internal void Record(SyncResult result)
        {
            lock (_results)
            {
                _results[result.MatchID + "/" + result.UserID] = result;
            }
        }

        /// <summary>The EndMatch that userID sent for matchID, taken once (null when none came).</summary>
        public SyncResult TakeResult(string matchID, string userID)
        {
            lock (_results)
            {
                SyncResult result;
                string key = matchID + "/" + userID;
                if (!_results.TryGetValue(key, out result))
                {
                    return null;
                }
                _results.Remove(key);
                return result;
            }
        }
    }

    public class SyncRoom
    {
        internal SyncRoom(string roomID, MatchmakingData.MatchType matchType, string cupID, string homeUserID, string awayUserID)
        {
            RoomID = roomID;
            MatchType = matchType;
            CupID = cupID ?? string.Empty;
            Players = new[] { new SyncPlayer(homeUserID, true), new SyncPlayer(awayUserID, false) };
            State = EnumMatchSyncState.NONE;
        }

        public string RoomID { get; private set; }
        public MatchmakingData.MatchType MatchType { get; private set; }
        /// <summary>Empty for ranked.</summary>
        public string CupID { get; private set; }
        /// <summary>Home (the MatchData's UserData.Home) first, then away.</summary>
        public SyncPlayer[] Players { get; private set; }

        /// <summary>Made when both players have joined; sent in PrepareMatch and ResumeMatch.</summary>
        public JToken MatchData { get; internal set; }
        public string MatchID { get { return MatchData == null ? null : (string)MatchData["MatchID"]; } }
        public bool Started { get; internal set; }
        /// <summary>A player left before the start (or no MatchData came): the room is closed.</summary>
        public bool Abandoned { get; internal set; }
        /// <summary>The round state a rejoining player resumes in.</summary>
        public EnumMatchSyncState State { get; internal set; }
        public int Round { get; internal set; }

        public SyncPlayer Player(string userID)
        {
            foreach (SyncPlayer player in Players)
            {
                if (player.UserID == userID)
                {
                    return player;
                }
            }
            return null;
        }

        public SyncPlayer Opponent(SyncPlayer player)
        {
            return Players[0] == player ? Players[1] : Players[0];
        }
    }

    public class SyncPlayer
    {
        internal SyncPlayer(string userID, bool isHome)
        {
            UserID = userID;
            IsHome = isHome;
        }

        public string UserID { get; private set; }
        public bool IsHome { get; private set; }

        internal SyncConnection Connection;
        internal bool Joined;
        internal bool Prepared;
        internal bool Ended;
        /// <summary>The barrier (StartRound or EndRound) this player waits at, or null.</summary>
        internal string Waiting;
        /// <summary>The match time the player last reported in a Ping, and when it came.</summary>
        internal float ReportedElapsed;
        internal Stopwatch SinceReport;
    }

    /// <summary>One player's EndMatch: its MatchFinalizeData as sent, with the room it ended.</summary>
    public class SyncResult
    {
        public string MatchID;
        public string UserID;
        public bool IsHome;
        public SyncRoom Room;
        public JObject FinalizeData;
    }
}
