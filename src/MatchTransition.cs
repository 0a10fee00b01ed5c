/*
 * Screen transition used around match rounds. Prepare refreshes the statistic panel from the match
 * screen's players and the next side. CloseScreen fades a cover in and sets TransitionClosed when
 * done, and OpenScreen fades it out, hides it and clears the flag. SetProgress is empty, so this
 * transition never raises TweenLoading.
 */
using UnityEngine;

namespace TELVILIO
{
    public class MatchTransition : BaseTransition
    {
        public Animation TransitionAnim;
        public MatchStatistic Statistic;

        public override void Prepare()
        {
            var players = MatchScreen.GetInstance().Players;
            int nextSide = DataMatchStat.GetInstance().NextSide;

            Statistic.RoundUpdate(players, nextSide);
            Statistic.Update();
        }

        public override void CloseScreen()
        {
            // Activated first, because OnOpenScreen leaves the cover inactive after the previous
            // fade-out.
            TransitionAnim.gameObject.SetActive(true);
            ActiveAnimation anim = ActiveAnimation.Play(TransitionAnim, "FadeInTransition", AnimationOrTween.Direction.Forward);
            EventDelegate.Set(anim.onFinished, OnCloseScreen);
        }

        private void OnCloseScreen()
        {
            TransitionClosed = true;
        }

        public override void OpenScreen()
        {
            ActiveAnimation anim = ActiveAnimation.Play(TransitionAnim, "FadeOutTransition", AnimationOrTween.Direction.Forward);
            EventDelegate.Set(anim.onFinished, OnOpenScreen);
        }

        private void OnOpenScreen()
        {
            TransitionAnim.gameObject.SetActive(false);
            TransitionClosed = false;
        }

        public override void SetProgress(float progress)
        {
        }

    }
}
