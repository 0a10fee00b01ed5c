/*
 * Fills the ranked-match panel on the home screen from the signed-in user's data and switches
 * between the ranked and league tabs. AdjustMMR reads the MMR value and level from SelfUserData,
 * looks up the rank entry for that level in SystemStatic, and turns the current season's end
 * timestamp into a countdown label. SelectRankedButton and StartAlpha only switch serialized
 * objects on and off; StartAlpha calls SelectRankedButton first and then locks the league tab and
 * hides both notification marks.
 */
using UnityEngine;

namespace TELVILIO
{
    public class GHMatchInfoContainer : MonoBehaviour
    {
        [SerializeField] private PlayerMMRLogo MMR;
        [SerializeField] private GameObject RankedSelected;
        [SerializeField] private GameObject RankedUnSelected;
        [SerializeField] private GameObject RankedNotif;
        [SerializeField] private GameObject LeagueSelected;
        [SerializeField] private GameObject LeagueUnSelected;
        [SerializeField] private GameObject LeagueNotif;
        [SerializeField] private UILabel RankedTimeLabel;
        [SerializeField] private UISprite RankedMMRProgress;
        [SerializeField] private UISprite RankedBoxSprite;


        public void AdjustMMR()
        {
            SelfUserCharData charData = SelfUserData.GetInstance().UserCharData;

            var mmrData = charData.MMRData;
            int mmr = mmrData.Value;
            int level = mmrData.Level;
            ConfRankData rankData = SystemStatic.GetInstance().GetRankDataFromLevel(level);
            // Special ranks keep a full bar. Other ranks map MMR into the rank's band, e.g. Min
            // 1000, Max 1500 and MMR 1200 give (1200 - 1000) / 500 = 0.4.
            float normalizedMMR = 1f;
            if (!rankData.Special)
            {
                var minMax = SystemStatic.GetInstance().GetRankDataFromLevel(level).MMR;
                normalizedMMR = (float)(mmr - minMax.Min) / (minMax.Max - minMax.Min);
            }
            int endTime = SystemData.GetInstance().CurrentSeason.EndTimestamp;
            int currentTime = UtilTime.GetCurrentTimestamp();
            // Remaining season time is end minus now, formatted below as days, hours and minutes.
            int timeLeft = endTime - currentTime;
            string timeFormatted = UtilTime.GetFormattedTimeLeft(timeLeft, UtilTime.TimeLeftFormat.TIMELEFT_DAY_HOUR_MINUTE);


            MMR.DisplayMMR(mmr);
            RankedTimeLabel.text = string.Format("Ends in {0}", timeFormatted);
            RankedMMRProgress.fillAmount = normalizedMMR;
            UtilImage.SetRankedBox(RankedBoxSprite, rankData.RankTier);
        }

        public void SelectRankedButton()
        {
            RankedSelected.SetActive(true);
            RankedUnSelected.SetActive(false);
            LeagueSelected.SetActive(false);
            LeagueUnSelected.SetActive(true);
        }

        public void StartAlpha()
        {
            SelectRankedButton();
            // Disabling the league tab's unselected button stops the user from switching away from
            // ranked.
            LeagueUnSelected.GetComponent<ButtonTELVILIO>().isEnabled = false;
            RankedNotif.SetActive(false);
            LeagueNotif.SetActive(false);
        }
    }
}
