/*
 * Reward box configuration: string-keyed cooldowns and counters, a credit rate and a maximum slot
 * count.
 */
using System.Collections.Generic;

namespace TELVILIO
{
    public class ConfRewardBox
    {
        public Dictionary<string, int> Cooldown;
        public int CreditRate;
        public int MaxSlot;
        public Dictionary<string, int> ConfCounter;
    }
}
