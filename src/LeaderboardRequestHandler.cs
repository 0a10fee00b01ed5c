/*
 * Builds leaderboard queries for character and player boards and hands each one to RequestManager
 * along with the caller's callback. The public overloads only fill in default flags and a board
 * type string, then pass everything to one of three private builders: global character, local
 * character or global player. Each builder turns a start position and a count into an inclusive
 * index window. It copies the flags into a request payload object and picks an action name from
 * the type string. The only state kept between calls is the lazily created shared instance.
 */
using UnityEngine;
using System.Collections.Generic;
using TELVILIO;


namespace TELVILIO
{
    public class LeaderboardRequestHandler
    {
        /// <summary>
        /// Request payload common to every leaderboard call. The window is inclusive at both ends,
        /// so LastIdx is derived from the count, not passed in as a count.
        /// </summary>
        public class BaseLeaderboardActData : RequestManager.ActionData
        {
            public int StartIdx;
            public int LastIdx;

            public bool WithPrevSeason;
            
        }
        /// <summary>
        /// Adds the self-rank flag, which only character requests carry. Player requests send the
        /// base class without it.
        /// </summary>
        public class UserLeaderboardActData : BaseLeaderboardActData
        {
            public bool GetSelfRank;
            
        }
        /// <summary>
        /// Local character requests extend the user payload with a country value, copied from the
        /// caller without checks.
        /// </summary>
        public class LocalLeaderboardActData : UserLeaderboardActData
        {
            public string Country;
            
        } 

        /// <summary>
        /// Fields shared by character and player replies. The generic argument given to
        /// ActionRequest decides which derived reply type is used.
        /// </summary>
        public class BaseLeaderboardReturnData : RequestManager.BaseReturnData
        {
            public string Error;
            public bool IsLastIdx;
            public int LeaderboardCount;
        }

        public class CharLdbdReturnData : BaseLeaderboardReturnData
        {
            public List<LeaderboardCharRank> RankList;
            public SelfRankData Self;
            public List < LeaderboardCharRank > Previous;
            
        }
        /// <summary>
        /// Rank and score pair held in the Self field of a character reply.
        /// </summary>
        public class SelfRankData
        {
            public int Rank;
            public int Score;

        }
        public class PlayerLdbdReturnData : BaseLeaderboardReturnData
        {
            public List<LeaderboardPlayerRank> RankList;
            public List<LeaderboardPlayerRank> Previous;
            
        }



        /// <summary>
        /// Groups two previous-season character lists by board: MMR and Fans.
        /// </summary>
        public class PrevSeasonCharLdbd
        {
            public List<LeaderboardCharRank> MMR;
            public List<LeaderboardCharRank> Fans;
            
        }

        /// <summary>
        /// The same grouping for player boards: Kill and Fans.
        /// </summary>
        public class PrevSeasonPlayerLdbd
        {
            public List<LeaderboardPlayerRank> Kill;
            public List<LeaderboardPlayerRank> Fans;
            
        }





        /// <summary>
        /// Set on the first GetInstance call and reused afterwards. The public constructor can
        /// still create separate instances.
        /// </summary>
        private static LeaderboardRequestHandler instance;


        public LeaderboardRequestHandler()
        {

        }
        public static LeaderboardRequestHandler GetInstance()
        {
            // The instance is created on the first call, and later calls return that same object.
            if (instance == null)
                instance = new LeaderboardRequestHandler();

            return instance;
        }
        #region Request Leaderboard


        #region User


        /// <summary>
        /// Short overload: both previous-season data and self rank are sent as false.
        /// </summary>
        public void GetGlobalMMRLeaderboard(int start, int range, System.Action<CharLdbdReturnData> callback)
        {
            GetGlobalLeaderboard(start, range, false, false, "MMR", callback);
        }
        public void GetGlobalMMRLeaderboard(int start, int range,bool withPrevSeason,bool getSelfRank, System.Action<CharLdbdReturnData> callback)
        {
            GetGlobalLeaderboard(start, range, withPrevSeason, getSelfRank, "MMR", callback);
        }

        /// <summary>
        /// Lets the caller ask for self rank, but always sends WithPrevSeason as false.
        /// </summary>
        public void GetGlobalFansLeaderboard(int start, int range, bool getSelfRank, System.Action<CharLdbdReturnData> callback)
        {
            GetGlobalLeaderboard(start, range, false, getSelfRank,"Fans", callback);
        }

        public void GetGlobalFansLeaderboard(int start, int range,bool withPrevSeason,bool getSelfRank, System.Action<CharLdbdReturnData> callback)
        {
            GetGlobalLeaderboard(start, range, withPrevSeason, getSelfRank, "Fans", callback);
        }

        /// <summary>
        /// Both short local overloads send false for previous season and self rank.
        /// </summary>
        public void GetLocalMMRLeaderboard(int start, int range,string country, System.Action<CharLdbdReturnData> callback)
        {
            GetLocalLeaderboard(start, range,country,false,false,"MMR", callback);

        }
        public void GetLocalFansLeaderboard(int start, int range,string country, System.Action<CharLdbdReturnData> callback)
        {
            GetLocalLeaderboard(start, range,country,false,false,"Fans", callback);
        }

        public void GetLocalMMRLeaderboard(int start, int range, string country, bool withPrevSeason, bool getSelfRank, System.Action<CharLdbdReturnData> callback)
        {
            GetLocalLeaderboard(start, range,country,withPrevSeason,getSelfRank, "MMR", callback);

        }
        public void GetLocalFansLeaderboard(int start, int range, string country,bool withPrevSeason,bool getSelfRank, System.Action<CharLdbdReturnData> callback)
        {
            GetLocalLeaderboard(start, range, country,withPrevSeason,getSelfRank, "Fans", callback);
        }


        #endregion

        #region Player


        /// <summary>
        /// Player overloads have no self-rank option because their payload is the base class.
        /// </summary>
        public void GetPlayerKillLeaderboard(int start,int range, System.Action<PlayerLdbdReturnData> callback)
        {
            GetGlobalPlayerLeaderboard(start,range, false,"Kill", callback);
        }
        public void GetPlayerKillLeaderboard(int start,int range,bool WithPrevSeason, System.Action<PlayerLdbdReturnData> callback)
        {
            GetGlobalPlayerLeaderboard(start,range,WithPrevSeason ,"Kill", callback);
        }

        public void GetPlayerFansLeaderboard(int start,int range, System.Action<PlayerLdbdReturnData> callback)
        {
            GetGlobalPlayerLeaderboard(start,range, false,"Fans", callback);
        }

        public void GetPlayerFansLeaderboard(int start,int range ,bool WithPrevSeason, System.Action<PlayerLdbdReturnData> callback)
        {
            GetGlobalPlayerLeaderboard(start,range,WithPrevSeason,"Fans", callback);
        }
        #endregion


        void GetGlobalPlayerLeaderboard(int start, int range, bool withPrevSeason, string type , System.Action<PlayerLdbdReturnData> callback)
        {
            // Inclusive end index. For example, start 0 and range 50 give 49, so positions 0
            // through 49 are requested. A range of 0 gives an end one below start.
            int last = start + range - 1;

            BaseLeaderboardActData d = new BaseLeaderboardActData();
            d.StartIdx = start;
            d.LastIdx = last;
            d.WithPrevSeason = withPrevSeason;

            // Only the exact string "Kill" selects the kill board. Any other type string,
            // including a misspelling, falls back to the fans board.
            string api = (type == "Kill") ? "leaderboard.player_kill" : "leaderboard.player_fans";

            // Each request keeps its own callback, so a second request sent before the first
            // answer arrives does not take the earlier caller's answer.
            RequestManager.GetInstance().ActionRequest<PlayerLdbdReturnData>(api, d, callback);
        }

        void GetGlobalLeaderboard(int start ,int range,bool withPrevSeason,bool getSelfRank,string type, System.Action<CharLdbdReturnData> callback)
        {
            // Same inclusive window rule as the player builder: start 10 with range 20 gives a
            // last index of 29.
            int last = start + range - 1;
            
            UserLeaderboardActData d = new UserLeaderboardActData();
            d.StartIdx = start;
            d.LastIdx = last;
            d.WithPrevSeason = withPrevSeason;
            d.GetSelfRank = getSelfRank;

            // The fallback runs the other way here: only "Fans" picks the fans board, and every
            // other string goes to MMR.
            string api = (type == "Fans") ? "leaderboard.global_fans" : "leaderboard.global_mmr";

            // The generic argument fixes CharLdbdReturnData as the reply type handed to the
            // callback.
            RequestManager.GetInstance().ActionRequest<CharLdbdReturnData>(api, d, callback);
        }
        void GetLocalLeaderboard(int start,int range,string country ,bool withPrevSeason, bool getSelfRank, string type, System.Action<CharLdbdReturnData> callback)
        {
            int last = start + range - 1;

            // The local payload carries every field of the global one plus Country, so the same
            // window and flags apply.
            LocalLeaderboardActData d = new LocalLeaderboardActData();

            d.StartIdx = start;
            d.LastIdx = last;
            d.WithPrevSeason = withPrevSeason;
            d.Country = country;
            d.GetSelfRank = getSelfRank;





            // Same fallback rule as the global builder: "Fans" picks local_fans, and anything else
            // picks local_mmr.
            string api = (type == "Fans") ? "leaderboard.local_fans" : "leaderboard.local_mmr";


            RequestManager.GetInstance().ActionRequest<CharLdbdReturnData>(api, d, callback);
        }

        #endregion
    }
}
