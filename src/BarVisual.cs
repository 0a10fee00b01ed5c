/*
 * Shows a value as a filled sprite bar, with an optional text label. The fill is the value's ratio
 * to a stored maximum.
 */
using UnityEngine;

namespace TELVILIO
{
    public class BarVisual : MonoBehaviour {

        public UISprite Bar;
        public UILabel Label;
        public string Unit;
        public int Max;
        public bool ShowMax;

        public void ChangeDisplay(int number, int max)
        {
            Max = max;
            ChangeDisplay(number);
        }

        public void ChangeDisplay(int number)
        {
            // The float cast keeps the ratio fractional: 30 of 120 gives 0.25 rather than integer
            // zero.
            float fillAmount = ((float)number) / Max;
            Bar.fillAmount = fillAmount;
            if (Label != null)
            {
                string max = ShowMax ? UtilTextFormat.FormatNumber(Max) : string.Empty; 
                Label.text = string.Format("{0}{1}{2}", UtilTextFormat.FormatNumber(number), Unit, max);
            }
        }

    }
}
