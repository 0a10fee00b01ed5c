/*
 * Adds a second preview sprite filled against the same maximum, so a prospective value can be
 * drawn beside the current one. The shared label then shows the preview number.
 */
using UnityEngine;

namespace TELVILIO
{
    public class BarVisualPreview : BarVisual {

        [Header("Additional")]
        public UISprite BarPreview;

        public void ChangePreviewDisplay(int number)
        {
            float fillAmount = ((float)number) / Max;
            BarPreview.fillAmount = fillAmount;
            if (Label != null)
            {
                string max = ShowMax ? UtilTextFormat.FormatNumber(Max) : string.Empty;
                Label.text = string.Format("{0}{1}{2}", UtilTextFormat.FormatNumber(number), Unit, max);
            }
        }
    }
}
