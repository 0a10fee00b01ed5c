/*
 * Drives a five-slot card lineup panel for one side, which the isCT flag picks. Awake maps each
 * focus and remove button to its slot index and wires every button. Initialize must then run
 * before any click, because it sets the data source, inventory and callbacks that Refresh and the
 * handlers read. Refresh fills slots from the side's card list and colours the cost label. The
 * remove handlers change TacticData and then call the remove callback, leaving any redraw to the
 * caller.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
    public class TacticCardSetup : MonoBehaviour
    {
        public UILabel CostLabel;
        public UILabel CapacityLabel;
        public GameObject ErrorBlock;

        public TacticCardThumbnails[] CardThumbnails;
        public ButtonTELVILIO[] FocusButtons;
        public ButtonTELVILIO[] RemoveButtons;

        public ButtonTELVILIO ClearButton;
        public ButtonTELVILIO FillButton;

        private bool _isCT;
        private UserInventoryData _userInventory;
        private Dictionary<ButtonTELVILIO, int> _focusButtonIndex;
        private Dictionary<ButtonTELVILIO, int> _removeButtonIndex;
        private TacticData _data;
        private System.Action<string> _onFocus;
        private System.Action _onRemove;
        private System.Action _onFill;

        private void Awake()
        {
            // Focus
            _focusButtonIndex = new Dictionary<ButtonTELVILIO, int>();
            // Exactly five entries are read, so FocusButtons and RemoveButtons must each hold at
            // least five; the same button listed twice would make Add throw.
            for (int i = 0; i < 5; i++)
            {
                _focusButtonIndex.Add(FocusButtons[i], i);
                // All focus buttons share FocusCard; the slot is recovered at click time from
                // ButtonTELVILIO.Current through this dictionary.
                EventDelegate.Set(FocusButtons[i].OnFinished, FocusCard);
            }

            // Remove
            _removeButtonIndex = new Dictionary<ButtonTELVILIO, int>();
            for (int i = 0; i < 5; i++)
            {
                _removeButtonIndex.Add(RemoveButtons[i], i);
                EventDelegate.Set(RemoveButtons[i].OnFinished, RemoveCard);
            }

            // Other
            EventDelegate.Set(ClearButton.OnFinished, RemoveAllCard);
            EventDelegate.Set(FillButton.OnFinished, FillCard);
        }

        public void Initialize(bool isCT, System.Action<string> onFocus, System.Action onRemove, System.Action onFill)
        {
            _isCT = isCT;
            _onFocus = onFocus;
            _onRemove = onRemove;
            _onFill = onFill;

            _userInventory = SelfUserData.GetInstance().UserInventory;
            _data = TacticData.GetInstance();

            // Capacity text is written only here, so it shows the MaxCapacity read at Initialize,
            // e.g. 30 shows "/30".
            CapacityLabel.text = string.Format("/{0}", _data.MaxCapacity);

            Refresh();
        }

        public void Refresh()
        {
            List<string> cards = _data.CardLineup.CardList[_isCT];
            // Slots past the end of the list get an empty ID so they hide; with three cards, slots
            // 3 and 4 are hidden, and cards past the fifth are not shown.
            for (int i = 0; i < 5; i++)
            {
                if (i < cards.Count)
                {
                    SetSlot(i, cards[i]);
                }
                else
                {
                    SetSlot(i, string.Empty);
                }
            }

            CostLabel.text = _data.TotalCost[_isCT].ToString();
            // Over capacity means TotalCost is above ActualCost for this side, not MaxCapacity;
            // equal values count as within the limit.
            bool isOverCapacity = _data.TotalCost[_isCT] > _data.ActualCost[_isCT];
            if (isOverCapacity)
            {
                ErrorBlock.SetActive(true);
                CostLabel.color = Color.red;
            }
            else
            {
                ErrorBlock.SetActive(false);
                CostLabel.color = new Color32(0, 124, 88, 255);
            }
        }
        private void SetSlot(int index, string cardID)
        {
            if (string.IsNullOrEmpty(cardID))
            {
                CardThumbnails[index].gameObject.SetActive(false);
            }
            else
            {
                TacticCardThumbnails thumbnail = CardThumbnails[index];
                BaseUserCards userCard = _userInventory.CardList[cardID];

                thumbnail.ChangeDisplay(userCard);
                // The expand tween plays only when the slot was hidden or held a different card
                // ID, so refreshing an unchanged slot does not replay it.
                if (!thumbnail.gameObject.activeSelf || !thumbnail.CardID.Equals(cardID))
                {
                    thumbnail.gameObject.SetActive(true);
                    thumbnail.ExpandTween();
                }
                // Cards in the lineup but missing from this side's Eligible list get the overlay.
                thumbnail.SetActiveOverlay(!_data.CardLineup.Eligible[_isCT].Contains(cardID));
            }
        }

        private void FocusCard()
        {
            // ButtonTELVILIO.Current is the button whose OnFinished is being handled.
            int index = _focusButtonIndex[ButtonTELVILIO.Current];
            // The ID is looked up in the side's list when the click happens, so it reflects any
            // change since the last Refresh.
            string cardID = _data.CardLineup.CardList[_isCT][index];
            _onFocus.Invoke(cardID);
        }
        private void RemoveCard()
        {
            int index = _removeButtonIndex[ButtonTELVILIO.Current];
            // Only TacticData changes here; the onRemove callback is how the owner learns that it
            // must redraw.
            _data.RemoveCard(_isCT, index);
            _onRemove.Invoke();
        }
        private void RemoveAllCard()
        {
            _data.RemoveCardAll(_isCT);
            _onRemove.Invoke();
        }
        private void FillCard()
        {
            // Filling is left entirely to the callback; nothing in TacticData changes here.
            _onFill.Invoke();
        }
    }
}
