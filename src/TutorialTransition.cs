/*
 * Tutorial screen transition. CloseScreen plays the tween forward and sets TransitionClosed when
 * it ends; OpenScreen plays it backward, then hides the object and clears the flag.
 */
using UnityEngine;

namespace TELVILIO
{
    public class TutorialTransition : BaseTransition
    {
        public UIPlayTween PlayTween;

        public override void Prepare()
        {
            gameObject.SetActive(true);
        }

        public override void CloseScreen()
        {
            PlayTween.Play(true);
            // Set replaces the handler from OpenScreen, so only this finish callback runs.
            EventDelegate.Set(PlayTween.onFinished, OnCloseScreen);
        }

        void OnCloseScreen()
        {
            TransitionClosed = true;
        }

        public override void OpenScreen()
        {
            PlayTween.Play(false);
            EventDelegate.Set(PlayTween.onFinished, () =>
            {
                gameObject.SetActive(false);
                TransitionClosed = false;
            });
        }

        public override void SetProgress(float progress)
        {
            //do nothing
        }
    }
}
