/*
 * Tweens a number on a UILabel between from and to and writes it through DisplayFormat; the label
 * is looked up on first access.
 */
using UnityEngine;

namespace TELVILIO
{
    public class TweenNumber : UITweener
    {
        public long from;

        public long to = 1;

        public string DisplayFormat = "{0}";

        private bool mCached;

        private UILabel mLabel;

        protected override void OnUpdate(float factor, bool isFinished)
        {
            // Lerp clamps factor to 0..1. From 100 to 200 at factor 0.25 gives 125, and the cast
            // drops any fraction.
            value = (long)(Mathf.Lerp(0.0f, 1.0f, factor) * (to - from)) + from;
        }

        public long value
        {
            get
            {
                if (!mCached)
                    Cache();
                // Reads the label text back as an int, so SetStartToCurrentValue and
                // SetEndToCurrentValue need the label to hold plain digits.
                return mLabel != null ? int.Parse(mLabel.text) : 0;
            }
            set
            {
                if (!mCached)
                    Cache();
                if (mLabel != null)
                    mLabel.text = string.Format(DisplayFormat, UtilTextFormat.FormatNumber(value));
            }
        }

        public void SetFormatString(string formatString)
        {
            DisplayFormat = formatString;
        }

        public override void SetStartToCurrentValue()
        {
            from = value;
        }

        public override void SetEndToCurrentValue()
        {
            to = value;
        }

        void Cache()
        {
            mCached = true;
            mLabel = GetComponent<UILabel>();
        }
    }
}
