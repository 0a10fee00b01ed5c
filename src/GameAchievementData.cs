/*
 * An achievement with a type and an ordered list of tiers, each holding details, a requirement, a
 * star value and rewards. DataID exposes AchievementID as the entry's key.
 */
using System.Collections.Generic;

namespace TELVILIO
{
    public class GameAchievementData : BaseDataSystem
    {
        public class AchievementTier
        {
            public string Details;
            public int Requirement;
            public float Star;
            public BaseReward Rewards;
        }

        public string AchievementID;
        public string Type;
		public List<AchievementTier> Tier;

        #region DataContent
        public string DataID
        {
            get { return AchievementID; }
        }

        /// <summary>
        /// Takes the last tier's star, which is the highest only if Tier is stored in ascending
        /// order. An empty Tier throws ArgumentOutOfRangeException.
        /// </summary>
        public float GetHighestStar()
        {
            float star = Tier[Tier.Count - 1].Star;
            return star;
        }
		#endregion
	}
}
