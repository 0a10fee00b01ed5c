/*
 * Holds two view components for the rank rewards screen. FrameRankContents only exposes the
 * container that rank blocks are parented to. RankBlock fills one rank row from a ConfRankData:
 * SetDataRankRewards stores the data first, then calls helper methods that all read that stored
 * copy.
 */
using UnityEngine;

namespace TELVILIO
{
	public class FrameRankContents : MonoBehaviour {

		public Transform BlockContainer;
	}


	public class RankBlock : MonoBehaviour {

		public UILabel RankName;
		public UISprite IconRank;
		public UISprite TierStar;
		public UILabel LevelLabel;
		public GameObject[] BadgeBlocks;
		public UILabel MMRLabel;
		public UILabel CashRewardsLabel;
		public UILabel GoldRewardsLabel;
		public UILabel SkinRewardsLabel;

		ConfRankData _rankRewardsData;

		public void SetDataRankRewards(ConfRankData rankData) {
			_rankRewardsData = rankData;

			ChangeBlockColor();

			RankName.text = rankData.RankName;
			IconRank.spriteName = string.Format("icon_rank{0}", rankData.RankTier);

			// Tiers 6 and above hide the star and skip the level label.
			if(_rankRewardsData.RankTier >= 6)
			{
				TierStar.gameObject.SetActive(false);
			}
			else
			{
				CheckLevelLabel();
			}

			SetBadgeBlocks();

			CheckMMRLabel();

			// RankLevel is one-based, so level 1 reads SeasonReward[0].
			ConfEndSeasonReward seasonRewards = SystemDynamic.GetInstance().SeasonReward[rankData.RankLevel - 1];

			CashRewardsLabel.text = UtilTextFormat.FormatNumber(seasonRewards.GCash);
		}

		public void CheckLevelLabel()
		{
			// Tier levels are shown in reverse: 1 shows III and 2 shows II, and the default case
			// subtracts 2, so 3 shows I.
			switch(_rankRewardsData.TierLevel)
			{
				case 1:
				{
					LevelLabel.text = UtilTextFormat.GetRomanNumber(_rankRewardsData.TierLevel + 2);

					break;
				}
				case 2:
				{
					LevelLabel.text = UtilTextFormat.GetRomanNumber(_rankRewardsData.TierLevel);

					break;
				}
				default:
				{
					LevelLabel.text = UtilTextFormat.GetRomanNumber(_rankRewardsData.TierLevel - 2);

					break;
				}
			}
		}

		public void SetBadgeBlocks()
		{
			// Turns on the first TierLevel badges, e.g. three for level 3, and tints them all with
			// the stripe color at index RankTier - 1.
			for(int i = 0; i < _rankRewardsData.TierLevel; i++)
			{
				BadgeBlocks[i].SetActive(true);
				BadgeBlocks[i].GetComponent<UISprite>().color = UtilColor.GetInstance().RankStripeColor[_rankRewardsData.RankTier - 1];
			}
		}

		public void CheckMMRLabel()
		{
			const bool TOP_TIER = true;

			// Special ranks show either an open-ended range starting at MMR.Min or a "Top N"
			// player count; other ranks show the Min-Max range.
			if(_rankRewardsData.Special)
			{
				if(_rankRewardsData.Additional.TopTier == TOP_TIER)
				{
					MMRLabel.text = string.Format("{0} - Above", _rankRewardsData.MMR.Min);
				}
				else
				{
					MMRLabel.text = string.Format("Top {0}", _rankRewardsData.Additional.TopPlayer);
				}
			}
			else
			{
				MMRLabel.text = string.Format("{0} - {1}", _rankRewardsData.MMR.Min, _rankRewardsData.MMR.Max);
			}
		}

		public void ChangeBlockColor()
		{
			// Only the row that matches the user's current MMR level is recolored; other rows keep
			// their existing color.
			if(SelfUserData.GetInstance().UserCharData.MMRData.Level == _rankRewardsData.RankLevel)
			{
				gameObject.GetComponent<UISprite>().color = UtilColor.GetInstance().CurrentMMRRankRewardsColor;
			}
		}
	}
  
}
