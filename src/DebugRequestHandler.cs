/*
 * Sends debug match actions through RequestManager and, when the reply arrives, builds local match
 * state with DataMatchStat before running the caller's callback. Each public method first stores
 * its callback in the one static _callback field, so a second request made before the first reply
 * replaces the earlier callback. The four platinum, ordinary and knife actions share
 * OnGetRankMatch, while debugmatch has its own reply type and handler.
 */
using System.Collections.Generic;

namespace TELVILIO
{
    public class DebugRequestHandler
    {
        /// <summary>
        /// Holds the pending callback from request to reply; each handler passes it by reference to
        /// UtilGeneral.ExecuteCallback.
        /// </summary>
        private static EventDelegate.Callback _callback = null;

        public class DebugMatchReturnData : RequestManager.BaseReturnData
        {
            public string Error;
            public MatchData MatchData;
            public bool Win;
            public int TeamScore;
            public int[] TeamKDA;
            public Dictionary<string, int[]> KDAStats;
            public int OppScore;
            public int[] OppKDA;
            public Dictionary<string, int[]> OppKDAStats;
        }

        public static void SendDataDebugMatch(EventDelegate.Callback callback)
        {
            string action = "debug.debugmatch";

            _callback = callback;
            RequestManager.GetInstance().ActionRequest<DebugMatchReturnData>(action, new RequestManager.ActionData(), OnGetDebugMatch);
        }

        /// <summary>
        /// Creates the MatchPool instance first, then hands the match data, both scores and both
        /// per-player KDA dictionaries to DataMatchStat.SetupDebugMatch, and runs the stored
        /// callback last.
        /// </summary>
        private static void OnGetDebugMatch(DebugMatchReturnData data)
        {
            MatchPool.CreateInstance();
            DataMatchStat.SetupDebugMatch(data.MatchData, data.TeamScore, data.OppScore, data.KDAStats, data.OppKDAStats);

            UtilGeneral.ExecuteCallback(ref _callback);
        }
        
        public static void CreatePlatinumMatch(EventDelegate.Callback callback)
        {
            _callback = callback;
            RequestManager.GetInstance().ActionRequest<RankMatchRequestHandler.RankMatchDataReturn>("debug.platinummatch", new RequestManager.ActionData(), OnGetRankMatch);
        }
        
        public static void CreateOrdinaryMatch(EventDelegate.Callback callback)
        {
            _callback = callback;
            RequestManager.GetInstance().ActionRequest<RankMatchRequestHandler.RankMatchDataReturn>("debug.ordinarymatch", new RequestManager.ActionData(), OnGetRankMatch);
        }
        
        public static void CreatePlatinumMatchKnife(EventDelegate.Callback callback)
        {
            _callback = callback;
            RequestManager.GetInstance().ActionRequest<RankMatchRequestHandler.RankMatchDataReturn>("debug.platinummatchknife", new RequestManager.ActionData(), OnGetRankMatch);
        }
        
        public static void CreateOrdinaryMatchKnife(EventDelegate.Callback callback)
        {
            _callback = callback;
            RequestManager.GetInstance().ActionRequest<RankMatchRequestHandler.RankMatchDataReturn>("debug.ordinarymatchknife", new RequestManager.ActionData(), OnGetRankMatch);
        }
        
        /// <summary>
        /// All four rank-style debug actions end here, and each reply is set up as a Ranked match
        /// whichever action produced it.
        /// </summary>
        private static void OnGetRankMatch(RankMatchRequestHandler.RankMatchDataReturn data)
        {
            DataMatchStat.SetupMatch(data.MatchData, MatchRoomManager.MatchType.Ranked);

            UtilGeneral.ExecuteCallback(ref _callback);
        }
    }
}
