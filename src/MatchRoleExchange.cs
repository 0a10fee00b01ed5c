/*
 * Shows the side-switch banner between rounds, with both teams' names and logos and each team's
 * side before and after the switch. ShowRoleExchange reads everything from DataMatchStat, shows
 * only the self block, and starts the banner animation.
 */
using UnityEngine;

namespace TELVILIO
{
	public class MatchRoleExchange : MonoBehaviour
	{
		public UIPlayAnimation PlayAnim;

		public GameObject selfBlock;
		public GameObject otherBlock;

		public UILabel TitleLabel;
		public UILabel RoundLeftLabel;

		// Block : team1 (local player)
		public UILabel Team1Name;
		public UISprite Team1Logo;
		public UISprite Team1BeforeIcon;
		public UISprite Team1AfterIcon;
		public UILabel Team1BeforeLabel;
		public UILabel Team1AfterLabel;

		// Block : team2 (local opponent)
		public UILabel Team2Name;
		public UISprite Team2Logo;
		public UISprite Team2BeforeIcon;
		public UISprite Team2AfterIcon;
		public UILabel Team2BeforeLabel;
		public UILabel Team2AfterLabel;

		public void ShowRoleExchange(DataMatchStat stats)
		{
			int currentRound = stats.Round;
			int currentSideIdx = stats.SideVisual;
			// The switch flips side index 0 to 1 and back. Side 0 puts team 1 on the Terrorist
			// side and team 2 on the CounterTerrorist side.
			int afterSideIdx = 1 - currentSideIdx;
			MatchUserCharData[] teamList = stats.TeamList;
			// The title reads EXTRA ROUND when the next round index equals RoundLast.
			bool isExtraRound = stats.Round + 1 == DataMatchStat.RoundLast;

			selfBlock.SetActive(true);
			otherBlock.SetActive(false);

			PlayAnim.Play(true);

			// Counts the rounds after the current one: with RoundCount 16 and Round 7 it reads "8
			// Rounds Left".
			RoundLeftLabel.text = string.Format("{0} Rounds Left", DataMatchStat.RoundCount - currentRound - 1);
			Team1Name.text = teamList[stats.PlayerIndex].TeamData.Name;
			Team2Name.text = teamList[stats.OpponentIndex].TeamData.Name;
			UtilImage.SetLogo(Team1Logo, teamList[stats.PlayerIndex].TeamData.Logo);
			UtilImage.SetLogo(Team2Logo, teamList[stats.OpponentIndex].TeamData.Logo);

			string tSide = "Terrorist";
			string cSide = "CounterTerrorist";
			if(currentSideIdx == 0)
			{
				Team1BeforeIcon.spriteName = "icon_badgetr";
				Team1BeforeLabel.text = tSide;
				Team2BeforeIcon.spriteName = "icon_badgect";
				Team2BeforeLabel.text = cSide;
			}else{
				Team1BeforeIcon.spriteName = "icon_badgect";
				Team1BeforeLabel.text = cSide;
				Team2BeforeIcon.spriteName = "icon_badgetr";
				Team2BeforeLabel.text = tSide;
			}

			if(afterSideIdx == 0)
			{
				Team1AfterIcon.spriteName = "icon_badgetr";
				Team1AfterLabel.text = tSide;
				Team2AfterIcon.spriteName = "icon_badgect";
				Team2AfterLabel.text = cSide;
			}else{
				Team1AfterIcon.spriteName = "icon_badgect";
				Team1AfterLabel.text = cSide;
				Team2AfterIcon.spriteName = "icon_badgetr";
				Team2AfterLabel.text = tSide;
			}

			if(isExtraRound)
			{
				TitleLabel.text = "EXTRA ROUND";
			}else{
				TitleLabel.text = "ROLE EXCHANGE";
			}
		}
	}
}
