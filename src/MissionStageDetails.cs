/*
 * Fills a mission stage detail panel from a GameMissionStage and the player's StageData for it,
 * then wires its buttons. SetItem is the single entry point. It writes the header, record, rule,
 * round, side, map and opponent-strength widgets, then derives clear and medal flags from the
 * completion data and uses them to dim or mark each reward tier and pick the done or complete
 * badge. It keeps the stage in _stage, which ViewOpponent and SetupMission read when their buttons
 * fire, so SetItem must run before either button is used.
 */
using UnityEngine;
using System;

namespace TELVILIO
{
	public class MissionStageDetails : MonoBehaviour
	{
		[SerializeField]
		private UILabel _stageLabel;

		[SerializeField]
		private GameObject _doneBlock;

		[SerializeField]
		private GameObject _completeBlock;

		[SerializeField]
		private UILabel _opponentLabel;

		[SerializeField]
		private UISprite _opponentSprite;

		[SerializeField]
		private UILabel _recordLabel;

		[SerializeField]
		private UILabel _ruleLabel;

		[SerializeField]
		private UILabel _ruleIconLabel;

		[SerializeField]
		private UISprite _ruleIconSprite;

		[SerializeField]
		private UILabel _roundLabel;

		[SerializeField]
		private UILabel _roundNumberLabel;

		[SerializeField]
		private UILabel _sideLabel;

		[SerializeField]
		private UISprite _sideIconSprite;

		[SerializeField]
		private UISprite _sideBGSprite;

		[SerializeField]
		private UILabel _mapLabel;

		[SerializeField]
		private UITexture _mapTexture;

		[SerializeField]
		private UILabel _ovrLabel;

		[SerializeField]
		private ChartAttrDisplay _ovrChart;

		[SerializeField]
		private GameObject _clearDoneBlock;

		[SerializeField]
		private UISprite _clearBGSprite;

		[SerializeField]
		private GeneralReward[] _clearRewards;

		[SerializeField]
		private GameObject _bronzeDoneBlock;

		[SerializeField]
		private UISprite _bronzeBGSprite;

		[SerializeField]
		private GeneralReward _bronzeReward;

		[SerializeField]
		private GameObject _silverDoneBlock;

		[SerializeField]
		private UISprite _silverBGSprite;

		[SerializeField]
		private GeneralReward _silverReward;

		[SerializeField]
		private GameObject _goldDoneBlock;

		[SerializeField]
		private UISprite _goldBGSprite;

		[SerializeField]
		private GeneralReward _goldReward;

		[SerializeField]
		private MissionRewardChest[] _randomRewards;

		[SerializeField]
		private ButtonTELVILIO _opponentButton;

		[SerializeField]
		private ButtonTELVILIO _accessButton;

		[SerializeField]
		private ButtonTELVILIO _bronzeInfoButton;

		[SerializeField]
		private ButtonTELVILIO _silverInfoButton;

		[SerializeField]
		private ButtonTELVILIO _goldInfoButton;

		[SerializeField]
		private UISprite _borderbackgroundSprite;

		[SerializeField]
		private UISprite _backgroundSprite;

		/// <summary>
		/// Set by SetItem and read by the two button handlers; it stays null until SetItem has run.
		/// </summary>
		private GameMissionStage _stage;

		public void SetItem(GameMissionStage stage, UserMission.StageData completion)
		{
			_stage = stage;
			// StageIndex is zero-based, so index 0 is shown as stage 1, e.g. "MISSION 3 - 1".
			_stageLabel.text = string.Format("MISSION {0} - {1}", stage.WorldDisplay, stage.StageIndex + 1);
			_opponentLabel.text = stage.Opponent.TeamData.Name;
			UtilImage.SetLogo(_opponentSprite, stage.Opponent.TeamData.Logo);
			// With no win record the label shows a dash in white; otherwise it shows the
			// for-against score, e.g. "5-3", in a highlight color.
			if (completion.WinRecord.IsNull())
			{
				_recordLabel.text = "-";
				_recordLabel.color = Color.white;
			}
			else
			{
				_recordLabel.text = string.Format("{0}-{1}", completion.WinRecord.For, completion.WinRecord.Against);
				_recordLabel.color = new Color32(19, 255, 0, 255);
			}

			// Rule
			if (stage.World.RulesID.Equals("RUL0001"))
			{
				// Only the rules ID "RUL0001" is labelled "No Rules" and every other ID is
				// "Special Rules". Both branches show the same short rules text and differ only in
				// label and icon colors.
				_ruleLabel.text = "No Rules";
				_ruleIconLabel.text = UtilMission.GetRulesShort(stage.World.RulesID);
				_ruleIconLabel.color = new Color32(255, 176, 176, 255);
				_ruleIconSprite.color = new Color32(109, 0, 75, 255);
			}
			else
			{
				_ruleLabel.text = "Special Rules";
				_ruleIconLabel.text = UtilMission.GetRulesShort(stage.World.RulesID);
				_ruleIconLabel.color = new Color32(255, 255, 0, 255);
				_ruleIconSprite.color = new Color32(255, 0, 0, 255);
			}

			// The round count is shown twice: spelled out by GetNumberString in the "Best of"
			// text, and as plain digits.
			_roundLabel.text = string.Format("Best of {0}", UtilTextFormat.GetNumberString(stage.RoundCount));
			_roundNumberLabel.text = stage.RoundCount.ToString();

			// Side order
			if (stage.Opponent.FirstSide.Equals("CT"))
			{
				// Only a FirstSide of exactly "CT" picks the CT-first display; any other value
				// falls to the T-first display.
				_sideLabel.text = "Play as CT first";
				_sideIconSprite.spriteName = "icon_ct";
				_sideBGSprite.color = new Color32(39, 204, 255, 255);
			}
			else
			{
				_sideLabel.text = "Play as T first";
				_sideIconSprite.spriteName = "icon_tr";
				_sideBGSprite.color = new Color32(255, 74, 92, 255);
			}

			// Map
			_mapLabel.text = UtilTextFormat.GetMapName(_stage.Map);
			UtilImage.SetMap(_mapTexture, _stage.Map);

			// Opponent strength is the sum of every player's CurrentAttr. The overall number comes
			// from that sum, and the chart receives the player count along with it.
			PlayerAttribute opponentAttr = new PlayerAttribute();

			foreach (var player in stage.Opponent.Players)
			{
				opponentAttr += player.CurrentAttr;
			}

			_ovrLabel.text = UtilTextFormat.FormatNumber(opponentAttr.GetOverall());
			_ovrChart.CreateTriangle(opponentAttr, stage.Opponent.Players.Count);
			// Each flag is a separate Contains check, so the medal flags are read independently of
			// clear.
			bool clear = completion.Completion.Contains("Clear");
			bool bronze = completion.Completion.Contains("Bronze");
			bool silver = completion.Completion.Contains("Silver");
			bool gold = completion.Completion.Contains("Gold");

			UtilColor.SetBorderMissionColor(_borderbackgroundSprite, clear);
			UtilColor.SetBGMissionColor(_backgroundSprite, clear);
			// Holding all three medals shows the complete badge and takes precedence over clear.
			// Clear alone shows the done badge, and otherwise neither badge shows.
			if (bronze && silver && gold)
			{
				_completeBlock.SetActive(true);
				_doneBlock.SetActive(false);
			}
			else if (clear)
			{
				_completeBlock.SetActive(false);
				_doneBlock.SetActive(true);
			}
			else
			{
				_completeBlock.SetActive(false);
				_doneBlock.SetActive(false);
			}

			// Clear Reward
			_clearDoneBlock.SetActive(clear);
			// Unclaimed clear rewards are drawn at 0.4 alpha and unearned medal rewards at 0.3;
			// earned ones are drawn at full opacity.
			_clearBGSprite.alpha = (!clear) ? 0.4f : 1.0f;
			// Only the first two Clear rewards are shown. The index stops advancing at 2, so later
			// entries are skipped and _clearRewards needs only two slots.
			int index = 0;

			foreach (var reward in stage.FixedReward["Clear"])
			{
				if (index < 2)
				{
					_clearRewards[index++].SetReward(reward);
				}
			}

			// Bronze Reward
			_bronzeDoneBlock.SetActive(bronze);
			_bronzeBGSprite.alpha = (!bronze) ? 0.3f : 1.0f;
			// Each medal tier shows only the first reward of its list, so FixedReward must hold a
			// non-empty list under "Bronze", "Silver" and "Gold".
			_bronzeReward.SetReward(stage.FixedReward["Bronze"][0]);

			// Silver Reward
			_silverDoneBlock.SetActive(silver);
			_silverBGSprite.alpha = (!silver) ? 0.3f : 1.0f;
			_silverReward.SetReward(stage.FixedReward["Silver"][0]);

			// Gold Reward
			_goldDoneBlock.SetActive(gold);
			_goldBGSprite.alpha = (!gold) ? 0.3f : 1.0f;
			_goldReward.SetReward(stage.FixedReward["Gold"][0]);

			// Chest Reward
			int maxLength = 4;
			// There are up to four chest slots. With 2 random rewards, slots 0 and 1 are filled
			// and shown and the second loop hides slots 2 and 3; with 6, only the first 4 appear.
			// _randomRewards needs at least four entries.
			int count = Mathf.Min(stage.RandomReward.Count, maxLength);
			var i = 0;

			for (; i < count; i++)
			{
				_randomRewards[i].gameObject.SetActive(true);
				_randomRewards[i].SetReward(stage.RandomReward[i].ChestID, stage.RandomReward[i].Weight);
			}

			for (; i < maxLength; i++)
			{
				_randomRewards[i].gameObject.SetActive(false);
			}

			// EventDelegate.Set replaces any earlier handler, so calling SetItem again for another
			// stage rebinds the buttons instead of stacking callbacks.
			EventDelegate.Set(_opponentButton.OnFinished, ViewOpponent);
			EventDelegate.Set(_accessButton.OnFinished, SetupMission);
			EventDelegate.Set(_bronzeInfoButton.OnFinished, UtilMission.ShowBronzeInfo);
			EventDelegate.Set(_silverInfoButton.OnFinished, UtilMission.ShowSilverInfo);
			EventDelegate.Set(_goldInfoButton.OnFinished, UtilMission.ShowGoldInfo);

			// Sends a Start message to the access button only after its new handler is in place.
			_accessButton.SendMessage("Start");
		}

		public void ViewOpponent()
		{
			// Opens the opponent popup for the stage last passed to SetItem.
			PopupTeamSetup.ShowPopupMissionOpponent(_stage.Opponent, _stage.WorldID, _stage.StageID);
		}

		public void SetupMission()
		{
			// The setup popup gets the stage's world and stage IDs plus the result of CheckRules
			// on the world's rules ID.
			PopupTeamSetup.ShowPopupMissionSetup(_stage.WorldID, _stage.StageID, UtilMission.CheckRules(_stage.World.RulesID));
		}
	}
}
