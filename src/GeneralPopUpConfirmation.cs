/*
 * Builds generic information and confirmation popups from static helpers. Each helper loads a
 * prefab through ScreenShowPopup. ShowPopup then wires the close button and the text,
 * SetButtonLabel fills the button captions, and SetButtonAction wires each button to Close
 * followed by the caller's callback. The number of labels and callbacks passed must equal the
 * lengths of the prefab's ButtonLabelList and ButtonList; otherwise an error is logged and that
 * step is skipped. SetPopup is a separate path for an existing instance and hides the popup by
 * deactivating its GameObject instead of calling Close.
 */
using System;
using UnityEngine;

namespace TELVILIO
{
    public class GeneralPopUpConfirmation : SimpleExtendPopup<GeneralPopUpConfirmation>
    {
        public UILabel TitleLabel;
        public UILabel TextOnlyLabel;

        public ButtonTELVILIO CloseButton;

        public UILabel PopupLabelBuy;

        public UISprite CurrencyIcon;
        public UILabel PriceLabel;

        public ButtonTELVILIO[] ButtonList;
        public UILabel[] ButtonLabelList;

        public GameObject[] MidTextBlock;

        private EventDelegate.Callback _onClose;


        /// <summary>
        /// Shared by the information helpers. It passes one label and one accept callback, so the
        /// prefab at prefabPath must have exactly one button. It returns the popup so callers can
        /// adjust it further.
        /// </summary>
        static private GeneralPopUpConfirmation ShowInformation(string title, string info, string labelButton, EventDelegate.Callback onAccept, EventDelegate.Callback onClose, string prefabPath)
        {
            GeneralPopUpConfirmation popup = ScreenShowPopup(prefabPath);

            popup.ShowPopup(title, info, onClose, true);
            popup.SetButtonLabel(labelButton);
            popup.SetButtonAction(onAccept);

            return popup;
        }

        static private GeneralPopUpConfirmation ShowInformation(string title, string info, string labelButton, EventDelegate.Callback onAccept, EventDelegate.Callback onClose)
        {
            return ShowInformation(title, info, labelButton, onAccept, onClose, "Prefab UI/Popup Information");

        }

        /// <summary>
        /// Two-button variant: the first button runs onAccept and the second runs onClose, and the
        /// close button also runs onClose. Each button closes the popup before its callback runs.
        /// </summary>
        static public void ShowConfirmation(string title, string info, string labelAccept, string labelClose, EventDelegate.Callback onAccept, EventDelegate.Callback onClose)
        {
            GeneralPopUpConfirmation popup = ScreenShowPopup("Prefab UI/Popup Confirmation");

            popup.ShowPopup(title, info, onClose, true);//Delegate popup off is set after Player press close button
            popup.SetButtonLabel(labelAccept, labelClose);
            popup.SetButtonAction(onAccept, onClose);
        }

        /// <summary>
        /// Uses the one-button information prefab and behaves like ShowInformation with a custom
        /// label and both callbacks.
        /// </summary>
        static public void ShowConfirmation(string title, string info, string labelButton, EventDelegate.Callback onAccept, EventDelegate.Callback onClose)
        {
            GeneralPopUpConfirmation popup = ScreenShowPopup("Prefab UI/Popup Information");

            popup.ShowPopup(title, info, onClose, true);
            popup.SetButtonLabel(labelButton);
            popup.SetButtonAction(onAccept);
        }

        static public void ShowInformation(string title, string info, EventDelegate.Callback onAccept, EventDelegate.Callback onClose)
        {
            string acceptLabel = "OK";

            ShowInformation(title, info, acceptLabel, onAccept, onClose);
        }
        static public void ShowInformation(string title, string info, string labelButton)
        {
            ShowInformation(title, info, labelButton, null, null);
        }

        static public void ShowInformation(string title, string info)
        {
            string acceptLabel = "OK";
            ShowInformation(title, info, acceptLabel, null, null);
        }
        /// <summary>
        /// Replaces the whole local position with (0, 0, zPos), so any x or y offset from the
        /// prefab is reset.
        /// </summary>
        static public void ShowInformation(string title, string info, float zPos)
        {
            string acceptLabel = "OK";
            GeneralPopUpConfirmation popup = ShowInformation(title, info, acceptLabel, null, null);
            popup.transform.localPosition = Vector3.forward * zPos;
        }

        /// <summary>
        /// Hides the close button, which leaves the accept button as the only way to dismiss the
        /// popup.
        /// </summary>
        static public void ShowInformation(string title, string info, string labelButton, EventDelegate.Callback onAccept)
        {
            GeneralPopUpConfirmation popup = ShowInformation(title, info, labelButton, onAccept, null);
            popup.CloseButton.gameObject.SetActive(false);
        }


        static public void ShowInformation(string title, string info, string labelButton, bool isShownCloseButton)
        {
            GeneralPopUpConfirmation popup = ScreenShowPopup("Prefab UI/Popup Information");

            popup.ShowPopup(title, info, null, isShownCloseButton);
            popup.SetButtonLabel(labelButton);
            // The cast passes null as one element of the params array rather than as the array
            // itself, so the length check still sees one callback and the button still gets Close.
            popup.SetButtonAction((EventDelegate.Callback)null);
        }

        static public void ShowUnlockPotential(string price, EventDelegate.Callback onAccept)
        {
            string title = "Unlocked Potential";
            string info = "You need to pay some gold in order to uncover this player potential";
            string prefabPath = "Prefab UI/Popup Unlock Potential";
            // The price string doubles as the accept button caption.
            GeneralPopUpConfirmation popup = ShowInformation(title, info, price, onAccept, null, prefabPath);
            popup.transform.localPosition = new Vector3(0, 0, -10);

        }

        public static void ShowCostNotEnough(string priceType)
        {
            string priceLabel = string.Empty;
            // The known currency keys map to the same text. Any other value leaves priceLabel
            // empty, which gives the title "Not Enough " with no currency name.
            switch (priceType)
            {
                case "BCoins":
                    priceLabel = "BCoins";
                    break;
                case "GCash":
                    priceLabel = "GCash";
                    break;
                case "Gems":
                    priceLabel = "Gems";
                    break;
            }

            ShowInformation(string.Format("Not Enough {0}", priceLabel),
                            string.Format("You don't have enough {0} to buy this item.", priceLabel));
        }

        public void SetPopup(string title, string info, string labelButton, bool isPopupCloseAfterAction, EventDelegate.Callback onAccept, EventDelegate.Callback onClose = null)
        {
            CloseButton.gameObject.SetActive(true);
            // Set replaces any handlers left from earlier use, then Add appends onClose, so the
            // popup hides before onClose runs.
            EventDelegate.Set(CloseButton.OnFinished, () =>
            {
                gameObject.SetActive(false);
            });
            EventDelegate.Add(CloseButton.OnFinished, onClose);

            SetTextLayout(title, info);
            SetButtonLabel(labelButton);
            SetButtonAction(isPopupCloseAfterAction, onAccept);
        }

        void SetButtonAction(bool isPopupCloseAfterAction, params EventDelegate.Callback[] callbackList)
        {
            if (callbackList.Length != ButtonList.Length)
            {
                Debug.LogError("Action Number Length != Button List Length");
                return;
            }

            for (int i = 0; i < callbackList.Length; i++)
            {
                // When isPopupCloseAfterAction is false, the callback replaces earlier handlers
                // and the popup stays open after the press.
                if (isPopupCloseAfterAction)
                {
                    EventDelegate.Set(ButtonList[i].OnFinished, () =>
                    {
                        gameObject.SetActive(false);
                    });
                    EventDelegate.Add(ButtonList[i].OnFinished, callbackList[i]);
                }
                else
                {
                    EventDelegate.Set(ButtonList[i].OnFinished, callbackList[i]);

                }
            }
        }



        void ShowPopup(string title, string info, EventDelegate.Callback onClose, bool isShownCloseButton = true)
        {
            CloseButton.gameObject.SetActive(isShownCloseButton);
            // Set clears handlers left from an earlier show, so only Close and this call's onClose
            // run, in that order.
            EventDelegate.Set(CloseButton.OnFinished, Close);
            EventDelegate.Add(CloseButton.OnFinished, onClose);

            SetTextLayout(title, info);
        }

        void SetButtonAction(params EventDelegate.Callback[] callbackList)
        {
            if (callbackList.Length != ButtonList.Length)
            {
                Debug.LogError("Action Number Length != Button List Length");
                return;
            }

            for (int i = 0; i < callbackList.Length; i++)
            {
                // Every button closes the popup before it runs its own callback; callback i
                // belongs to ButtonList[i].
                EventDelegate.Set(ButtonList[i].OnFinished, Close);
                EventDelegate.Add(ButtonList[i].OnFinished, callbackList[i]);
            }
        }


        void SetButtonLabel(params string[] label)
        {
            if (label.Length != ButtonLabelList.Length)
            {
                Debug.LogError("Label Length != Button Label List Length");
                return;
            }

            for (int i = 0; i < label.Length; i++)
            {
                // Null or empty entries keep the caption already on the prefab label.
                if (!string.IsNullOrEmpty(label[i]))
                    ButtonLabelList[i].text = label[i];
            }
        }

        void SetTextLayout(string title, string info)
        {
            // The first middle block is always shown and the second hidden, so MidTextBlock needs
            // at least two entries.
            MidTextBlock[0].SetActive(true);
            MidTextBlock[1].SetActive(false);
            TitleLabel.text = title;
            TextOnlyLabel.text = info;
        }

    }
}
