/*
 * Tests two UI components on bare GameObjects whose referenced children are filled in by
 * EngineLoop.FillPlaceholders. GeneralTransition changes its closed and loading flags only after
 * frames play its animations. PopupSystem deactivates itself before running the caller's button
 * callback.
 */
using UnityEngine;
using Xunit;

namespace TELVILIO.Tests
{
    public class NguiJobsTests
    {
        [Fact]
        public void GeneralTransitionReportsClosedLoadedAndOpenedOnlyWhenItsAnimationsEnd()
        {
            EngineLoop.Reset();
            var go = new GameObject("Transition");
            var transition = go.AddComponent<GeneralTransition>();
            EngineLoop.FillPlaceholders(go);

            transition.CloseScreen();
            // The closed flag stays false right after the call and turns true only after frames
            // run.
            Assert.False(transition.TransitionClosed);
            Assert.True(EngineLoop.RunUntil(() => transition.TransitionClosed, 1f));

            // Setting progress starts the loading tween, which ends after frames run.
            transition.SetProgress(0.5f);
            Assert.True(transition.TweenLoading);
            Assert.True(EngineLoop.RunUntil(() => !transition.TweenLoading, 1f));

            transition.OpenScreen();
            Assert.True(EngineLoop.RunUntil(() => !transition.TransitionClosed, 1f));
            // A finished open also hides the transition's animation object.
            Assert.False(transition.TransitionAnim.gameObject.activeSelf);
        }

        [Fact]
        public void ClickingTheSystemPopupButtonClosesThePopupThenRunsTheCallersCallback()
        {
            EngineLoop.Reset();
            var go = new GameObject("Popup System");
            var popup = go.AddComponent<PopupSystem>();
            EngineLoop.FillPlaceholders(go);
            bool closedFirst = false;
            // The callback records whether the popup was already inactive when it ran.
            popup.ShowSystemPopup("Server", "Connection lost", "Retry", () => closedFirst = !go.activeSelf);

            UICamera.Click(popup.ButtonAction.gameObject);
            // The click alone does not close the popup; the close happens over later frames.
            Assert.True(go.activeSelf);
            Assert.True(EngineLoop.RunUntil(() => closedFirst, 1f));
        }
    }
}
