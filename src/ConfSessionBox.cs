/*
 * Session chest configuration: a bar count cap, a cooldown, win and lose amounts for the ranked,
 * cup and mission modes, and a list of target counts.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
    public class ConfSessionBox
    {
        /// <summary>
        /// Play-type and kill-type session chests are identified by the values 0 and 1.
        /// </summary>
        public const int SessionChestPlayType = 0;
        public const int SessionChestKillType = 1;

        public class SessionMatchReward
        {
            public WinLoseData Ranked;
            public WinLoseData Cup;
            public WinLoseData Mission;
        }

        public class WinLoseData
        {
            public int Win;
            public int Lose;
        }

        public int MaxBarCount;

        public int SessionCooldown;

        public SessionMatchReward MatchReward;

        public List<int> TargetCount;
    }
}
