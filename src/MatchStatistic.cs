/*
 * Draws a ten-row scoreboard split into two teams of five. RoundUpdate stores the stats list and
 * paints the static parts: side names, logos, flags, row colours and match-type blocks. Update
 * then runs every frame. It sorts each half of the stored list by score and writes the numbers
 * through SetData. The first five list entries fill the player-coloured rows 0–4, and the next
 * five fill the opponent rows 5–9. RoundUpdate must run before the first Update, because Update
 * reads the stored list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TELVILIO
{
    public class MatchStatistic : MonoBehaviour
    {
        public UILabel PlayerSideLabel;
        public UISprite PlayerIconSprite;
        public UISprite PlayerCountrySprite;
        public UISprite PlayerBGSprite;

        public UILabel OppSideLabel;
        public UISprite OppIconSprite;
        public UISprite OppCountrySprite;
        public UISprite OppBGSprite;

        public UILabel[] AllNameLabels;
        public UILabel[] AllKillLabels;
        public UILabel[] AllAssistLabels;
        public UILabel[] AllDeathLabels;
        public UILabel[] AllMVPLabels;
        public UILabel[] AllScoreLabels;

        public UISprite[] AllNameSprites;
        public UISprite[] AllKillSprites;
        public UISprite[] AllAssistSprites;
        public UISprite[] AllDeathSprites;
        public UISprite[] AllMVPSprites;
        public UISprite[] AllScoreSprites;

        [Header("Match Type")]
        public GameObject RankedBlock;
        public GameObject MissionBlock;
        public GameObject CupBlock;
        public UITexture CupLogo;

        /// <summary>
        /// Set only by RoundUpdate. Update dereferences it every frame, so it must be assigned
        /// first and hold at least ten entries.
        /// </summary>
        private List<MatchPlayerStats> _playerStatsRef;

        public void RoundUpdate(List<MatchPlayerStats> players)
        {
            // Takes the side from DataMatchStat's SideVisual instead of an explicit argument.
            RoundUpdate(players, DataMatchStat.GetInstance().SideVisual);
        }

        public void RoundUpdate(List<MatchPlayerStats> players, int side)
        {
            _playerStatsRef = players;

            string tSide = "Terrorist";
            string ctSide = "CounterTerrorist";
            Color tColorLight = new Color32(107, 56, 70, 255);
            Color tColorDark = new Color32(102, 20, 37, 255);
            Color ctColorLight = new Color32(50, 90, 100, 255);
            Color ctColorDark = new Color32(0, 69, 76, 255);

            string playerSide;
            Color playerMvpColor;
            Color playerColor;
            string oppSide;
            Color oppMVPColor;
            Color oppColor;

            //Apply Terrorist Side Info
            if (side == 0)
            {
                playerSide = tSide;
                playerMvpColor = tColorLight;
                playerColor = tColorDark;

                oppSide = ctSide;
                oppMVPColor = ctColorLight;
                oppColor = ctColorDark;
            }
            else
            {
                playerSide = ctSide;
                playerMvpColor = ctColorLight;
                playerColor = ctColorDark;

                oppSide = tSide;
                oppMVPColor = tColorLight;
                oppColor = tColorDark;
            }

            PlayerSideLabel.text = playerSide;
            PlayerBGSprite.color = playerColor;

            OppSideLabel.text = oppSide;
            OppBGSprite.color = oppColor;

            DataMatchStat data = DataMatchStat.GetInstance();
            MatchUserCharData[] teamList = data.TeamList;
            UtilImage.SetLogo(PlayerIconSprite, teamList[data.PlayerIndex].TeamData.Logo);
            UtilImage.SetFlag(PlayerCountrySprite, teamList[data.PlayerIndex].Nationality);

            UtilImage.SetLogo(OppIconSprite, teamList[data.OpponentIndex].TeamData.Logo);
            // Mission matches hide the opponent's flag entirely. Other matches re-enable it, so a
            // flag hidden by an earlier mission call comes back.
            if (data.IsMissionMatch())
            {
                OppCountrySprite.gameObject.SetActive(false);
            }
            else
            {
                OppCountrySprite.gameObject.SetActive(true);
                UtilImage.SetFlag(OppCountrySprite, teamList[data.OpponentIndex].Nationality);
            }

            // Row 0 and row 5 are the top rows of each team and get the light colour. For example,
            // idx 3 gets playerColor and idx 7 gets oppColor. Every sprite array must have at
            // least ten entries.
            for (int idx = 0; idx < 10; idx++)
            {
                Color targetColor;
                if (idx == 0)
                {
                    targetColor = playerMvpColor;
                }
                else if (idx == 5)
                {
                    targetColor = oppMVPColor;
                }
                else if (idx < 5)
                {
                    targetColor = playerColor;
                }
                else
                {
                    targetColor = oppColor;
                }

                AllNameSprites[idx].color = targetColor;
                AllKillSprites[idx].color = targetColor;
                AllAssistSprites[idx].color = targetColor;
                AllDeathSprites[idx].color = targetColor;
                AllMVPSprites[idx].color = targetColor;
                AllScoreSprites[idx].color = targetColor;
            }
            
            // Each block follows its own match-type check. The cup logo is loaded only for cup
            // matches, using the globally active cup ID.
            RankedBlock.SetActive(data.IsRankedMatch());
            MissionBlock.SetActive(data.IsMissionMatch());
            CupBlock.SetActive(data.IsCupMatch());
            if(data.IsCupMatch())
            {
                UtilImage.SetCupLogo(CupLogo, MatchRoomManager.ActiveCupID);
            }
        }

        //Realtime value update
        public void Update()
        {
            int counter = 0;
            // Each half is sorted on its own, descending by TotalScore, and counter keeps running
            // from 0–4 into 5–9. That way each team's top scorer lands in its highlighted row.
            // Ties keep list order because OrderByDescending is stable.
            foreach (MatchPlayerStats p in _playerStatsRef.GetRange(0, 5).OrderByDescending(p => p.Stats.TotalScore))
            {
                SetData(counter, p);
                counter++;
            }

            foreach (MatchPlayerStats p in _playerStatsRef.GetRange(5, 5).OrderByDescending(p => p.Stats.TotalScore))
            {
                SetData(counter, p);
                counter++;
            }
        }

        /// <summary>
        /// index picks the same row in all six label arrays. Numbers are concatenated with "" to
        /// turn them into text.
        /// </summary>
        public void SetData(int index, MatchPlayerStats player)
        {
            DataPlayerStats dataPlayer = player.Stats;

            AllNameLabels[index].text = dataPlayer.PlayerData.Name;
            AllMVPLabels[index].text = dataPlayer.MVP + "";
            AllKillLabels[index].text = dataPlayer.Kill + "";
            AllAssistLabels[index].text = dataPlayer.Assist + "";
            AllDeathLabels[index].text = dataPlayer.Death + "";
            AllScoreLabels[index].text = dataPlayer.TotalScore + "";
        }
    }
}
