/*
 * Typewriter tween that reveals a growing prefix of to on the label as the tween advances.
 */
using UnityEngine;

namespace TELVILIO
{
    public class TweenString : UITweener
    {
        public string from = string.Empty;

        public string to = "Dummy";

        public string DisplayFormat = string.Empty;

        private bool mCached;

        private UILabel mLabel;

        protected override void OnUpdate(float factor, bool isFinished)
        {
            // The length is the clamped factor times to.Length, truncated. With to set to "Hello",
            // factor 0.5 shows "He" and factor 1 shows the full string.
            value = to.Substring(0, (int)(Mathf.Lerp(0.0f, 1.0f, factor) * to.Length));
        }

        public string value
        {
            get
            {
                if (!mCached)
                    Cache();
                return mLabel != null ? mLabel.text : string.Empty;
            }
            set
            {
                if (!mCached)
                    Cache();
                if (mLabel != null)
                    mLabel.text = value;
            }
        }

        /// <summary>
        /// Start and end values are read straight from the label text.
        /// </summary>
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
