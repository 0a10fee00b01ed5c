/*
 * Runs the scout screen. It has three tabs (premium, normal and ticket), one visible at a time, a
 * header with currencies and team size, and per-frame countdowns to the next free premium and
 * normal draw. PrepareScreen wires the tabs and builds _scoutItems, which maps each shop code to
 * the tab that sells it so a purchase can refresh that tab. Buy and UseTicket send a request
 * through GachaRequestHandler. The callback adds the new players to the local user data, shows
 * them in _getPlayer, and then refreshes the header, the free-draw state and the tab. SetAgain
 * stores a callback that BuyAgain repeats.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace TELVILIO
{
    public class ScoutScreen : BaseExtendScreen<ScoutScreen>
    {
        /// <summary>
        /// Selects which tab Activate makes visible.
        /// </summary>
        public enum ContentType
        {
            Premium,
            Normal,
            Ticket,
        }

        public const int PanelGetPlayer = 1;

        [Header("Header")]
        [SerializeField] private ButtonTELVILIO _buttonBack = null;
        [SerializeField] private UILabel _labelMember = null;
        [SerializeField] private UILabel _labelGCash = null;
        [SerializeField] private UILabel _labelGems = null;
        [SerializeField] private UILabel _labelBCoins = null;
        [Header("Header Tooltip")]
        [SerializeField] private ButtonTELVILIO _buttonMemberTooltip = null;
        [SerializeField] private UIWidget _widgetMemberTooltip = null;
        [Header("Content")]
        [SerializeField] private ScoutPlayer _scoutPremium;
        [SerializeField] private ScoutPlayer _scoutNormal;
        [SerializeField] private ScoutTicket _scoutTicket;
        [SerializeField] private ButtonTELVILIO _buttonPremium;
        [SerializeField] private ButtonTELVILIO _buttonNormal;
        [SerializeField] private ButtonTELVILIO _buttonTicket;
        [SerializeField] private UILabel _labelNextFreePremium;
        [SerializeField] private UILabel _labelNextFreeNormal;
        [SerializeField] private GameObject _blockFreePremium;
        [SerializeField] private GameObject _blockFreeNormal;
        [Header("Gacha Sequence")]
        [SerializeField] private PanelGetPlayer _getPlayer;

        /// <summary>
        /// Set by SetAgain and invoked by BuyAgain; it stays null until SetAgain is called.
        /// </summary>
        private Action _actionAgain = null;
        /// <summary>
        /// Both premium shop codes map to the same premium tab, and "LocalSingle" maps to the
        /// normal tab.
        /// </summary>
        private Dictionary<string, ScoutContent> _scoutItems = null;
        /// <summary>
        /// True once the local free draw is available. UpdateFreeDraw stops checking it and stops
        /// the countdown until AdjustFreeDraw recomputes it.
        /// </summary>
        private bool _freeGachaLocal = false;
        private bool _freeGachaPremium = false;
        /// <summary>
        /// Keeps Update from running UpdateFreeDraw until PrepareScreen has finished.
        /// </summary>
        private bool _ready = false;

        public override void PrepareScreen()
        {
            base.PrepareScreen();
            AdjustHeader();

            // Gives each tab its single and multi shop codes. The normal tab has no multi code, so
            // it gets an empty string.
            _scoutPremium.Initialize("PremiumSingle", "PremiumMulti");
            _scoutNormal.Initialize("LocalSingle", string.Empty);
            _scoutTicket.Initialize();
            _scoutItems = new Dictionary<string, ScoutContent>();
            _scoutItems.Add("PremiumSingle", _scoutPremium);
            _scoutItems.Add("PremiumMulti", _scoutPremium);
            _scoutItems.Add("LocalSingle", _scoutNormal);

            EventDelegate.Set(_buttonBack.OnFinished, GoToHomeScreen);
            EventDelegate.Set(_buttonMemberTooltip.OnFinished,     		delegate()
                {
                    UtilInfo.ShowMemberCapacityTooltip();
                }
            );
            EventDelegate.Set(_buttonPremium.OnFinished, ActivatePremium);
            EventDelegate.Set(_buttonNormal.OnFinished, ActivateNormal);
            EventDelegate.Set(_buttonTicket.OnFinished, ActivateTicket);
            // Starts on the premium tab.
            ActivatePremium();

            // Runs after the tabs are initialized so their free state and labels are set on first
            // show.
            AdjustFreeDraw();

            TutorialManager.HandleTutorialUI(6, _scoutPremium.BuySingle);

            _ready = true;
        }

        private void Update()
        {
            if (_ready)
            {
                UpdateFreeDraw();
            }
        }

        /// <summary>
        /// Recomputes both free flags from the current time and updates the labels and free blocks.
        /// While tutorial 6 is active, both draws count as free, and the countdowns and free blocks
        /// are hidden.
        /// </summary>
        private void AdjustFreeDraw()
        {
            int currentTimeStamp = UtilTime.GetCurrentTimestamp();
            SelfUserCharData charData = SelfUserData.GetInstance().UserCharData;

            var isInTutorialContent = TutorialManager.IsInTutorial(6);
            if (isInTutorialContent)
            {
	            _freeGachaLocal = true;
    	        _freeGachaPremium = true;

                _labelNextFreeNormal.gameObject.SetActive(false);
                _labelNextFreePremium.gameObject.SetActive(false);
                _blockFreeNormal.SetActive(false);
                _blockFreePremium.SetActive(false);
            }
            else
            {
	            _freeGachaLocal = charData.IsFreeGachaAvailable(currentTimeStamp, "LocalSingle");
    	        _freeGachaPremium = charData.IsFreeGachaAvailable(currentTimeStamp, "PremiumSingle");

                _labelNextFreeNormal.gameObject.SetActive(! _freeGachaLocal);
                _labelNextFreePremium.gameObject.SetActive(! _freeGachaPremium);
                _blockFreeNormal.SetActive(_freeGachaLocal);
                _blockFreePremium.SetActive(_freeGachaPremium);
            }

            // Fills the countdown text right away instead of waiting for the next frame.
            UpdateFreeDraw();
        }

        /// <summary>
        /// Runs every frame. For each draw not yet free, it either sees that the free draw has just
        /// become available or updates the countdown. When a draw becomes available, it hides the
        /// countdown, shows the free block and refreshes that tab so its button turns free.
        /// </summary>
        private void UpdateFreeDraw()
        {
            int currentTimeStamp = UtilTime.GetCurrentTimestamp();
            SelfUserCharData charData = SelfUserData.GetInstance().UserCharData;
            // Returns without changes if there is no character data.
            if (charData == null)
            {
                return;
            }
            var freeShopGacha = charData.AdditionalData.FreeShopGacha;

            if (! _freeGachaLocal)
            {
                if (charData.IsFreeGachaAvailable(currentTimeStamp, "LocalSingle"))
                {
                    _freeGachaLocal = true;
                    _labelNextFreeNormal.gameObject.SetActive(false);
                    _blockFreeNormal.SetActive(true);

                    _scoutNormal.Refresh();
                }
                else
                {
                    // Time left is the stored end timestamp minus now; for example, 7200 seconds
                    // is shown as two hours.
                    int leftTime = freeShopGacha["LocalSingle"] - currentTimeStamp;
                    _labelNextFreeNormal.text = UtilTime.GetFormattedTimeLeft(leftTime, UtilTime.TimeLeftFormat.TIMELEFT_HOUR_MINUTE_SECOND);
                }
            }

            if (! _freeGachaPremium)
            {
                if (charData.IsFreeGachaAvailable(currentTimeStamp, "PremiumSingle"))
                {
                    _freeGachaPremium = true;
                    _labelNextFreePremium.gameObject.SetActive(false);
                    _blockFreePremium.SetActive(true);

                    _scoutPremium.Refresh();
                }
                else
                {
                    int leftTime = freeShopGacha["PremiumSingle"] - currentTimeStamp;
                    _labelNextFreePremium.text = UtilTime.GetFormattedTimeLeft(leftTime, UtilTime.TimeLeftFormat.TIMELEFT_HOUR_MINUTE_SECOND);
                }
            }

        }

        private void ActivatePremium()
        {
            Activate(ContentType.Premium);
        }

        private void ActivateNormal()
        {
            Activate(ContentType.Normal);
        }

        private void ActivateTicket()
        {
            Activate(ContentType.Ticket);
        }

        /// <summary>
        /// Hides all three tabs and then shows the chosen one. The premium and normal tabs are
        /// refreshed when shown; the ticket tab is not.
        /// </summary>
        private void Activate(ContentType type)
        {
            _scoutPremium.gameObject.SetActive(false);
            _scoutNormal.gameObject.SetActive(false);
            _scoutTicket.gameObject.SetActive(false);

            switch (type)
            {
                case ContentType.Premium:
    				_scoutPremium.gameObject.SetActive(true);
    				_scoutPremium.Refresh();
                    break;
                case ContentType.Normal:
    				_scoutNormal.gameObject.SetActive(true);
    				_scoutNormal.Refresh();
                    break;
                case ContentType.Ticket:
    				_scoutTicket.gameObject.SetActive(true);
                    break;
            }
        }

        /// <summary>
        /// Writes the three currencies and the team size as members over capacity, for example
        /// "12/50".
        /// </summary>
        public void AdjustHeader()
        {
            SelfUserCharData charData = SelfUserData.GetInstance().UserCharData;

            _labelGCash.text = UtilGeneral.DisplayCurrency(charData.GCash);
            _labelGems.text = UtilGeneral.DisplayCurrency(charData.Gems);
            _labelBCoins.text = UtilGeneral.DisplayCurrency(charData.BCoins);
            _labelMember.text = string.Format("{0}/{1}", charData.Team.Members.Count, charData.Team.MaxMembers);

            // Re-anchors the tooltip widget after the header texts change.
            _widgetMemberTooltip.ResetAndUpdateAnchors();
        }

        public void GoToHomeScreen()
        {
            UtilScreen.ChangeScreen(EnumScreen.HomeScreen);
        }

        public void SetAgain(Action action)
        {
            _actionAgain = action;
        }

        /// <summary>
        /// Repeats the last action registered through SetAgain; ScoutTicketItem registers its own
        /// UseTicket there.
        /// </summary>
        public void BuyAgain()
        {
            _actionAgain();
        }

        /// <summary>
        /// Local data changes only inside the request callback. A free draw is recorded with
        /// ConsumeFreeGacha; otherwise the price is deducted.
        /// </summary>
        public void Buy(string shopCode, ConfShopGacha shopData, bool freeMode)
        {
            GachaRequestHandler.SendShopGachaRequest(shopCode, freeMode, newPlayerList =>
            {
                SelfUserData selfUserData = SelfUserData.GetInstance();
                SelfUserCharData charData = selfUserData.UserCharData;
                HomeAdditionalInfo homeAdditionalInfo = HomeAdditionalInfo.GetInstance();

                if (freeMode)
                {
                    charData.ConsumeFreeGacha(shopCode, shopData);
                }
                else
                {
                    charData.ModifyPrice(shopData.Price);
                }

                // Each new player is added to the user's player list, the team member IDs and the
                // home screen's gacha list.
                foreach (var data in newPlayerList)
                {
                    selfUserData.UserPlayerList.Add(data);
                    charData.Team.Members.Add(data.PlayerID);
                    homeAdditionalInfo.PlayerGachaList.Add(data.PlayerID);
                }
                UtilAchievement.RecruitTalent(newPlayerList.Count);

                // A shop draw passes shopData and no ticket.
                _getPlayer.Show(newPlayerList, shopData, null);

                AdjustHeader();
                // Recomputes the free-draw state so a free draw just used starts its countdown.
                AdjustFreeDraw();
                // shopCode must be one of the three codes added in PrepareScreen.
                _scoutItems[shopCode].Refresh();
            });
        }

        /// <summary>
        /// On success, removes one ticket from the local inventory, adds the players the same way
        /// as Buy, and shows them with the ticket instead of shop data.
        /// </summary>
        public void UseTicket(ConfTicketGacha ticket)
        {
            GachaRequestHandler.SendTicketGachaRequest(ticket.TicketID, newPlayerList =>
            {
                SelfUserData selfUserData = SelfUserData.GetInstance();
                SelfUserCharData charData = selfUserData.UserCharData;
                UserInventoryData inventoryData = selfUserData.UserInventory;
                HomeAdditionalInfo homeAdditionalInfo = HomeAdditionalInfo.GetInstance();

                inventoryData.ConsumeTicket(ticket.TicketID, 1);

                foreach (var data in newPlayerList)
                {
                    selfUserData.UserPlayerList.Add(data);
                    charData.Team.Members.Add(data.PlayerID);
                    homeAdditionalInfo.PlayerGachaList.Add(data.PlayerID);
                }
                UtilAchievement.RecruitTalent(newPlayerList.Count);

                _getPlayer.Show(newPlayerList, null, ticket);

                AdjustHeader();
                AdjustFreeDraw();
                _scoutTicket.Refresh();
            });
        }
    }
}
