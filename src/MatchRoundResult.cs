/*
 * Fills the round-result banner with the round counter, the MVP's name tinted in the winning
 * side's colour and that side's win block, then plays the banner animation.
 */
using UnityEngine;

namespace TELVILIO
{
    public class MatchRoundResult : MonoBehaviour
    {
        public UILabel RoundLabel;
        public UILabel MVPTitleLabel;
        public UILabel MVPNameLabel;
        public GameObject TRWinBlock;
        public GameObject CTWinBlock;
        public UIPlayAnimation PlayAnim;

        public void ShowRoundResult(int roundNumber, int winnerSide, PlayerController mvp)
        {
            bool isTerroristSide = winnerSide == 0;

            // roundNumber is zero-based, so round 0 shows as "Round 1/{RoundCount}". A winnerSide
            // of 0 means terrorists, and any other value means counter-terrorists.
            RoundLabel.text = string.Format("Round {0}/{1}", roundNumber + 1, DataMatchStat.RoundCount);

            MVPNameLabel.text = mvp.Stats.PlayerData.Name;

            Color color = UtilColor.GetMatchSideColor(isTerroristSide);
            MVPTitleLabel.color = color;
            MVPNameLabel.color = color;

            TRWinBlock.SetActive(isTerroristSide);
            CTWinBlock.SetActive(!isTerroristSide);

            PlayAnim.Play(true, false);
        }
    }
}
