/*
 * Shows a text tooltip from the Tooltip prefab with an optional title, moving the background's top
 * anchor to suit the title, then placing the content through the base positioning.
 */
using UnityEngine;

namespace TELVILIO
{
    public class Tooltip : TooltipBase
    {
        [Header("Text")]
        public UILabel TitleLabel;
        public UILabel MessageLabel;

        private const int BackgroundTopWithTitle = 59;
        private const int BackgroundTopWithoutTitle = 17;

        private float _titleHeight = 0;

        public static void ShowTooltip(string message)
        {
            ShowTooltip(string.Empty, message);
        }

        public static void ShowTooltip(string title, string message)
        {
            var tooltip = (Tooltip)ScreenShowPopup("Prefab UI/Tooltip");

            tooltip.Show(title, message);
        }

        private void Show(string titleText, string messageText)
        {
            // The title label's height is captured on the first Show and kept as the reference
            // height for later calls.
            if (_titleHeight == 0)
            {
                _titleHeight = TitleLabel.height;
            }

            TitleLabel.text = titleText;
            MessageLabel.text = messageText;

            // The top anchor changes first, then all three widgets refresh their anchors before
            // positioning reads Border's size.
            Background.topAnchor.absolute = string.IsNullOrEmpty(titleText) ? BackgroundTopWithoutTitle : BackgroundTopWithTitle;
            Background.ResetAndUpdateAnchors();
            TitleLabel.ResetAndUpdateAnchors();
            Border.ResetAndUpdateAnchors();

            AdjustPosition();
        }

        protected override void AdjustPosition()
        {
            base.AdjustPosition();

            if (string.IsNullOrEmpty(TitleLabel.text))
            {
                // Without a title, a message shorter than the title height is raised by 1.5 title
                // heights: title height 20 lifts it 30 units.
                if (MessageLabel.localSize.y < _titleHeight)
                {
                    var offset = ContentTransform.localPosition;
                    offset.y += _titleHeight * 1.5f;
                    ContentTransform.localPosition = offset;
                }
            }
        }
    }
}
