/*
 * Shows a floating "+value" reward label by activating this object and playing its tween forward.
 */
using UnityEngine;

namespace TELVILIO
{
    public class GHPlayerReward : MonoBehaviour
    {
        public UILabel Label;
        public UIPlayTween PlayTween;

        public void Active(int value)
        {
            Label.text = string.Format("+{0}", value);
            this.gameObject.SetActive(true);
            PlayTween.Play(true);
        }
    }
}
