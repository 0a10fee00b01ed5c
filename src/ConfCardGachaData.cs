/*
 * Card gacha configuration: a list of probability tables keyed by integer, plus a Gems amount.
 */
using System.Collections.Generic;

namespace TELVILIO
{
    public class ConfCardGachaData
    {
        public List<Dictionary<int, int[]>> ItemProbability;
        public int Gems;
    }
}
