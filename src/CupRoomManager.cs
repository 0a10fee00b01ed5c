/*
 * Shared base for cup matches. It exposes the cup ID from the start data and applies a finished
 * match to local user data. Subclasses choose how the finalize request is sent; both send its
 * reply to OnFinalizeMatch. OnFinalizeMatch works out win or loss from the local match stats and
 * records match history, win/loss count, GCash and cup progress. It then fires achievements,
 * claims cup rewards when the cup is won, and finally runs the stored result callback.
 */
using System;
using UnityEngine;

namespace TELVILIO
{
    public abstract class CupRoomManager : MatchRoomManager
    {
        protected CupRoomManager()
        {
        }

        public string CupID
        {
            // Returns an empty string until start data is set; otherwise the start data is cast to
            // CupStartData, so any other start data type throws InvalidCastException here.
            get { return _matchStartData == null ? string.Empty : ((CupStartData)_matchStartData).CupID; }
        }
        
        protected override void OnFinalizeMatch(MatchFinalizeResult baseResult)
        {
            base.OnFinalizeMatch(baseResult);

            // The finalize reply must be a CupMatchResult, or this cast throws.
            MatchRequestHandler.CupMatchResult result = (MatchRequestHandler.CupMatchResult)baseResult;

            SelfUserData userData = SelfUserData.GetInstance();
            SelfUserCharData charData = userData.UserCharData;
            string cupID = CupID;
            GameCup gameCup = CollectionCup.GetInstance().GetData(cupID);
            
            DataMatchStat stat = DataMatchStat.GetInstance();
            
            // The local player's score index depends on which side it played. For example, with
            // Score {2, 5} and IsPlayerOpponent true, pi is 1 and 5 > 2 counts as a win.
            int pi;
            int oi;
            if (!stat.IsPlayerOpponent)
            {
                pi = 0;
                oi = 1;
            }
            else
            {
                pi = 1;
                oi = 0;
            }

            int[] score = stat.Score;
            // The comparison is strict, so a draw counts as a loss.
            bool matchResult = score[pi] > score[oi];
            
            SelfUserCharData.MatchHistoryData matchHistory = result.NewMatchHistory;
            if (matchHistory != null)
            {
                // History is capped at four entries by dropping the oldest before adding, and it
                // is touched only when the reply carries a new entry.
                if (charData.MatchHistory.Count >= 4) 
                {
                    charData.MatchHistory.RemoveAt(0);
                }

                charData.MatchHistory.Add(matchHistory);
            }

            charData.AddWinLose(matchResult);

            ConfCup config = BaseInstanceSystem<SystemStatic>.GetInstance().Cup;
            // GCash per play is looked up by cup type and applied whether the match was won or
            // lost.
            int gcashPerPlay = config.GCashPerPlay[gameCup.Type];
            charData.ModifyGCash(gcashPerPlay);

            userData.UserCup.UpdateProgress(gameCup, matchResult);
            UtilAchievement.PlayCupMatch();
            if (matchResult)
                UtilAchievement.WinCupMatch();
            // A loss ends the cup, as does the win that completes it.
            if (!matchResult || UtilCup.IsUserWonCup(cupID))
                UtilAchievement.PlayCup(gameCup.Type);

            HomeAdditionalInfo.GetInstance().ProcessCupMatchResult(matchResult, _expiredPlayerWeapon, cupID, gcashPerPlay);

            // Rewards are claimed only when this match was won and the cup is reported as won,
            // using the claim data returned by the server.
            if (matchResult && UtilCup.IsUserWonCup(cupID))
            {
                userData.ClaimRewardSingle(gameCup.Rewards, result.ClaimReturn);
                HomeAdditionalInfo.GetInstance().ProcessCupWinResult(cupID, gameCup.Rewards);
                UtilAchievement.WinCup(gameCup.Type);
            }
            
            // The result callback runs after all local data has been updated, so listeners see the
            // new state.
            UtilGeneral.ExecuteCallback(ref _onResult);

            AnalyticManager.LogFunnelProgressCounter("funnel_cup_play", 1);
        }

        /// <summary>
        /// Immutable start data for a cup match, read back through the CupID property.
        /// </summary>
        public class CupStartData : MatchStartData
        {
            public CupStartData(string cupID, int cupStage)
            {
                CupID = cupID;
                CupStage = cupStage;
            }

            public string CupID { get; private set; }
            public int CupStage { get; private set; }
        }
    }
}
