/*
 * Defines the request objects that start a match sync or a matchmaking search, and the records for
 * matchmaking results and ping replies. Request types assign their values only in constructors,
 * behind private setters. The ranked and cup matchmaking subclasses fix their MatchType through
 * the base constructor, so the type always matches the subclass. MatchmakingResultData decides
 * whether a match was paired from its room id and bot flag.
 */
namespace TELVILIO
{
    using UnityEngine;
    
    #region Sync Define
    /// <summary>
    /// Type is a bare int here, not the MatchType enum that the matchmaking classes use.
    /// </summary>
    public class MatchSyncStartData
    {
        public int Type
        {
            get;
            private set;
        }

        public MatchSyncStartData(int type)
        {
            Type = type;
        }
    }

    public class MatchSyncCupStartData : MatchSyncStartData
    {
        public string CupID
        {
            get;
            private set;
        }

        public MatchSyncCupStartData(int type, string cupID) : base(type)
        {
            CupID = cupID;
        }
    }
    

    public class MatchmakingData
    {
        public enum MatchType
        {
            Ranked,
            Cup,
            Friendly,
        }

        public string UserID
        {
            get;
            private set;
        }

        public MatchType Type
        {
            get;
            private set;
        }

        public MatchmakingData(string userID, MatchType type)
        {
            UserID = userID;
            Type = type;
        }
    }

    /// <summary>
    /// Value and Level are stored as given, and the constructor always sets the type to
    /// MatchType.Ranked.
    /// </summary>
    public class MatchmakingRankedData : MatchmakingData
    {
        public int Value
        {
            get;
            private set;
        }

        public int Level
        {
            get;
            private set;
        }

        public MatchmakingRankedData(string userID, int value, int level) : base(userID, MatchType.Ranked)
        {
            Value = value;
            Level = level;
        }
    }

    public class MatchmakingCupData : MatchmakingData
    {
        public string CupID
        {
            get;
            private set;
        }

        public int Tree
        {
            get;
            private set;
        }

        /// <summary>
        /// CupID and Tree are stored as given, and the type is always MatchType.Cup for this
        /// subclass.
        /// </summary>
        public MatchmakingCupData(string userID, string cupID, int tree) : base(userID, MatchType.Cup)
        {
            CupID = cupID;
            Tree = tree;
        }
    }
    #endregion

    public class MatchmakingResultData
    {
        public string RoomID;
        public bool IsPairedBot;

        /// <summary>
        /// A match counts as paired when a room id exists or a bot was matched. An empty RoomID
        /// with IsPairedBot true still counts, while a null or empty RoomID with no bot does not.
        /// </summary>
        public bool IsPaired
        {
            get
            {
                return !string.IsNullOrEmpty(RoomID) || IsPairedBot;
            }
        }

        /// <summary>
        /// The default state is unpaired: an empty room id and no bot.
        /// </summary>
        public MatchmakingResultData()
        {
            RoomID = string.Empty;
            IsPairedBot = false;
        }

        public MatchmakingResultData(string roomID)
        {
            RoomID = roomID;
            IsPairedBot = false;
        }

        public MatchmakingResultData(string roomID, bool isPairedBot)
        {
            RoomID = roomID;
            IsPairedBot = isPairedBot;
        }
    }

    public class PingResponseData
    {
        public int Turn;
        public float TimeMatchElapsed;
        public float TimeSinceLastPing;

        /// <summary>
        /// The timeLastPing argument fills TimeSinceLastPing. Both times are stored without any
        /// unit conversion.
        /// </summary>
        public PingResponseData(int turn, float timeMatchElapsed, float timeLastPing)
        {
            Turn = turn;
            TimeMatchElapsed = timeMatchElapsed;
            TimeSinceLastPing = timeLastPing;
        }
    }
}
