/*
 * Selects the rewards for a level: the single reward configured for that level in LevelReward, or
 * every Default reward when the level has no entry.
 */
using System.Collections.Generic;

namespace TELVILIO
{
    public class ConfGHReward
    {
        public List<BaseReward> Default;
        public Dictionary<int, GHUnlockReward> LevelReward;

        public List<BaseReward> GetGHReward(int level)
        {
            // A new list is built on each call. For example, a level present in LevelReward gives
            // a list of one reward, and an absent level gives a copy of Default's entries.
            List<BaseReward> GHRewards = new List<BaseReward>();
            if (LevelReward.ContainsKey(level))
            {
                GHRewards.Add(LevelReward[level].Reward);
            }
            else
            {
                GHRewards.AddRange(Default);
            }
            return GHRewards;
        }

        public class GHUnlockReward
        {
            public BaseReward Reward;
        }
    }
}
