using UnityEngine;

namespace TELVILIO
{
    /// <summary>
    /// Fades the ShaderAlpha of the same object from "from" to "to", as the match camera does
    /// with walls that block its view.
    /// </summary>
    public class TweenShaderAlpha : UITweener
    {
        [Range(0f, 1f)]
        public float from = 1f;

        [Range(0f, 1f)]
        public float to = 1f;

        private bool mCached;

        private ShaderAlpha mShader;

        protected override void OnUpdate(float factor, bool isFinished)
        {
            value = Mathf.Lerp(from, to, factor);
        }

        /// <summary>
        /// Without a ShaderAlpha on the object, value reads 1 and ignores writes.
        /// </summary>
        public float value
        {
            get
            {
                if (!mCached)
                    Cache();
                return mShader != null ? mShader.AlphaValue : 1f;
            }
            set
            {
                if (!mCached)
                    Cache();
                if (mShader != null)
                    mShader.AlphaValue = value;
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
            mShader = GetComponent<ShaderAlpha>();
        }
    }
}
