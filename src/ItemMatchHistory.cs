/*
 * Fills one match history row from a MatchHistoryData record and keeps the opponent ID so that a
 * click can open that team's details.
 */
using UnityEngine;

namespace TELVILIO
{
    public class ItemMatchHistory : MonoBehaviour
    {
        public UISprite TeamLogo;
        public UISprite TeamFlag;
        public UILabel TeamLabel;
        public UILabel TimeLabel;
        public UILabel MVPLabel;
        public UILabel ScoreLabel;

        string _oppID;

        public void Show(SelfUserCharData.MatchHistoryData data)
        {
            gameObject.SetActive(true);

            _oppID = data.OppID;

            UtilImage.SetLogo(TeamLogo, data.OppLogo);
            UtilImage.SetFlag(TeamFlag, data.OppNationality);
            TeamLabel.text = data.OppName;
            // UtilTime formats the match time as a local date.
            TimeLabel.text = UtilTime.GetLocalFormattedTime(data.MatchTime, UtilTime.TimeFormat.DATE_MONTH_YEAR);
            MVPLabel.text = string.Format("{0} ({1})", data.MatchMVPName, data.MatchMVPTeam);
            ScoreLabel.text = string.Format("{0} - {1}", data.ScoreSelf, data.ScoreOpp);

            // Only a strictly higher own score counts as a win and turns the score green; draws
            // and losses show in red.
            if (data.ScoreSelf > data.ScoreOpp)
            {
                ScoreLabel.color = new Color32(40, 255, 0, 255);
            }
            else
            {
                ScoreLabel.color = new Color32(255, 90, 90, 255);
            }
        }

        /// <summary>
        /// Uses the opponent ID stored by the most recent Show call.
        /// </summary>
        public void OnClickInfo()
        {
            PopupTeam.ShowTeamOther(_oppID);
        }
    }
}
