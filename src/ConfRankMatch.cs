/*
 * Ranked match configuration. It holds the GCash, Exp and MMR awarded for a win and for a loss,
 * values for four named highlights, and a stamina cost.
 */
namespace TELVILIO
{
    public class ConfRankMatch
    {
        public class RankMatchRewardSide
        {
            public RankMatchReward Win;
            public RankMatchReward Lose;
        }

        public class RankMatchReward
        {
            public int GCash;
            public int Exp;
            public int MMR;
        }

        public class HighlightData
        {
            public int ATM;
            public int MVP;
            public int JackTheRipper;
            public int SideKick;
        }

        public class RankMatchCost
        {
            public int Stamina;
        }

        public RankMatchRewardSide Reward;
        public HighlightData Highlight;
        public RankMatchCost Cost;
    }
}
