/*
 * Renders one cup in a gallery, choosing between a won block and an empty block by how often the
 * local user has won that cup.
 */
using UnityEngine;

namespace TELVILIO
{
    public class BlockCupGalleryItem : MonoBehaviour
    {
        #region Inspector
        [Header("Item")]
        [SerializeField]
        GameObject _blockWon;

        [SerializeField]
        UISprite _background;

        [SerializeField]
        UITexture _textureLogo;

        [SerializeField]
        UILabel _labelName;

        [SerializeField]
        UILabel _labelWinCount;
        #endregion

        [Header("Empty")]
        [SerializeField]
        GameObject _blockEmpty;

        [SerializeField]
        UILabel _labelNameEmpty;

        public void SetupView(GameCup gameCup)
        {
            UserCup userCups = SelfUserData.GetInstance().UserCup;
            int winCount = 0;
            // A cup missing from CupHistory leaves winCount at 0, so it shows as not won.
            userCups.CupHistory.TryGetValue(gameCup.CupID, out winCount);
            bool isWon = winCount > 0;

            _blockWon.SetActive(isWon);
            _blockEmpty.SetActive(!isWon);
            if (isWon)
            {
                UtilColor.SetCupGalleryItemColor(_background, gameCup.Type);
                UtilImage.SetCupLogo(_textureLogo, gameCup);
                _labelName.text = gameCup.Name;
                // The win count gets an x prefix, so 3 wins read "x3".
                _labelWinCount.text = string.Format("x{0}", winCount);
            }
            else
            {
                // Unwon cups show only their name; the logo, colour and count are left untouched.
                _labelNameEmpty.text = gameCup.Name;
            }
        }
        
    }
}
