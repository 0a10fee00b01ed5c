/*
 * Plays a two-stage number change. Play stores the start and end values, rewires the number
 * tween's finish handlers and starts the icon tween. OnFinishIconScale then feeds the stored
 * values to the TweenNumber, starts it and shows the arrow, which OnFinishNumberTween hides again.
 * Play must run before OnFinishIconScale, since Play supplies _from and _to.
 */
using UnityEngine;


namespace TELVILIO
{
    public class HomeNumberAnimation : MonoBehaviour
    {

        public UIPlayTween IconTween;
        public TweenNumber NumberLabel;
        public UIPlayTween NumberTween;
        public GameObject Arrow;

        private int _from;
        private int _to;


        public void Play(int from, int to, EventDelegate.Callback onFinish = null)
        {
            this._from = from;
            this._to = to;

            // Set replaces the handlers from earlier Play calls, so each onFinish runs once per
            // play, after the arrow is hidden.
            EventDelegate.Set(this.NumberTween.onFinished, this.OnFinishNumberTween);
            EventDelegate.Add(this.NumberTween.onFinished, onFinish);
            this.IconTween.Play(true);
        }

        public void OnFinishIconScale()
        {
            this.NumberLabel.from = this._from;
            this.NumberLabel.to = this._to;
            this.NumberTween.Play(true);
            this.Arrow.SetActive(true);
        }


        private void OnFinishNumberTween()
        {
            this.Arrow.SetActive(false);
        }

    }

}
