/*
 * One rank band: its level, name, tier, rank tier, MMR range and a special flag with extra data.
 * SystemStatic tests MMR against Min and Max inclusively at both ends and handles special ranks
 * separately.
 */
namespace TELVILIO
{
    public class ConfRankData
    {
        public class SpecialRankData
        {
            public bool TopTier;
            public int TopPlayer;
        }

        public class MinMaxObject
        {
            public int Min;
            public int Max;
        }

        public int RankLevel;
        public string RankName;
        public int TierLevel;
        public int RankTier;
        public MinMaxObject MMR;
        public bool Special;
        public SpecialRankData Additional;
    }
}
