/*
 * Card levelling configuration held as per-level arrays. The string indexer returns BonusEffect
 * for the key "BonusEffect" and a new empty list for any other key.
 */
using System.Collections.Generic;

namespace TELVILIO
{
    public class ConfCards
    {
        public const string ConstBonusEff = "BonusEffect";

        public int[] LevelLimit;
        public List<float[]> Capacity;
        public List<int[]> UpgradeBCoins;
        public List<int[]> UpgradeAmount;
        public List<int[]> BonusEffect;

        public List<int[]> this[string bonusEffect]
        {
            get
            {
                switch (bonusEffect)
                {
                    case ConstBonusEff:
                        return BonusEffect;
                    default:
                        // A fresh list is built on each call, so adding to it changes no
                        // configuration.
                        return new List<int[]>();
                }
            }
        }
    }
}
