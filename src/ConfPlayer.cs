/*
 * Costs to unlock potential, keyed by string and given in GCash and Gems, plus an unlock cooldown.
 */
using System.Collections.Generic;

namespace TELVILIO
{
    public class ConfPlayer
    {
        public Dictionary<string, CurrencyData> UnlockPotential;
        public int UnlockCooldown;

        public class CurrencyData
        {
            public int GCash;
            public int Gems;
        }
    }
}
