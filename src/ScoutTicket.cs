/*
 * Lays out the ticket tab as a horizontal scroll of slots in two rows, one slot per configured
 * ticket gacha and at least six slots. Unused slots show as empty. Initialize builds the slots and
 * a map from ticket ID to slot, and Refresh uses that map to update each ticket's count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
    public class ScoutTicket : MonoBehaviour
    {
        public const int ContainerWidth = 822;
        public const int ItemWidth = 263;
        public const int ItemHeight = 192;

        public UIScrollView Scroll = null;
        public UIWidget Widget = null;
        public Transform Container = null;
        public List<ScoutTicketItem> ListItem = null;

        private Dictionary<string, ScoutTicketItem> _ticketBlocks = null;

        public void Initialize()
        {
            List<ConfTicketGacha> ticketGachaList = SystemDynamic.GetInstance().TicketGacha;

            // At least six slots are shown, even with fewer tickets.
            int itemSize = Mathf.Max(6, ticketGachaList.Count);
            // New slots are cloned from ListItem[0], so the list needs at least one entry.
            for (int i = ListItem.Count; i < itemSize; ++i)
            {
                ScoutTicketItem newItem = UtilGeneral.InstantiateObject<ScoutTicketItem>(ListItem[0].gameObject, Container);
                ListItem.Add(newItem);
            }

            _ticketBlocks = new Dictionary<string, ScoutTicketItem>();

            // index is declared outside the loop so the next loop carries on from the first unused
            // slot.
            int index = 0;
            for (; index < itemSize; ++index)
            {
                ScoutTicketItem ticketBlock = ListItem[index];
                ConfTicketGacha ticket = null;
                // Slots past the ticket count get a null ticket and show as empty.
                if(index < ticketGachaList.Count)
                {
                    ticket = ticketGachaList[index];

                    string ticketCode = ticket.TicketID;
                    _ticketBlocks.Add(ticketCode, ticketBlock);
                }

                ticketBlock.gameObject.SetActive(true);
                ticketBlock.Show(ticket);
                // Fills the columns top to bottom: column = floor(index / 2) and row = index % 2.
                // For example, index 3 is placed at (263, -192).
                float posX = (Mathf.FloorToInt(index / 2f) * ItemWidth);
                float posY = -(index % 2) * ItemHeight;
                ticketBlock.transform.localPosition = new Vector3(posX, posY, 0f);
            }

            // Hides any existing slots beyond the needed count.
            for (; index < ListItem.Count; ++index)
            {
                ListItem[index].gameObject.SetActive(false);
            }

            // The width is at least 822. For example, eight slots make four columns, which is
            // 1052; six slots make three columns, which is 789, so the width becomes 822.
            Widget.width = Mathf.Max(ContainerWidth, Mathf.CeilToInt((float)itemSize / 2) * ItemWidth);
            Scroll.ResetPosition();
        }

        /// <summary>
        /// Needs Initialize to have run first, and every ticket ID in the list must have been in it
        /// then, because the dictionary lookup has no fallback.
        /// </summary>
        public void Refresh()
        {
            List<ConfTicketGacha> ticketGachaList = SystemDynamic.GetInstance().TicketGacha;

            foreach (var ticket in ticketGachaList)
            {
                _ticketBlocks[ticket.TicketID].Refresh();
            }
        }

    }
}
