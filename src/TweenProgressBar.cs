using UnityEngine;

namespace TELVILIO
{
    /// <summary>
    /// Moves the value of the UIProgressBar on the same object from "from" to "to".
    /// </summary>
    public class TweenProgressBar : UITweener
    {
        [Range(0f, 1f)]
        public float from;

        [Range(0f, 1f)]
        public float to = 1f;

        private bool mCached;

        private UIProgressBar mBar;

        protected override void OnUpdate(float factor, bool isFinished)
        {
            value = Mathf.Lerp(from, to, factor);
        }

        /// <summary>
        /// Without a UIProgressBar on the object, value reads 0 and ignores writes.
        /// </summary>
        public float value
        {
            get
            {
                if (!mCached)
                    Cache();
                return mBar != null ? mBar.value : 0f;
            }
            set
            {
                if (!mCached)
                    Cache();
                if (mBar != null)
                    mBar.value = value;
            }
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
            mBar = GetComponent<UIProgressBar>();
        }
    }
}
