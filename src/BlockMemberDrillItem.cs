/*
 * Member row for the drill screen with three visual states: drill, selected as a sacrifice with
 * its order number, and unselected. Tapping the button reports the bound player's data ID through
 * OnSelected, and the owner then chooses which toggle method to call.
 */
using System;
using UnityEngine;

namespace TELVILIO
{
    public class BlockMemberDrillItem : BlockMemberItem {

        private const string _textTapSelect = "Tap to Select";
        private const string _textTapUnselect = "Tap to Unselect";

        [Header("General")]
        public ButtonTELVILIO Button;
        public UILabel TapLabel;
        
        [Header("Drill")]
        public GameObject DrillObject;
        
        [Header("Sacrifice")]
        public GameObject SacrificeObject;
        public UILabel SacrificeIndexLabel;

        public Action<string> OnSelected;

        public override void UpdateView(SelfUserPlayerData playerData, EventDelegate.Callback onInternalViewClosed)
        {
            base.UpdateView(playerData, onInternalViewClosed);
            // Set replaces any earlier handler on the button, so refreshing the row for another
            // player does not stack callbacks.
            EventDelegate.Set(Button.OnFinished, OnItemSelected);
        }

        void OnItemSelected()
        {
           if(OnSelected !=null)
           {
                OnSelected(_playerData.DataID);
           }
        }

        public void ToggleDrillView()
        {
            TapLabel.text = _textTapSelect;
            DrillObject.SetActive(true);
            SacrificeObject.SetActive(false);
        }

        public void ToggleSacrificeSelectedView(int index)
        {
            TapLabel.text = _textTapUnselect;
            DrillObject.SetActive(false);
            SacrificeObject.SetActive(true);
            // The index is shown exactly as passed; the caller decides its numbering.
            SacrificeIndexLabel.text = index.ToString();
        }

        public void ToggleSacrificeUnselectedView()
        {
            TapLabel.text = _textTapSelect;
            DrillObject.SetActive(false);
            SacrificeObject.SetActive(false);
        }
    }
}
