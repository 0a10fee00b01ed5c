/*
 * Shows a card thumbnail with its level. A null card still activates the object but shows a fixed
 * default thumbnail and hides the level box.
 */
using UnityEngine;

namespace TELVILIO
{
    public class MatchTacticThumbUI : MonoBehaviour
    {
        public UITexture CardImage;
        public UILabel LevelLabel;
        public GameObject LevelContainer;

        public virtual void SetCard(BaseUserCards data)
        {
            gameObject.SetActive(true);
            if (data != null)
            {
                UtilImage.SetCardThumbnail(CardImage, data.CardID);
                LevelLabel.text = string.Format("Lv. {0}", data.Level);
                LevelContainer.SetActive(true);
            }
            else
            {
                // A fixed card ID is used as the placeholder image when no card is given.
                UtilImage.SetCardThumbnail(CardImage, "T000001");
                LevelContainer.SetActive(false);
            }
        }
    }
}
