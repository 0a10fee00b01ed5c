/*
 * Popup that shows how many weapons a repair will restore and what it costs. Show stores the count
 * and the repair callback and fills in the labels. The OK button passes RepairComplete to that
 * callback through UtilGeneral.ExecuteCallback, and RepairComplete closes the popup and shows a
 * confirmation.
 */
using System;
using UnityEngine;

namespace TELVILIO
{
    public class TacticPopupRepairAll: MonoBehaviour
    {
        public Animation Anim;
        public UILabel LabelInfo;
        public UILabel LabelCost;
        public ButtonTELVILIO ButtonOK;
        public ButtonTELVILIO ButtonClose;

        private int _count;
        private Action<Action> _onRepair;

        private void Awake()
        {
            EventDelegate.Set(this.ButtonOK.OnFinished, this.DoRepair);
            EventDelegate.Set(this.ButtonClose.OnFinished, this.Close);
        }

        /// <summary>
        /// onRepair receives the completion action to call once the repair is done.
        /// </summary>
        public void Show(int weaponCount, int refillCost, Action<Action> onRepair)
        {
            this._onRepair = onRepair;
            this._count = weaponCount;
            this.gameObject.SetActive(true);
            this.LabelInfo.text = string.Format("This action will restore [c][0DAC00FF]{0} weapon(s)[-][/c] back to full DUR(durability)", weaponCount);
            this.LabelCost.text = UtilTextFormat.FormatNumber(refillCost);
            ActiveAnimation.Play(this.Anim, AnimationOrTween.Direction.Forward);
        }

        private void DoRepair()
        {
            UtilGeneral.ExecuteCallback(ref this._onRepair, this.RepairComplete);
        }

        /// <summary>
        /// Uses the _count stored by Show for the confirmation text.
        /// </summary>
        private void RepairComplete()
        {
            this.Close();
            GeneralPopUpConfirmation.ShowInformation(
                "Repair Complete",
                string.Format("[c][0DAC00FF]{0} weapon(s)[-][/c]\nhave successfully been repaired", this._count),
                "Continue",
                false
            );
        }

        private void Close()
        {
            this.gameObject.SetActive(false);
        }
    }
}
