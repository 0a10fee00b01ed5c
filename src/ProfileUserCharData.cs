/*
 * Holds profile character data with a PellaNo record and a team parsed from JSON. Team is skipped
 * by JSON serialization and is filled through the TeamData setter instead. Level thresholds follow
 * a quadratic curve.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace TELVILIO
{
    public class ProfileUserCharData : BaseUserCharData
    {
        public UserPellaNoData PellaNo;
        [JsonIgnore]
        public ProfileTeamData Team;

        public virtual JToken TeamData
        {
            set { Team = value.ToObject<ProfileTeamData>(); }
        }

        public int GetGHNextLevelExp(int curLevel)
        {
            int nextLevel = curLevel + 1;
            // Simplifies to 25n² - 25n for n = curLevel + 1, a cumulative threshold. For example,
            // curLevel 1 gives 50 and curLevel 2 gives 150.
            int expReq = 50 * nextLevel - 50 + Mathf.FloorToInt(25 * Mathf.Pow(nextLevel, 2) - 75 * nextLevel + 50);

            return expReq;
        }
        
        public int GetGHNextLevelExp()
        {
            return GetGHNextLevelExp(PellaNo.Level);
        }
        
        public float GetFillAmountProgress(int addition = 0)
        {
            int curMaxExp = GetGHNextLevelExp(PellaNo.Level);    // current max exp
            int lastMaxExp = GetGHNextLevelExp(PellaNo.Level - 1); // last max exp
            // Progress within the current level. For example, at Level 2 with 90 points: 90 - 50 =
            // 40 over an interval of 150 - 50 = 100 gives 0.4. The result is clamped to the range
            // 0 to 1.
            int curExp = (PellaNo.CurrentPoint + addition) - lastMaxExp;
            if (curExp < 0)
                curExp = 0;

            int itv = curMaxExp - lastMaxExp;

            float fillAmount = Mathf.Clamp(curExp * 1f / itv, 0, 1);
            return fillAmount;
        }

        public virtual int GetMemberCount()
        {
            // The base profile reports no members. OtherUserCharData overrides this.
            return 0;
        }
    }
}
