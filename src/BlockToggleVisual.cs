/*
 * Two-state selected/deselected visual with optional radio grouping. Every instance stays in a
 * static list from Awake to OnDestroy. Selecting one deselects all others that share its nonzero
 * Group, while group 0 means independent.
 */
using UnityEngine;

using System.Collections.Generic;

namespace TELVILIO
{
    public class BlockToggleVisual : MonoBehaviour {

        /// <summary>
        /// Shared by all instances; removal in OnDestroy keeps destroyed objects out of the Select
        /// loop.
        /// </summary>
        private static List<BlockToggleVisual> List = new List<BlockToggleVisual>();

        public GameObject Selected;
        public GameObject Deselected;

        public int Group;
        public int IndexInGroup;

        protected virtual void Awake()
        {
            List.Add(this);
        }

        protected virtual void OnDestroy()
        {
            List.Remove(this);
        }

        public virtual void Select()
        {
            // Selected is optional, but both methods require Deselected.
            if(Selected!=null)
            {
                Selected.SetActive(true);
            }
            
            Deselected.SetActive(false);

            if(Group == 0)
            {
                return;
            }

            foreach(var item in List)
            {
                if(item == this || item.Group != Group)
                {
                    continue;
                }
                item.Deselect();
            }
        }

        public virtual void Deselect()
        {
            if (Selected != null)
            {
                Selected.SetActive(false);
            }

            Deselected.SetActive(true);
        }

    }
}
