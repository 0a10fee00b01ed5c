/*
 * Lays out the rank rewards screen as six side-by-side frames, one per rank tier. It fills the
 * frames with one block per ConfRankData entry and shows the time left in the current season.
 * PrepareScreen runs the steps in order: container sizing, then frame creation, then block
 * creation. Block creation indexes the frames list built just before it.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TELVILIO
{
	public class RankRewardsScreen : BaseExtendScreen<RankRewardsScreen>
	{
		public UIPanel ScrollViewPanel;
		public UIWidget RankRewardsContainer;

		public Transform FrameRankContainer;
		public FrameRankContents FrameRank;

		public UILabel SeasonEndsLabel;
		const string SeasonEndsFormat = "Season Ends in {0}";

		public RewardMMRLogo MMRRankBlock;
		public RewardMMRLogo SpecialContentMMR;
		public List<RewardMMRLogo> SpecialMMRList;

		int _framesCount;
		List<FrameRankContents> _frameList;

		const float _frameWidth = 353;
		const float _blockHeight = -154;
		List<ConfRankData> _dataRank;

		public override void PrepareScreen ()
		{
			base.PrepareScreen();

			_dataRank = SystemStatic.GetInstance().Rank;

			_framesCount = 6;

			SetContainerWidgetAndPosition();

			_frameList = new List<FrameRankContents>();

			AddFrames();

			AddRankBlocks();

			int endSeason = SystemData.GetInstance().CurrentSeason.EndTimestamp;
			int current = UtilTime.GetCurrentTimestamp();
			int timeLeftSeason = endSeason - current;

			SeasonEndsLabel.text = string.Format(SeasonEndsFormat, UtilTime.GetFormattedTimeLeft(timeLeftSeason, UtilTime.TimeLeftFormat.TIMELEFT_DAY_HOUR_MINUTE));

			PellanoRequestHandler.CheckCurrentRewardAnalytic();
		}

		public void SetContainerWidgetAndPosition()
		{
			RankRewardsContainer.width = (int)(_framesCount * _frameWidth);
			// With 6 frames of 353 each, the container is 2118 wide. Its offset is half of the
			// width that extends past the scroll panel.
			float posX = (RankRewardsContainer.width - ScrollViewPanel.width) / 2;

			RankRewardsContainer.gameObject.transform.localPosition = new Vector3(posX, 0);

			// Centers the frames. (1 - 6) / 2 * 353 = -882.5, so frames placed from 0 to 1765 span
			// -882.5 to 882.5 around the container center.
			float containerPosX = ((1f - _framesCount) / 2f) * (_frameWidth);

			FrameRankContainer.localPosition = new Vector3(containerPosX, 0);
		}

		public void AddFrames()
		{
			Vector3 newPos = Vector3.zero;

			for(int i = 0; i < _framesCount; i++)
			{
				FrameRankContents newFrame;

				newFrame = UtilGeneral.InstantiateObject<FrameRankContents>(FrameRank.gameObject, FrameRankContainer);
				newFrame.gameObject.SetActive(true);

				newPos = i * new Vector3(_frameWidth, 0);
				newFrame.transform.localPosition = newPos;
				_frameList.Add(newFrame);
			}
		}

		public void AddRankBlocks()
		{
			for(int i = 0; i < _dataRank.Count; i++) 
			{
				// rankName holds RankTier, which picks frame RankTier - 1. Tier 6 uses the special
				// prefab parented to the frame itself, and the loop stops at the first tier above
				// 6.
				int rankName = _dataRank[i].RankTier;
				RewardMMRLogo newBlock;

				if(rankName < 6) // below Top Tier
				{
					newBlock = UtilGeneral.InstantiateObject<RewardMMRLogo>(MMRRankBlock.gameObject, _frameList[rankName -1].BlockContainer);
				}
				else if(rankName == 6) // top tier
				{
					newBlock = UtilGeneral.InstantiateObject<RewardMMRLogo>(SpecialContentMMR.gameObject, _frameList[rankName -1].transform);
				}
				else
				{
					break;
				}

				newBlock.gameObject.SetActive(true);
				newBlock.DisplayRankData(_dataRank[i]);
				// Rows drop by 154 units based on i % 3 over the whole list, giving 0, -154 and
				// -308. Blocks line up inside a frame only when each tier's entries appear
				// consecutively in threes.
				newBlock.transform.localPosition = (i % 3) * new Vector3(0, _blockHeight);
			}
		}

		public void BackToHomeScreen()
		{
			UtilScreen.ChangeScreen(EnumScreen.HomeScreen);
		}
	}
}
