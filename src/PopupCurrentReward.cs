/*
 * Shows which end-of-season reward the player's best rank earns. Show finds the rank level from
 * the highest MMR and builds a row of four logos: the ranks of that tier plus the first rank of
 * the next. The current rank is highlighted, the others are dimmed, and a progress bar fills to
 * its position. A message explains the reward, or names the lowest rank that has one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
    public class PopupCurrentReward : SimpleExtendPopup<PopupCurrentReward>
    {
        public RewardMMRLogo RankLogo;
        public GeneralMMRLogo[] RankMMRLogos;
        public UISprite[] OverlayBlocks;
        public UISprite RankProgress;
        public UILabel ContentLabel;

        /// <summary>
        /// Fill amounts for the four logo slots, taken in order of the current rank's index in the
        /// row.
        /// </summary>
        private const float Progress1 = 0.0f;
        private const float Progress2 = 0.33f;
        private const float Progress3 = 0.66f;
        private const float Progress4 = 1.0f;

        private const string ContentTextMiddleRank =
            "You will receive this reward at the end of this season.\nAchieve higher rank to get better reward.";

        private const string ContentTextHighestRank =
            "You will receive the highest reward available\nat the end of this season.";

        private const string ContentTextNoReward =
            "Reach  [b][c][E19D0CFF]{0}[-][/c][/b]  or higher to get rewards.";

        public static void ShowPopup(EventDelegate.Callback onFinished)
        {
            PopupCurrentReward popup = ScreenShowPopup("Prefab UI/Popup Current Reward");
            popup.Show(onFinished);
        }

        public void Show(EventDelegate.Callback onFinished)
        {
            OnClose = onFinished;
            
            float[] progressList = {Progress1, Progress2, Progress3, Progress4};

            SystemStatic systemStatic = SystemStatic.GetInstance();
            BaseUserCharData.MMR mmr = SelfUserData.GetInstance().UserCharData.MMRData;
            int currentRankLevel = systemStatic.GetRankLevel(mmr.HighestValue);
            
            ConfRankData currentRank = systemStatic.GetRankDataFromLevel(currentRankLevel);
            
            List<ConfRankData> rankList;
            // A special rank is shown in the row of tier 5 followed by the first rank of tier 6.
            if (currentRank.Special)
            {
                rankList = systemStatic.GetRankDataFromRankTier(5);
                rankList.Add(systemStatic.GetFirstRankDataFromRankTier(6));
            }
            else
            {
                rankList = systemStatic.GetRankDataFromRankTier(currentRank.RankTier);
                rankList.Add(systemStatic.GetFirstRankDataFromRankTier(currentRank.RankTier + 1));
            }

            List<ConfEndSeasonReward> seasonReward = SystemDynamic.GetInstance().SeasonReward;
            // Rank levels start at 1, so the reward list is read at level minus one.
            bool nextRankHasReward = seasonReward[currentRank.RankLevel - 1].HasReward();
            
            if (!nextRankHasReward)
            {
                // Finds the first level whose season entry has a reward. If none has one, level 1
                // is named.
                int rankLevel = 1;
                int requiredRankLevel = rankLevel;
                foreach (ConfEndSeasonReward confEndSeasonReward in seasonReward)
                {
                    if (confEndSeasonReward.HasReward())
                    {
                        requiredRankLevel = rankLevel;
                        break;
                    }

                    rankLevel++;
                }

                string requiredRank = SystemStatic.GetInstance().GetRankDataFromLevel(requiredRankLevel).RankName;
                ContentLabel.text = string.Format(ContentTextNoReward, requiredRank);
            }
            else
            {
                // Tier 6 gets the highest-reward text; any other tier gets the text urging a
                // higher rank.
                ContentLabel.text = currentRank.RankTier != 6 ? ContentTextMiddleRank : ContentTextHighestRank;
            }

            RankLogo.DisplayRankData(currentRank);

            int currentRankIndex = rankList.IndexOf(currentRank);
            
            // Exactly four slots are filled, so the row is expected to hold at least four ranks.
            for (int i = 0; i < 4; i++)
            {
                RankMMRLogos[i].DisplayRankData(rankList[i]);

                if (i == currentRankIndex)
                {
                    OverlayBlocks[i].gameObject.SetActive(false);
                    RankMMRLogos[i].RankName.color = new Color32(98, 98, 98, 255);
                }
                else
                {
                    // Each dimmed slot is covered by an overlay using the same sprite as its rank
                    // box, so the shapes match.
                    OverlayBlocks[i].spriteName = RankMMRLogos[i].RankBox.spriteName;
                    OverlayBlocks[i].gameObject.SetActive(true);
                    RankMMRLogos[i].RankName.color = new Color32(176, 176, 176, 255);
                }
            }

            // For example, a current rank at index 2 fills the bar to 0.66.
            RankProgress.fillAmount = progressList[currentRankIndex];
        }
    }
}
