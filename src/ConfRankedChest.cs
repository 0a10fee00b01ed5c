/*
 * Ranked chest configuration: a chest type map from name to number, and a list of chests, each
 * with rewards, a target, a type and a cooldown.
 */
using System.Collections.Generic;

namespace TELVILIO
{
    public class ConfRankedChest
    {
        public class RankedChestData
        {
            public List<BaseReward> Reward;
            public int Target;
            public int Type;
            public int Cooldown;
        }
        public Dictionary<string, int> ChestTypeList;
        public List<RankedChestData> ChestList;
    }
}
