/*
 * Fills the team profile panel from the signed-in user's data: logo, flag, name, member count and
 * the MMR display. AdjustTeamData sets these fields first and then calls AdjustMMR, which
 * normalizes MMR for the progress bar the same way the ranked panel does.
 */
using UnityEngine;

namespace TELVILIO
{
    public class GHTeamProfileContainer : MonoBehaviour
    {
        public UISprite TeamLogo;
        public UILabel TeamName;
        public UISprite TeamNationality;
        public Transform TeamStar;
        public UILabel TeamMemberLabel;

        [SerializeField]
        private PlayerMMRLogo MMR;
        [SerializeField] private UISprite RankedMMRProgress;

        public void AdjustTeamData()
        {
            SelfUserCharData charData = SelfUserData.GetInstance().UserCharData;
            SelfUserCharData.SelfTeamData teamData = charData.Team;

            UtilImage.SetLogo(TeamLogo, teamData.Logo);
            UtilImage.SetFlag(TeamNationality, charData.Nationality);
            TeamName.text = teamData.Name;
            // The count is shown as current over maximum, e.g. 7 members of 10 reads "7/10".
            TeamMemberLabel.text = string.Format("{0}/{1}", teamData.Members.Count, teamData.MaxMembers);

            AdjustMMR();
        }

        private void AdjustMMR()
        {
            SelfUserCharData charData = SelfUserData.GetInstance().UserCharData;
            var mmrData = charData.MMRData;
            int mmr = mmrData.Value;
            int level = mmrData.Level;
            ConfRankData rankData = SystemStatic.GetInstance().GetRankDataFromLevel(level);
            // Special ranks fill the bar. Otherwise the fill is (MMR - Min) / (Max - Min), so 1300
            // in a 1000 to 2000 band gives 0.3.
            float normalizedMMR = 1f;
            if (!rankData.Special)
            {
                var minMax = SystemStatic.GetInstance().GetRankDataFromLevel(level).MMR;
                normalizedMMR = (float)(mmr - minMax.Min) / (minMax.Max - minMax.Min);
            }

            MMR.DisplayMMR(mmr);
            RankedMMRProgress.fillAmount = normalizedMMR;

        }

    }
}
