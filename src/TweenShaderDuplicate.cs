/*
 * Editor helper that copies one TweenShaderAlpha's timing settings onto every direct child and
 * adds ShaderAlpha and TweenShaderAlpha components where they are missing.
 */
using UnityEngine;

namespace TELVILIO
{
    public class TweenShaderDuplicate : MonoBehaviour
    {
        public TweenShaderAlpha Tween;

        [ContextMenu("Duplicate")]
        public void DuplicateTween()
        {
            // foreach over a Transform visits only direct children, not deeper descendants.
            foreach (Transform child in transform)
            {
                ShaderAlpha lblShader = child.GetComponent<ShaderAlpha>();
                if (lblShader == null)
                    child.gameObject.AddComponent<ShaderAlpha>();

                TweenShaderAlpha lblTween = child.GetComponent<TweenShaderAlpha>();
                if (lblTween == null)
                    lblTween = child.gameObject.AddComponent<TweenShaderAlpha>();
                lblTween.animationCurve = Tween.animationCurve;
                lblTween.style = Tween.style;
                lblTween.duration = Tween.duration;
                lblTween.delay = Tween.delay;
                lblTween.tweenGroup = Tween.tweenGroup;
                lblTween.ignoreTimeScale = Tween.ignoreTimeScale;
                lblTween.useFixedUpdate = Tween.useFixedUpdate;
                // The copies start disabled, so they do not play on their own until something
                // starts them.
                lblTween.enabled = false;
            }
        }
    }
}
