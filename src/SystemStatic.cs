/*
 * Holds static game configuration sections and answers rank lookups over the Rank list. MMR bounds
 * are tested inclusively at both ends. GetRankData and GetRankDataFromRankTier stop scanning
 * early, so they rely on Rank listing normal ranks before special ones and ordering ranks by
 * ascending RankTier.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
    public class SystemStatic : BaseInstanceSystem<SystemStatic>
    {
        #region Properties
        public List<ConfRankData> Rank;
        public ConfGeneral General;
        public ConfRankMatch RankMatch;
        public ConfCards Cards;
        public ConfRewardBox RewardBox;
        public ConfSessionBox SessionBox;
        public ConfCup Cup;
        public ConfPellano Pellano;
        public ConfTraining Training;
        public ConfGHReward GHReward;
        public ConfRankedChest RankedChest;
        #endregion

        /// <summary>
        /// Returns the level of the first non-special rank whose range contains MMR. Otherwise it
        /// falls back to General.MaxRankLevel, so any MMR outside every normal band, including one
        /// below the lowest band, yields that level.
        /// </summary>
        public int GetRankLevel(int MMR)
        {
            // -1 is never returned, because the loop or the fallback always assigns a level.
            int MQLevel = -1;
            bool isDefault = false;
            for (int i=0; i < Rank.Count; i++)
            {
                if (!Rank[i].Special && Rank[i].MMR.Min <= MMR && Rank[i].MMR.Max >= MMR)
                {
                    MQLevel = Rank[i].RankLevel;
                    isDefault = true;
                    break;
                }
            }

            if (!isDefault)
                MQLevel = General.MaxRankLevel;

            return MQLevel;
        }

        /// <summary>
        /// Unlike GetRankLevel, this also matches special ranks, taking the first match in list
        /// order. When nothing matches, it logs an error and returns an empty string.
        /// </summary>
        public string GetRankName(int MMR)
        {
            for (int i = 0; i < Rank.Count; i++)
            {
                if (Rank[i].MMR.Min <= MMR && Rank[i].MMR.Max >= MMR)
                {
                    return Rank[i].RankName;
                }
            }
            Debug.LogError("MMR not found.");
            return String.Empty;
        }

        /// <summary>
        /// Matches only normal ranks. For example, with ranks [A 0-999, B 1000-1999, S special],
        /// MMR 500 gives A and MMR 2500 gives S. If no special rank exists and nothing matches, i
        /// equals Rank.Count and the indexing throws ArgumentOutOfRangeException.
        /// </summary>
        public ConfRankData GetRankData(int MMR)
        {
            ConfRankData rankData = null;
            int i = 0;
            for (; i < Rank.Count; i++)
            {
                if (Rank[i].Special)
                {
                    // Stopping at the first special rank leaves i pointing at it, which becomes
                    // the fallback result.
                    break;
                }

                if (Rank[i].MMR.Min <= MMR && Rank[i].MMR.Max >= MMR)
                {
                    rankData = Rank[i];
                    break;
                }
            }
            if (rankData == null)
            {
                rankData = Rank[i];
            }
            return rankData;
        }

        /// <summary>
        /// Returns the first rank with this level, or null.
        /// </summary>
        public ConfRankData GetRankDataFromLevel(int mmrLevel)
        {
            foreach (ConfRankData rankData in Rank)
            {
                if (rankData.RankLevel == mmrLevel)
                {
                    return rankData;
                }
            }
            return null;
        }

        /// <summary>
        /// Collects ranks with the given tier and stops at the first higher tier. For example,
        /// tiers [1,1,2,2,3] with rankTier 2 give two entries and stop at 3.
        /// </summary>
        public List<ConfRankData> GetRankDataFromRankTier(int rankTier)
        {
            List<ConfRankData> rankList = new List<ConfRankData>();
            foreach (ConfRankData rankData in Rank)
            {
                if (rankData.RankTier == rankTier)
                {
                    rankList.Add(rankData);
                }
                else if (rankData.RankTier > rankTier)
                {
                    break;
                }
            }
            return rankList;
        }

        /// <summary>
        /// Scans the whole list without an early exit and returns null when no rank has this tier.
        /// </summary>
        public ConfRankData GetFirstRankDataFromRankTier(int rankTier)
        {
            foreach (ConfRankData rankData in Rank)
            {
                if (rankData.RankTier == rankTier)
                {
                    return rankData;
                }
            }
            return null;
        }
    }
}
