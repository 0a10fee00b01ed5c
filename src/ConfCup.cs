/*
 * Cup mode configuration: an array of rejoin costs and a GCash amount per play, keyed by string.
 */
using System.Collections.Generic;

namespace TELVILIO
{
    public class ConfCup
    {
        public int[] RejoinCost;
        public Dictionary<string, int> GCashPerPlay;
    }
}
