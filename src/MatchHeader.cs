/*
 * Match scoreboard header. RoundUpdate repaints the side icons, colours, team names, logos, scores
 * and round number from the match data. AnimateWinScore plays a score change for one team. Update
 * shows the time left in the round every frame.
 */
using UnityEngine;

namespace TELVILIO
{
	public class MatchHeader : MonoBehaviour
	{
		public UISprite PlayerSideSprite;
		public UILabel PlayerTeamLabel;
		public UISprite PlayerTeamSprite;
		public UISprite OppSideSprite;
		public UILabel OppTeamLabel;
		public UISprite OppTeamSprite;
		public UILabel TimeLabel;
		public UILabel RoundLabel;

		public UILabel PlayerScoreLabel;
		public UILabel PlayerScoreAfter;
		public Animation PlayerScoreAnim;

		public UILabel OppScoreLabel;
		public UILabel OppScoreAfter;
		public Animation OppScoreAnim;

		public void RoundUpdate()
		{
			var tColor = UtilColor.GetMatchSideColor(true);
			var ctColor = UtilColor.GetMatchSideColor(false);

			var data = DataMatchStat.GetInstance();

			string sideTSprite = "icon_tr";
			string sideCTSprite = "icon_ct";

			// A SideVisual of 0 puts the local team on the terrorist side. Any other value swaps
			// the icons and colours with the opponent.
			if (data.SideVisual == 0)
			{
				PlayerSideSprite.spriteName = sideTSprite;
				PlayerSideSprite.color = tColor;

				PlayerTeamLabel.color = tColor;
				PlayerScoreLabel.color = tColor;
				PlayerScoreAfter.color = tColor;

				OppSideSprite.spriteName = sideCTSprite;
				OppSideSprite.color = ctColor;

				OppTeamLabel.color = ctColor;
				OppScoreLabel.color = ctColor;
				OppScoreAfter.color = ctColor;
			}
			else
			{
				PlayerSideSprite.spriteName = sideCTSprite;
				PlayerSideSprite.color = ctColor;

				PlayerTeamLabel.color = ctColor;
				PlayerScoreLabel.color = ctColor;
				PlayerScoreAfter.color = ctColor;

				OppSideSprite.spriteName = sideTSprite;
				OppSideSprite.color = tColor;

				OppTeamLabel.color = tColor;
				OppScoreLabel.color = tColor;
				OppScoreAfter.color = tColor;
			}

			PlayerTeamLabel.text = data.TeamList[data.PlayerIndex].TeamData.Name;
			OppTeamLabel.text = data.TeamList[data.OpponentIndex].TeamData.Name;

			UtilImage.SetLogo(PlayerTeamSprite, data.TeamList[data.PlayerIndex].TeamData.Logo);
			UtilImage.SetLogo(OppTeamSprite, data.TeamList[data.OpponentIndex].TeamData.Logo);

			PlayerScoreLabel.text = data.Score[data.PlayerIndex].ToString();
			OppScoreLabel.text = data.Score[data.OpponentIndex].ToString();

			// The round is stored from zero, so one is added for display.
			RoundLabel.text = string.Format(
				"Round {0}/{1}",
				data.Round + 1,
				DataMatchStat.RoundCount);
		}

		/// <summary>
		/// The new score is written to the after-label before the animation starts, so the
		/// animation reveals the updated value.
		/// </summary>
		public void AnimateWinScore(bool self, int newScore)
		{
			if (self)
			{
				PlayerScoreAfter.text = newScore.ToString();

				ActiveAnimation.Play(PlayerScoreAnim, AnimationOrTween.Direction.Forward);
			}
			else
			{
				OppScoreAfter.text = newScore.ToString();

				ActiveAnimation.Play(OppScoreAnim, AnimationOrTween.Direction.Forward);
			}
		}

		private void Update()
		{
			// The round clock counts down from 90 seconds. For example, a TimeCount of 12.3 gives
			// a ceiling of 78, which shows as 1:18.
			var time = (int)Mathf.Ceil(90f - MatchController.Instance.TimeCount);
			TimeLabel.text = string.Format("{0}:{1:00}", time/60, time%60);
		}
	}
}
