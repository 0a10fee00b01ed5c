/*
 * Shows the player's level as formatted text and a bar whose fill fraction comes straight from the
 * caller.
 */
using UnityEngine;

namespace TELVILIO
{
    public class GHLevelContainer : MonoBehaviour
    {
        [SerializeField]
        private UILabel LevelLabelPlayMode;
        [SerializeField]
        private UISprite RemainingPointBarPlayMode;

        public void AdjustProgresNotif(int unseenProgression)
        {
        }

        public void AdjustLevelPellano(int level, float fillAmount)
        {
            this.LevelLabelPlayMode.text = UtilTextFormat.FormatNumber(level);
            this.RemainingPointBarPlayMode.fillAmount = fillAmount;
        }
    }
}
