/*
 * Draws a level as bar fill and marker position: level 0 gives fill 0.5 at x 0, and level 1 gives
 * 0.75 at x 34.5.
 */
using UnityEngine;

namespace TELVILIO
{
    public class TacticCardLevel : MonoBehaviour
    {
        private const float LevelXPos = 34.5f;

        public UISprite BarSprite;
        public Transform PointTransform;

        public void SetLevel(int level)
        {
            float fillAmount = 0.25f * (level + 2);
            BarSprite.fillAmount = fillAmount;

            float xPos = LevelXPos * level;
            PointTransform.localPosition = new Vector3(xPos, 0, 0);
        }
    }
}
