/*
 * End-of-match screen. It plays its intro animation, then reads the winning side, team names,
 * logos and scores from the match data. The result decides whether the win block or the lose block
 * is shown for the local team.
 */
using UnityEngine;

namespace TELVILIO
{
	public class MatchEndResult : MonoBehaviour
	{
		public UIPlayAnimation PlayAnim;

		public GameObject selfBlock;
		public GameObject otherBlock;

		public GameObject WinBlock;
		public GameObject LoseBlock;

		public UILabel WinnerLabel;

		public UILabel PlayerTeamLabel;
		public UILabel PlayerScoreLabel;
		public UISprite PlayerTeamSprite;

		public UILabel OppTeamLabel;
		public UILabel OppScoreLabel;
		public UISprite OppTeamSprite;

		public void ShowEndResult()
		{
			PlayAnim.Play(true);

			selfBlock.SetActive(true);
			otherBlock.SetActive(false);

			var data = DataMatchStat.GetInstance();
			var winSide = data.GetWinSide();

			// The winning side is compared with PlayerIndex, so GetWinSide must return a team
			// index that also indexes TeamList.
			var isWin = winSide == data.PlayerIndex;
			WinBlock.SetActive(isWin);
			LoseBlock.SetActive(!isWin);
			
			// The winner name comes from the winning team's entry, whether that team is the
			// player's or the opponent's.
			WinnerLabel.text = string.Format("Winner: {0}", data.TeamList[winSide].TeamData.Name);

			PlayerScoreLabel.text = data.Score[data.PlayerIndex].ToString();
			PlayerTeamLabel.text = data.TeamList[data.PlayerIndex].TeamData.Name;
			UtilImage.SetLogo(PlayerTeamSprite, data.TeamList[data.PlayerIndex].TeamData.Logo);

			OppScoreLabel.text = data.Score[data.OpponentIndex].ToString();
			OppTeamLabel.text = data.TeamList[data.OpponentIndex].TeamData.Name;
			UtilImage.SetLogo(OppTeamSprite, data.TeamList[data.OpponentIndex].TeamData.Logo);
		}
	}
}
