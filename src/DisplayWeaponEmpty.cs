/*
 * Shows the placeholder for an empty weapon slot chosen by index. Index 0 shows the main block, 1
 * the secondary block, and 3 or 4 the explosive block. Any other index, including 2, throws after
 * all blocks have been hidden. SetActionSelect replaces the action button's OnFinished handlers.
 */
namespace TELVILIO
{
    using System;
    using UnityEngine;

    public class DisplayWeaponEmpty : MonoBehaviour
    {
        public GameObject BlockEmptyMain;
        public GameObject BlockEmptySecondary;
        public GameObject BlockEmptyExplosive;

        public ButtonTELVILIO ButtonAction;

        public void ChangeDisplay(int weaponIndex)
        {
            this.BlockEmptyMain.SetActive(false);
            this.BlockEmptySecondary.SetActive(false);
            this.BlockEmptyExplosive.SetActive(false);

            switch (weaponIndex)
            {
                case 0:
                    this.BlockEmptyMain.SetActive(true);
                    break;
                case 1:
                    this.BlockEmptySecondary.SetActive(true);
                    break;
                case 3:
                case 4:
                    this.BlockEmptyExplosive.SetActive(true);
                    break;
                default:
                    throw new Exception(string.Format("Weapon Index {0} Cannot be Empty", weaponIndex));
            }
        }

        /// <summary>
        /// EventDelegate.Set replaces the existing OnFinished handlers instead of adding a new one.
        /// </summary>
        public void SetActionSelect(EventDelegate.Callback action)
        {
            EventDelegate.Set(this.ButtonAction.OnFinished, action);
        }
    }
}
