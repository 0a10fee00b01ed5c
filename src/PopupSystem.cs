/*
 * Shows a message popup by activating its GameObject and filling the title, body and button
 * labels. ShowSystemPopup makes the button hide the popup and then run a caller callback, while
 * ShowPopupBlocking registers no close handler on the button.
 */
using UnityEngine;

namespace TELVILIO
{
    public class PopupSystem : MonoBehaviour
    {
        public UILabel TitleLabel;
        public UILabel TextLabel;
        public ButtonTELVILIO ButtonAction;

        public UILabel ButtonLabel;

        private EventDelegate.Callback _onClose;

        public void ShowPopupBlocking(string title, string info, string buttonLabel)
        {
            gameObject.SetActive(true);

            SetBaseData(title, info, buttonLabel);

            // Set replaces any handlers left from an earlier ShowSystemPopup, so the button no
            // longer hides the popup.
            EventDelegate.Set(ButtonAction.OnFinished, (EventDelegate.Callback)null);
        }

        public void ShowSystemPopup(string title, string info, string buttonLabel, EventDelegate.Callback callback)
        {
            gameObject.SetActive(true);

            SetBaseData(title, info, buttonLabel);

            // Set discards earlier handlers, so callbacks from previous calls do not pile up;
            // Close is registered before the caller's callback.
            EventDelegate.Set(ButtonAction.OnFinished, Close);
            EventDelegate.Add(ButtonAction.OnFinished, callback);
        }

        private void SetBaseData(string title, string info, string buttonLabel)
        {
            TitleLabel.text = title;
            TextLabel.text = info;
            ButtonLabel.text = buttonLabel;
        }

        void Close()
        {
            gameObject.SetActive(false);
        }
    }
}
