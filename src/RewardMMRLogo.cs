/*
 * Shows one rank's MMR range, its end-of-season rewards and whether it is the player's rank. Only
 * DisplayRankData is supported; DisplayMMR throws.
 */
using UnityEngine;
using System;

namespace TELVILIO {
    public class RewardMMRLogo : GeneralMMRLogo {

        [Header("New")]
        public UILabel MMRLabel;
        public UILabel CashRewardsLabel;
        public UISprite ChestSprite;
        public UISprite BackgroundSprite;
        public UILabel NoRewardsLabel;
        public GameObject HasReward;

        public override void DisplayRankData(ConfRankData rankData) {
            base.DisplayRankData(rankData);
            
            // Rank tier 6 shows an open-ended range from its minimum, and tier 7 shows a fixed
            // label. Every other tier shows min - max.
            if (rankData.RankTier == 6) {
                MMRLabel.text = string.Format("{0} - Above", rankData.MMR.Min);
            }
            else if (rankData.RankTier == 7) {
                MMRLabel.text = string.Format("Top 200");
            }
            else {
                MMRLabel.text = string.Format("{0} - {1}", rankData.MMR.Min, rankData.MMR.Max);
            }

            // Rank levels start at 1, so level 1 reads the first season reward entry.
            ConfEndSeasonReward rewards = BaseInstanceSystem<SystemDynamic>.GetInstance().SeasonReward[rankData.RankLevel - 1];

            // NoRewardsLabel and HasReward are optional, but the cash label and chest sprite are
            // used directly when there is a reward.
            if (!rewards.HasReward()) {
                if (NoRewardsLabel != null) {
                    NoRewardsLabel.gameObject.SetActive(true);
                }
                if (HasReward != null) {
                    HasReward.SetActive(false);
                }
            }
            else {
                if (NoRewardsLabel != null) {
                    NoRewardsLabel.gameObject.SetActive(false);
                }
                if (HasReward != null) {
                    HasReward.SetActive(true);
                }

                CashRewardsLabel.gameObject.SetActive(true);
                CashRewardsLabel.text = UtilTextFormat.FormatNumber(rewards.Gems);

                // A chest is shown only when the reward names a box.
                if (!string.IsNullOrEmpty(rewards.Box)) {
                    ChestSprite.gameObject.SetActive(true);
                    UtilImage.SetChestSprite(rewards.Box, ChestSprite);
                }
                else {
                    ChestSprite.gameObject.SetActive(false);
                }
            }

            // Highlights the background when this rank matches the rank of the player's highest
            // MMR; a non-matching rank leaves the color unchanged.
            int mmrValue = SelfUserData.GetInstance().UserCharData.MMRData.HighestValue;
            int rankLevel = BaseInstanceSystem<SystemStatic>.GetInstance().GetRankLevel(mmrValue);

            if (rankLevel == rankData.RankLevel)
                BackgroundSprite.color = UtilColor.GetInstance().CurrentMMRRankRewardsColor;
        }

        public override ConfRankData DisplayMMR(int mmrValue) {
            throw new Exception("Unavailable Methods for these Class, Please use DisplayRankData instead");
        }
    }
}
