/*
 * Lists today's cups from the user's cup list, one item per cup. When the list is empty, it logs a
 * message and closes at once.
 */
using UnityEngine;


namespace TELVILIO {
    public class PopupCupToday : SimpleExtendPopup<PopupCupToday> {

        [Header("Items")]
        [SerializeField] private BlockCupTodayItem[] _items;



        #region General
        public static void ShowPopupToday(EventDelegate.Callback onClose) {
            var popup = ScreenShowPopup("Prefab UI/Popup Cup Today");
            popup.ShowCupToday(onClose);
        }

        public void ShowCupToday(EventDelegate.Callback onClose) {
            OnClose = onClose;

            UserCupList[] todayCups = SelfUserData.GetInstance().UserCup.CupList;
            if (todayCups.Length > 0) {
                // Shows at most _items.Length cups; cups beyond that are not displayed, and unused
                // items are hidden.
                for (int i = 0; i < _items.Length; i++) {
                    if (i < todayCups.Length) {
                        _items[i].SetupView(todayCups[i]);
                        _items[i].gameObject.SetActive(true);
                    }
                    else {
                        _items[i].gameObject.SetActive(false);
                    }
                }
            }
            else {
                Debug.Log("[PopupCupToday] There is no cup generated at today.");
                Close();
            }
        }
        #endregion
    }
}
