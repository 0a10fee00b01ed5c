/*
 * Drives one achievement category tab. Selecting it gives the sprite the button's disabled color
 * and disables the button so it can't be pressed again. Resetting restores the default color and
 * enables the button. A count badge shows only for positive counts.
 */
using UnityEngine;

namespace TELVILIO
{
    public class AchievementCategory : MonoBehaviour
    {
        [SerializeField]
        private UISprite _buttonColor;
        [SerializeField]
        private ButtonTELVILIO _buttonESS;
        [SerializeField]
        private UILabel _buttonNotification;

        public void ResetCategory()
        {
            this._buttonColor.color = this._buttonESS.defaultColor;
            this._buttonESS.isEnabled = true;
        }

        public void SelectCategory()
        {
            this._buttonColor.color = this._buttonESS.DisabledColor;
            this._buttonESS.isEnabled = false;
        }

        public void SetNotification(int notification)
        {
            this._buttonNotification.text = notification.ToString();
            // The text is written before this check, so a zero or negative count still updates the
            // label while its parent badge object is hidden.
            if (notification <= 0)
            {
                this._buttonNotification.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                this._buttonNotification.transform.parent.gameObject.SetActive(true);
            }
        }
    }
}
