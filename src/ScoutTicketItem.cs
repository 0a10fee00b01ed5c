/*
 * One ticket slot in the scout ticket grid. It shows an empty state or a ticket's picture and
 * owned count, dims the slot and disables the button when none are owned, and on click checks team
 * space before asking ScoutScreen to use the ticket.
 */
using UnityEngine;

namespace TELVILIO
{
    public class ScoutTicketItem : MonoBehaviour
    {
        public ButtonTELVILIO ButtonAction = null;
        public GameObject BlockTicket = null;
        public GameObject BlockEmpty = null;
        public UITexture TextureTicket = null;
        public UILabel LabelTicket = null;
        public GameObject BlockOverlay = null;

        /// <summary>
        /// A null ticket marks the slot as empty.
        /// </summary>
        private ConfTicketGacha _ticket = null;

        void Awake()
        {
            // Binds the click handler once; Show can change the ticket afterwards without
            // rebinding.
            EventDelegate.Set(ButtonAction.OnFinished, UseTicket);
        }

        public void Show(ConfTicketGacha ticket)
        {
            _ticket = ticket;

            // An empty slot disables the button. For a ticket, Refresh sets the button state from
            // the count.
            if (ticket == null)
            {
                ButtonAction.isEnabled = false;
                BlockTicket.SetActive(false);
                BlockEmpty.SetActive(true);
            }
            else
            {
                BlockTicket.SetActive(true);
                BlockEmpty.SetActive(false);

                UtilImage.SetTicketInfo(TextureTicket, ticket.TicketID);

                Refresh();
            }
        }

        /// <summary>
        /// Shows the inventory count, for example "x2". The overlay is shown, and the button
        /// disabled, when the count is zero. Does nothing for an empty slot.
        /// </summary>
        public void Refresh()
        {
            if (_ticket != null)
            {
                ConfTicketGacha ticket = _ticket;
                UserInventoryData inventoryData = SelfUserData.GetInstance().UserInventory;

                string ticketID = ticket.TicketID;
                int value = SelfUserData.GetInstance().UserInventory.GetTicketCount(ticketID);
                LabelTicket.text = string.Format("x{0}", value);

                bool hasTicket = inventoryData.GetTicketCount(ticketID) > 0;
                BlockOverlay.SetActive(!hasTicket);
                ButtonAction.isEnabled = hasTicket;
            }
        }

        /// <summary>
        /// Refuses the pull if the team would go over capacity; for example, 48 members plus a pull
        /// of 5 is 53, which exceeds 50, so a popup is shown instead.
        /// </summary>
        private void UseTicket()
        {
            SelfUserCharData charData = SelfUserData.GetInstance().UserCharData;
            int lackMembers = charData.Team.Members.Count + _ticket.PullCount;
            if (charData.Team.MaxMembers < lackMembers)
            {
                GeneralPopUpConfirmation.ShowInformation("Member Full", "Please clear up space before recruiting new player");
                return;
            }

            // Registers this method so BuyAgain repeats the same capacity check and ticket.
            ScoutScreen.GetInstance().SetAgain(UseTicket);
            ScoutScreen.GetInstance().UseTicket(_ticket);
        }
    }
}
