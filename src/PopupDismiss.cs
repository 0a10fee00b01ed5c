/*
 * Shows the popup for dismissing a player, in either a confirmation mode or a completion mode.
 * Each static entry opens the prefab and binds the mode's button to close the popup. It then calls
 * a mode-specific method that toggles the matching button and frame anchor before handing the
 * texts to ChangeDisplay. ChangeDisplay places a shared player frame, fills the labels and appends
 * the accept callback to the button.
 */
namespace TELVILIO
{
    public class PopupDismiss : SimpleExtendPopup<PopupDismiss>
    {
        public UnityEngine.Transform FrameLocationComplete;
        public UnityEngine.Transform FrameLocationConfirmation;
        public UILabel Title;
        public UILabel TopContent;
        public UILabel BottomContent;
        public UILabel BCoins;
        public ButtonTELVILIO OkButton;
        public ButtonTELVILIO DismissButton;
        public ButtonTELVILIO CloseButton;

        /// <summary>
        /// Created on first use and then moved between the two frame anchors.
        /// </summary>
        private PlayerFrameDisplay _frame;
        
        public static void ShowDismissConfirmation(SelfUserPlayerData playerData, int bcoins, float zPos,
            System.Action onAccept)
        {
            PopupDismiss popup = ScreenShowPopup("Prefab UI/Popup Dismiss");
            // Set clears earlier handlers first, so the accept callback added later runs after the
            // close and is not left over from a previous showing.
            EventDelegate.Set(popup.DismissButton.OnFinished, popup.DestroyPopup);
            popup.DismissConfirmationDisplay(playerData, bcoins, onAccept);
        }

        public static void ShowDismissComplete(SelfUserPlayerData playerData, int bcoins, System.Action onAccept)
        {
            PopupDismiss popup = ScreenShowPopup("Prefab UI/Popup Dismiss");
            EventDelegate.Set(popup.OkButton.OnFinished, popup.DestroyPopup);
            popup.DismissCompleteDisplay(playerData, bcoins, onAccept);
        }

        private void DismissConfirmationDisplay(SelfUserPlayerData playerData, int bcoins,
            System.Action onAccept)
        {
            DismissButton.gameObject.SetActive(true);
            OkButton.gameObject.SetActive(false);

            FrameLocationConfirmation.gameObject.SetActive(true);
            FrameLocationComplete.gameObject.SetActive(false);

            string title = "Dismiss Confirmation";
            string topContent = $"Are you sure you want to dismiss [c][b243ff]{playerData.Name}[-][/c] ?";
            string bottomContent = "You will get";
            ChangeDisplay(playerData, bcoins, DismissButton, onAccept, true,
                title, topContent, bottomContent, FrameLocationConfirmation);
        }

        private void DismissCompleteDisplay(SelfUserPlayerData playerData, int bcoins,
            System.Action onAccept)
        {
            DismissButton.gameObject.SetActive(false);
            OkButton.gameObject.SetActive(true);

            FrameLocationConfirmation.gameObject.SetActive(false);
            FrameLocationComplete.gameObject.SetActive(true);

            string title = $"{playerData.Name} Has Left The Team Forever";
            string topContent = $"Thanks for every little thing you've done [c][b243ff]{playerData.Name}[-][/c] !";
            string bottomContent = "You get";
            ChangeDisplay(playerData, bcoins, OkButton, onAccept, false,
                title, topContent, bottomContent, FrameLocationComplete);
        }

        /// <summary>
        /// Reparents the shared frame to the given anchor and resets its local position and scale.
        /// Local values are set after reparenting so they are relative to the new anchor. The close
        /// button is shown only when asked, which happens only in confirmation mode.
        /// </summary>
        private void ChangeDisplay(SelfUserPlayerData playerData, int bcoins, ButtonTELVILIO button, 
            System.Action onAccept, bool showCloseButton, string title, string topContent,
            string bottomContent, UnityEngine.Transform frameLocation)
        {
            if (_frame == null)
            {
                _frame = UtilGeneral.InstantiateObject<PlayerFrameDisplay>("Prefab UI/Player Frame");
            }
            UtilGeneral.SetParent(_frame.gameObject, frameLocation);
            _frame.SetDepth(20);
            _frame.ChangeDisplay(playerData);
            _frame.transform.localPosition = UnityEngine.Vector3.zero;
            _frame.transform.localScale = new UnityEngine.Vector3(1.2f, 1.2f, 1f);

            Title.text = title;
            TopContent.text = topContent;
            BottomContent.text = bottomContent;

            BCoins.text = bcoins.ToString();
            CloseButton.gameObject.SetActive(showCloseButton);
            // Add appends, so pressing the button first closes the popup and then runs the accept
            // callback.
            EventDelegate.Add(button.OnFinished, () =>
            {
                UtilGeneral.ExecuteCallback(ref onAccept);
            });
            EventDelegate.Set(CloseButton.OnFinished, DestroyPopup);
        }

        private void DestroyPopup()
        {
            Close();
        }
    }
}
