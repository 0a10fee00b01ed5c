/*
 * Plays a cup's opening animation over its logo and closes the popup when the clip finishes. The
 * caller's onClose is stored in OnClose for the base popup.
 */
using UnityEngine;


namespace TELVILIO {
    public class PopupCupLiveAnimation : SimpleExtendPopup<PopupCupLiveAnimation> {

        [Header("Item")]
        [SerializeField] private UITexture _cupLogo;
        [SerializeField] private Animation _liveAnimation;



        #region General
        public static void ShowPopupLive(string cupID, EventDelegate.Callback onClose) {
            var popup = ScreenShowPopup("Prefab UI/Popup Cup Live Animation");
            popup.ShowLive(cupID, onClose);
        }

        public void ShowLive(string cupID, EventDelegate.Callback onClose) {
            OnClose = onClose;

            GameCup cup = BaseCollectionSystem<CollectionCup, GameCup>.GetInstance().GetData(cupID);
            UtilImage.SetCupLogo(_cupLogo, cup);
            // Plays the Animation's default clip forward, and replaces its onFinished with a
            // single callback that closes the popup.
            ActiveAnimation activeAnim = ActiveAnimation.Play(_liveAnimation, _liveAnimation.clip.name, AnimationOrTween.Direction.Forward);
            EventDelegate.Set(activeAnim.onFinished, new EventDelegate.Callback(() => {
                Close();
            }));
        }
        #endregion
    }
}
