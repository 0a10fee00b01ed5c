/*
 * Shows a caption and an icon by writing them into Label and Icon.
 */
namespace TELVILIO
{
    using UnityEngine;

    public class ButtonToggle : MonoBehaviour
    {
        public UILabel Label;
        public UISprite Icon;

        public void Display(string label, string icon)
        {
            this.Label.text = label;
            this.Icon.spriteName = icon;
        }
    }
}
