/*
 * Fills one cup's detail panel from its GameCup definition and the player's UserCup record.
 * UpdateView is the single entry point: it first resets the overlays, the progress widgets and the
 * shared "CupInfo" countdown, then picks exactly one of the upcoming, live or closed layouts by
 * the current timestamp. After that it always sets the title, stage count, map, rule and reward,
 * whatever the cup state. The private helpers each own one group of widgets and are only called
 * from UpdateView.
 */
using UnityEngine;

namespace TELVILIO
{
	public class BlockCupInformation : MonoBehaviour
	{
		[Header("Cup")]
		[SerializeField]
		UISprite _spriteBackground;

		[SerializeField]
		UITexture _textureCupTitle;

		[SerializeField]
		UILabel _labelCupStage;

		[SerializeField]
		UITexture _textureCupMap;

		[SerializeField]
		UILabel _labelCupRemainingTimeHeader;

		[SerializeField]
		UILabel _labelCupRemainingTime;

		[SerializeField]
		GameObject _objectCupRule;

		[SerializeField]
		UILabel _labelCupRule;


		[Header("Status")]
		[SerializeField]
		GameObject _objectCupState;

		[SerializeField]
		UILabel _labelCupState;

		[SerializeField]
		UISprite _labelCupStateBackground;


		[Header("Overlay")]
		[SerializeField]
		GameObject _objectOverlayUpcoming;
		[SerializeField]
		GameObject _objectOverlayFinished;
		[SerializeField]
		GameObject _objectWinCup;


		[Header("Reward")]
		[SerializeField]
		UISprite _spriteRewardType;

		[SerializeField]
		UITexture _textureRewardFurniture;

		[SerializeField]
		UILabel _labelRewardName;

		[SerializeField]
		UILabel _labelRewardValue;


		[Header("User Progress")]
		[SerializeField]
		GameObject _objectProgressSemifinal;

		[SerializeField]
		GameObject _objectProgressFinal;

		[SerializeField]
		UILabel _labelUserProgress;

		[SerializeField]
		BarCupProgress _barCupProgress;

		[SerializeField]
		BarCupProgress _barCupProgressOneRound;

		/// <summary>
		/// Bar used for the most recent ShowProgressBar call, chosen between the two serialized
		/// bars by match count.
		/// </summary>
		BarCupProgress _barCupActive;


		[Header("Timer")]
		[SerializeField]
		CountdownTimer _timer;


		/// <summary>
		/// Can be called repeatedly on the same panel, because every state-dependent widget is
		/// reset first. If none of the three time checks matches, only the reset and the common
		/// fields run, and the background colour and status text keep their previous values.
		/// </summary>
		public void UpdateView(GameCup gameCup, UserCup userCup)
		{
			UserCupList cupInformation = userCup.GetCupList(gameCup.CupID);

			string cupID = gameCup.CupID;
			int currentTimestamp = UtilTime.GetCurrentTimestamp();
			// Players with no progress entry for this cup count as zero wins.
			int matchWon = !userCup.CupProgress.ContainsKey(cupID) ? 0 : userCup.CupProgress[cupID].MatchWin;

			bool isCupUpcoming = UtilCup.IsCupUpcoming(cupID, currentTimestamp);
			bool isCupLive = UtilCup.IsCupLive(cupID, currentTimestamp);
			bool isCupClosed = UtilCup.IsCupClosed(cupID, currentTimestamp);
			bool isUserWon = UtilCup.IsUserWonCup(cupID);

			bool isUserJoined = UtilCup.HasUserJoinedCup(cupID);
			bool isUserPlaying = UtilCup.IsUserJoinedCup(cupID);

			UtilColor colorLib = UtilColor.GetInstance();

			// These resets must run before the branches, since each branch only switches on what
			// its own layout needs.
			DisableOverlay();
			DisableProgressObject();
			_timer.StopSubscribe("CupInfo");

			// Live is checked before closed, so a timestamp that satisfies both uses the live
			// layout.
			if (isCupUpcoming)
			{
				SetBackgroundColor(colorLib.CupColorData.UpcomingColor);
				SetStatusTextUpcoming();

				// The start time is passed as the countdown target, so an upcoming cup counts down
				// to its opening.
				SetTimerTextUpcoming(cupInformation.TimeStart);

				ShowOverlayUpcoming();
			}
			else if (isCupLive)
			{
				SetTimerTextLive(cupInformation.TimeEnd);

				// A cup the player has already won looks closed while live, but the timer above
				// keeps counting to the end time.
				if (isUserWon)
				{
					SetBackgroundColor(colorLib.CupColorData.ClosedColor);
					SetStatusTextClosed();

					ShowOverlayFinished();
					SetWinObjectActive(true);
				}
				else
				{
					SetBackgroundColor(colorLib.CupColorData.OngoingColor);
					SetStatusTextLive();

					// Still playing shows a normal bar and the stage marker, while
					// joined-but-not-playing is treated as eliminated and gets a lost bar.
					if (isUserPlaying)
					{
						ShowProgressBar(gameCup.MatchCount, matchWon, false);
						ShowProgressObject(cupID);
					}
					else if (isUserJoined)
					{
						ShowProgressLabel("Eliminated");
						ShowProgressBar(gameCup.MatchCount, matchWon, true);
					}
					else
					{
						ShowProgressLabel("Unregistered");
					}
				}
			}
			else if (isCupClosed)
			{
				SetBackgroundColor(colorLib.CupColorData.ClosedColor);
				SetStatusTextClosed();

				SetTimerTextEnd();

				ShowOverlayFinished();

				// A closed cup shows the stage the player reached, derived from wins against the
				// cup's match count.
				if (isUserJoined)
				{
					if (isUserWon)
					{
						SetWinObjectActive(true);
					}
					else
					{
						ShowProgressLabel(UtilCup.GetStageName(userCup.GetMatchWon(cupID), gameCup.MatchCount));
						SetWinObjectActive(false);
					}
				}
				else
				{
					ShowProgressLabel("Unregistered");
					SetWinObjectActive(false);
				}
			}

			SetTitleTexture(gameCup);

			SetTotalStageLabel(gameCup.MatchCount);

			SetMapTexture(gameCup.Map);

			SetRuleObjects(gameCup.RulesID);

			SetRewardView(gameCup.Rewards);
		}


		void SetBackgroundColor(Color32 bgColor)
		{
			_spriteBackground.color = bgColor;
		}

		void SetTitleTexture(GameCup gameCup)
		{
			UtilImage.SetCupLogo(_textureCupTitle, gameCup);
		}

		void SetTotalStageLabel(int totalStage)
		{
			_labelCupStage.text = totalStage.ToString();
		}

		void SetMapTexture(string map)
		{
			UtilImage.SetMap(_textureCupMap, map);
		}

		void DisableStatusText()
		{
			_objectCupState.SetActive(false);
		}

		void SetStatusTextUpcoming()
		{
			SetStatusText("UPCOMING");
			UtilColor.SetCupStatusColorUpcoming(_labelCupStateBackground, _labelCupState);
		}

		void SetStatusTextLive()
		{
			SetStatusText("LIVE");
			UtilColor.SetCupStatusColorLive(_labelCupStateBackground, _labelCupState);
		}

		void SetStatusTextClosed()
		{
			SetStatusText("CLOSED");
			UtilColor.SetCupStatusColorClosed(_labelCupStateBackground, _labelCupState);
		}

		void SetStatusText(string status)
		{
			_objectCupState.SetActive(true);
			_labelCupState.text = status;
		}

		void SetTimerTextUpcoming(int timeEnd)
		{
			UtilColor.SetCupTimerColor(_labelCupRemainingTime, true);

			SetTimerText("Opens in", timeEnd);
		}

		void SetTimerTextLive(int timeEnd)
		{
			UtilColor.SetCupTimerColor(_labelCupRemainingTime, false);

			SetTimerText("Ends in", timeEnd);
		}

		void SetTimerTextEnd()
		{
			UtilColor.SetCupTimerColor(_labelCupRemainingTime, false);

			_labelCupRemainingTimeHeader.text = string.Empty;

			UpdateTimerText("-");
		}

		/// <summary>
		/// The countdown is registered under the same "CupInfo" key that UpdateView stops, and it
		/// reports each formatted value through UpdateTimerText.
		/// </summary>
		void SetTimerText(string header, int timeEnd)
		{
			_labelCupRemainingTimeHeader.text = header;
			_timer.Subscribe("CupInfo", timeEnd, UtilTime.TimeLeftFormat.TIMELEFT_DAY_HOUR_MINUTE, UpdateTimerText, null);
		}

		void UpdateTimerText(string timeRemaining)
		{
			_labelCupRemainingTime.text = timeRemaining;
		}

		/// <summary>
		/// The rule block is hidden when the id equals the RULENULL constant, and then the rule
		/// label is not rewritten.
		/// </summary>
		void SetRuleObjects(string rule)
		{
			const string RULENULL = "RUL0001";

			bool setActive = !rule.Equals(RULENULL);

			_objectCupRule.SetActive(setActive);

			if (setActive)
			{
				_labelCupRule.text = UtilMission.GetRulesInfo(rule);
			}
		}

		/// <summary>
		/// Furniture rewards show the item texture and a count of "1"; every other type shows its
		/// formatted value and a type sprite.
		/// </summary>
		void SetRewardView(BaseReward reward)
		{
			bool isFurniture = reward.RewardType.Equals("Furniture");

			_textureRewardFurniture.enabled = isFurniture;
			_spriteRewardType.enabled = !isFurniture;

			_labelRewardName.text = reward.GetName();

			if (isFurniture)
			{
				string furnitureID = reward.ExtraData.ItemID;

				// For an id missing from the furniture collection, the error is logged, the value
				// label reads "Unknown Furniture" and the texture is left unchanged.
				if (CollectionFurnitures.GetInstance().HaveData(furnitureID))
				{
					_labelRewardValue.text = "1";

					UtilImage.SetFurniture(_textureRewardFurniture, furnitureID);
				}
				else
				{
					Debug.Log(string.Format("[BlockCupInformation] Unknown furniture id: {0}", furnitureID));

					_labelRewardValue.text = "Unknown Furniture";
				}
			}
			else
			{
				_labelRewardValue.text = UtilTextFormat.FormatNumber(reward.Value);

				UtilImage.SetRewardHD(_spriteRewardType, reward.RewardType);
			}
		}


		void DisableOverlay()
		{
			_objectOverlayUpcoming.SetActive(false);
			_objectOverlayFinished.SetActive(false);
		}

		void ShowOverlayUpcoming()
		{
			_objectOverlayUpcoming.SetActive(true);
		}

		void ShowOverlayFinished()
		{
			_objectOverlayFinished.SetActive(true);
		}

		/// <summary>
		/// The label is hidden by DisableProgressObject on every refresh, so it is re-enabled here
		/// before the text is written.
		/// </summary>
		void ShowProgressLabel(string progress)
		{
			if (!_labelUserProgress.enabled)
			{
				_labelUserProgress.enabled = true;
			}

			_labelUserProgress.text = string.Format("Cup Progress - {0}", progress);
		}

		/// <summary>
		/// A one-match cup uses the dedicated one-round bar. For example, with 3 matches, 1 win and
		/// isLost true, the multi-round bar receives 2 and the lost flag.
		/// </summary>
		void ShowProgressBar(int totalMatch, int matchWon, bool isLost)
		{
			_barCupActive = totalMatch != 1 ? _barCupProgress : _barCupProgressOneRound;

			_barCupActive.Show();
			// A lost player gets one more than their win count, so the bar also covers the match
			// that was lost.
			_barCupActive.UpdateView(totalMatch, !isLost ? matchWon : matchWon + 1, isLost);
		}

		/// <summary>
		/// The stage name is compared with entries 1 and 2 of ConstCup.StageNames; any other stage
		/// leaves both markers hidden.
		/// </summary>
		void ShowProgressObject(string cupID)
		{
			string stageName = UtilCup.GetCurrentStageName(cupID);

			if (stageName.Equals(ConstCup.StageNames[1]))
			{
				_objectProgressFinal.SetActive(true);
			}
			else if (stageName.Equals(ConstCup.StageNames[2]))
			{
				_objectProgressSemifinal.SetActive(true);
			}
		}

		/// <summary>
		/// Hides both stage markers, the progress label and both bars, so no widget from an earlier
		/// state stays visible.
		/// </summary>
		void DisableProgressObject()
		{
			_objectProgressSemifinal.SetActive(false);
			_objectProgressFinal.SetActive(false);
			_labelUserProgress.enabled = false;
			_barCupProgress.Hide();
			_barCupProgressOneRound.Hide();
		}

		void SetWinObjectActive(bool isWon)
		{
			_objectWinCup.SetActive(isWon);
		}
	}
}
