/*
 * One slot of the trait effect log. Its Index sets its height, GapDistance apart, and wraps at
 * TraitEffect.MaxSize. Init hides it, and SetLabel shows it and replays its animation.
 */
using UnityEngine;

namespace TELVILIO
{
    public class TraitEffectItem : MonoBehaviour
    {
        private const float GapDistance = 49f;

        public Animation Anim;
        public UILabel Label;

        public int Index { get; private set; }

        public void Init(int idx)
        {
            Index = idx;
            gameObject.SetActive(false);
            SetPosition();
        }

        public void Rotate()
        {
            // Increments first, then wraps. With MaxSize 3, index 1 becomes 2 at y 98, and index 2
            // becomes 0 at y 0.
            if ((++Index) >= TraitEffect.MaxSize)
            {
                Index = 0;
            }

            SetPosition();
        }

        private void SetPosition()
        {
            transform.localPosition = new Vector3(0, Index * GapDistance, 0);
        }

        public void SetLabel(string text)
        {
            Label.text = text;

            if(!gameObject.activeInHierarchy)
            {
                gameObject.SetActive(true);
            }

            ActiveAnimation.Play(Anim, AnimationOrTween.Direction.Forward);
        }
    }
}
