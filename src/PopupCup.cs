/*
 * Shows the current user's cups for today as tabs, with details and with a footer that depends on
 * whether the selected cup is upcoming, live or closed. It also offers actions to join, play or
 * re-enter a cup. ShowCupSelection loads the cup definitions, sets up the tab buttons and
 * countdown timers, and selects a starting tab. OnCupSelected, the callback given to each tab,
 * stores the index and calls RefreshSelectedCupInformation, which redraws the details, the footer
 * and the tab. When a timer expires, OnCupTimerEnd runs and may play the cup opening animation,
 * deferring it while the gallery or tree subpopup is open.
 */
using UnityEngine;
using TSecond = System.Int32;


namespace TELVILIO {

    /// <summary>
    /// Popup that shows today's cups of the user's category and lets the user join, play or re-enter them.
    /// </summary>
    public class PopupCup : SimpleExtendPopup<PopupCup> {

        [Header("Header")]
        [SerializeField] private UILabel _headerLabel;
        [SerializeField] private UILabel _headerInfoLabel;

        [Header("Tabs")]
        [SerializeField] private ButtonCupSelection[] _headerCupButtons;


        [Header("Content")]
        [SerializeField] private BlockCupInformation _cupInfo;
        
        [Header("Footer")]
        [SerializeField] private GameObject _objectCupTree;
        [SerializeField] private GameObject _objectCupTreePrevious;
        [SerializeField] private BlockCupPlay _blockCupPlayButtons;
        [SerializeField] private UILabel _labelCupTimeInformation;

		[Header("Timer")]
		[SerializeField] private CountdownTimer _timer;

        private GameObject _objectCupPlayButtons;
        private GameObject _objectCupTimeInformation;


        /// <summary>
        /// Parallel to _userCup.CupList and to the first entries of _headerCupButtons: index i is
        /// the same cup in all three.
        /// </summary>
        private GameCup[] _gameCups;
        private UserCup _userCup;
        /// <summary>
        /// Index into _gameCups and _headerCupButtons of the cup shown in detail; every action
        /// reads it, and it is assigned only in OnCupSelected.
        /// </summary>
        private int _selectedCupIndex;

        /// <summary>
        /// True while the gallery or tree subpopup is open. A cup opening that arrives during that
        /// time is deferred through _isOpeningDelayed and played on return.
        /// </summary>
        private bool _isOnSubMenu;
        private bool _isOpeningDelayed;



        #region General
        public static void ShowPopupCupSelection(EventDelegate.Callback onClose) {
            var popup = ScreenShowPopup("Prefab UI/Popup Cup");
            popup.ShowCupSelection(onClose);
        }

        private void Awake() {
            _objectCupPlayButtons = _blockCupPlayButtons.gameObject;
            _objectCupTimeInformation = _labelCupTimeInformation.gameObject;
        }

        public void ShowCupSelection(EventDelegate.Callback onClose) {
            OnClose = onClose;

            _userCup = SelfUserData.GetInstance().UserCup;

            // Game Cup Setup
            _gameCups = new GameCup[_userCup.CupList.Length];
            for (int i = 0; i < _gameCups.Length; i++) {
                _gameCups[i] = BaseCollectionSystem<CollectionCup, GameCup>.GetInstance().GetData(_userCup.CupList[i].CupID);
            }


            DisplayCupsHeader(_userCup.CupCode);

            // Cup Buttons Setup
            for (int i = 0; i < _headerCupButtons.Length; i++) {
                if (i < _gameCups.Length) {
                    _headerCupButtons[i].SetupView(_gameCups[i], OnCupSelected);
                    _headerCupButtons[i].Deselect();
                }
                else {
                    _headerCupButtons[i].gameObject.SetActive(false);
                }
            }

			// Clears timers left from any earlier display before subscribing new ones, which are
			// keyed by cup ID.
			_timer.StopAllSubscriptions();
			TSecond time = UtilTime.GetCurrentTimestamp();
            for (int i = 0; i < _gameCups.Length; i++) {
                string cupID = _gameCups[i].CupID;
                // Upcoming cups count down to their start and update their tab label each tick.
                // Live cups count down to their end with no label update. Both kinds call
                // OnCupTimerEnd when they finish.
                if (UtilCup.IsCupUpcoming(cupID, time)) {
                    var cupList = _userCup.GetCupList(cupID);
                    if (cupList != null) {
                        _timer.Subscribe(	_gameCups[i].CupID, 
											cupList.TimeStart,
											UtilTime.TimeLeftFormat.TIMELEFT_HOUR_OR_MINUTE_OR_SECOND,
											_headerCupButtons[i].UpdateTimerLabel,
											OnCupTimerEnd);
                    }
                }
                else if (UtilCup.IsCupLive(cupID, time)) {
                    var cupList = _userCup.GetCupList(cupID);
                    if (cupList != null) {
						_timer.Subscribe(	_gameCups[i].CupID,
											cupList.TimeEnd,
											UtilTime.TimeLeftFormat.TIMELEFT_HOUR_OR_MINUTE_OR_SECOND,
											null,
											OnCupTimerEnd);
                    }
                }
            }

			// Picks the first live or upcoming cup. If there is none, the counter rises by one per
			// cup and ends on the last cup: with three closed cups it goes -1, 0, 1, 2.
			int cupSelectionIdx = -1;
			for (int i = 0; i < _gameCups.Length; i++) {
				string cupID = _gameCups[i].CupID;
				if (UtilCup.IsCupLive(cupID, time) ||
					UtilCup.IsCupUpcoming(cupID, time)) {
					cupSelectionIdx = i;
					break;
				}
				cupSelectionIdx++;
			}
			cupSelectionIdx = Mathf.Clamp(cupSelectionIdx, 0, _gameCups.Length);

            _headerCupButtons[cupSelectionIdx].Select();
        }

        /// <summary>
        /// Only logs an error; callers continue after it.
        /// </summary>
        private void CheckSelectedCup() {
            if (_selectedCupIndex == -1) {
                Debug.LogError("[PopupCup] There is no cup selected but we're trying to do action that need it.");
            }
        }

        /// <summary>
        /// If an opening is needed while a subpopup is open, the opening is remembered and only the
        /// refresh runs now. Otherwise the opening plays first and the refresh runs as its
        /// callback.
        /// </summary>
        private void OnCupTimerEnd(string timerID) {
			bool isCupOpen = UtilCup.IsCupOpeningNeeded();
			if (_isOnSubMenu) {
				if (isCupOpen) {
					_isOpeningDelayed = true;
					isCupOpen = false;
				}
			}
			if (isCupOpen) {
				ShowCupOpening(() => RefreshCupSelection(timerID));
			} else {
				RefreshCupSelection(timerID);
			}
        }

		/// <summary>
		/// Records the live cup as seen and clears the deferred flag, so a later ReturnFromSubMenu
		/// does not play it again.
		/// </summary>
		private void ShowCupOpening(EventDelegate.Callback onAfterOpening) {
			string cupID = UtilCup.GetLiveCup();
			PopupCupLiveAnimation.ShowPopupLive(cupID, onAfterOpening);
            BasePersistenceSystem<UserDataPersistenceSystem>.GetInstance().GeneralData.SaveLastSeenCupOpening(cupID);
			_isOpeningDelayed = false;
		}

        /// <summary>
        /// The triggering ID only decides whether to redraw. If the expired timer belongs to any
        /// cup here, the details refresh for the currently selected cup. Every tab is updated
        /// regardless.
        /// </summary>
        private void RefreshCupSelection(string triggeringCupID) {
            int cupIndex = -1;
            for (int i = 0; i < _gameCups.Length; i++) {
                if (_gameCups[i].CupID.Equals(triggeringCupID)) {
                    cupIndex = i;
                    break;
                }
            }

            if (cupIndex != -1) {
                RefreshSelectedCupInformation();
            }
            UpdateHeaderButtons();
        }

        /// <summary>
        /// Deselects every active tab bound to another cup and takes the index of the matching one.
        /// Hidden tabs are skipped, and if no tab matches, the previous selection and display stay
        /// as they were.
        /// </summary>
        private void OnCupSelected(string cupID) {
            int selectedIndex = -1;
            for (int i = 0; i < _headerCupButtons.Length; i++) {
                ButtonCupSelection button = _headerCupButtons[i];
                if (button.gameObject.activeSelf) {
                    if (!button.BindedCupID.Equals(cupID)) {
                        button.Deselect();
                        continue;
                    }
                    selectedIndex = i;
                }
            }

            if (selectedIndex != -1) {
                _selectedCupIndex = selectedIndex;
                RefreshSelectedCupInformation();
            }
        }
        #endregion

        #region Header
        public void DisplayCupsHeader(string category) {
            _headerLabel.text = string.Format("{0} TOURNAMENTS", category);
            _headerInfoLabel.text = string.Format("You have been invited to play in the {0} cup category", category.ToLower());
        }
        #endregion

        #region Content
        /// <summary>
        /// Redraws in this order: details, then footer, then the tab at the same index.
        /// </summary>
        public void RefreshSelectedCupInformation() {
            CheckSelectedCup();
            DisplaySelectedCupInformation();
            DisplaySelectedCupPlayObject();
            UpdateSelectedHeaderButton();
        }

        private void DisplaySelectedCupInformation() {
            _cupInfo.UpdateView(_gameCups[_selectedCupIndex], _userCup);
        }
        #endregion

        #region Footer
        private void DisplaySelectedCupPlayObject() {
            string cupID = _gameCups[_selectedCupIndex].CupID;
            TSecond currentTimestamp = UtilTime.GetCurrentTimestamp();

            bool hasUserJoined = UtilCup.HasUserJoinedCup(cupID);
            bool isUserJoinedThisCup = UtilCup.IsUserJoinedCup(cupID);
            bool isCupClosed = UtilCup.IsCupClosed(cupID, currentTimestamp);
			bool isCupUpcoming = UtilCup.IsCupUpcoming(cupID, currentTimestamp);
            bool isCupLive = UtilCup.IsCupLive(cupID, currentTimestamp);
            bool isUserWonCup = UtilCup.IsUserWonCup(cupID);

            bool isObjectCupTreeActive = false;
            if (hasUserJoined) {
                if (isCupLive || isCupClosed) {
                    // Show tree button (progress) if the user has joined the cup
                    // and the cup is live or closed.
                    isObjectCupTreeActive = true;
                }
            }
            _objectCupTree.SetActive(isObjectCupTreeActive);

			// If the cup is still live and the user has joined but is out of it, show the tree of progress
            bool isObjectCupTreePreviousActive = isObjectCupTreeActive && (isCupLive && hasUserJoined && !isUserJoinedThisCup ?
				true :
				// Similarly with is active, if the cup is closed and the user has joined before, show the tree of progress
				(isUserWonCup ? true : isCupClosed && hasUserJoined));
            _objectCupTreePrevious.SetActive(isObjectCupTreePreviousActive);


			// The footer countdown uses one fixed ID, so stopping it here keeps a previously
			// selected upcoming cup from writing into the label.
			_timer.StopSubscribe("CupFooter");
            _objectCupPlayButtons.SetActive(isCupLive);
            _objectCupTimeInformation.SetActive(!isCupLive);

			// If none of the live, upcoming or closed states holds, the time label is shown with
			// whatever text it held before.
			if (isCupLive) {
                // Show the play, autoplayer, and reenter buttons
                UserCupProgress userCupProgress;
                // When there is no progress entry, userCupProgress stays null and is passed on as
                // null.
                _userCup.CupProgress.TryGetValue(cupID, out userCupProgress);
                _blockCupPlayButtons.UpdateView(_gameCups[_selectedCupIndex], userCupProgress);
            }
			else if (isCupUpcoming) {
                SubscribeUpcomingTimer();
            }
			else if (isCupClosed) {
                DisplayCupTimeInformationFinished();
            }
        }


        /// <summary>
        /// Counts down to the cup start in hour-minute-second format and rewrites the footer label
        /// each tick. There is no end callback; expiry is left to the per-cup timer set in
        /// ShowCupSelection.
        /// </summary>
        private void SubscribeUpcomingTimer() {
            var cupList = _userCup.GetCupList(_gameCups[_selectedCupIndex].CupID);
			_timer.Subscribe(	"CupFooter",
								cupList.TimeStart,
								UtilTime.TimeLeftFormat.TIMELEFT_HOUR_MINUTE_SECOND,
								DisplayCupTimeInformationUpcoming,
								null);
		}

        private void DisplayCupTimeInformationUpcoming(string timeLeft) {
            string cupName = _gameCups[_selectedCupIndex].Name;
            DisplayCupTimeInformation(string.Format("{0} will open in {1}", cupName, timeLeft));
            UtilColor.SetCupTimeInformationColor(_labelCupTimeInformation, true);
        }

        private void DisplayCupTimeInformationFinished() {
            DisplayCupTimeInformation("This cup is over already");
            UtilColor.SetCupTimeInformationColor(_labelCupTimeInformation, false);
        }

        private void DisplayCupTimeInformation(string info) {
            _labelCupTimeInformation.text = info;
        }
        #endregion

        #region Buttons
        private void UpdateSelectedHeaderButton() {
            _headerCupButtons[_selectedCupIndex].UpdateView();
        }

        private void UpdateHeaderButtons() {
            for (int i = 0; i < _gameCups.Length; i++) {
                _headerCupButtons[i].UpdateView();
            }
        }

        /// <summary>
        /// Reads the win count from the cup's progress entry and opens team setup. The popup closes
        /// only if MatchRoomManager.IsReady when setup invokes its callback.
        /// </summary>
        public void PlayCup() {
            CheckSelectedCup();

            string cupID = _gameCups[_selectedCupIndex].CupID;
            int currentCupMatchWin = _userCup.CupProgress[cupID].MatchWin;
            PopupTeamSetup.ShowPopupCupSetup(cupID, currentCupMatchWin, () => {
                if (MatchRoomManager.IsReady) {
                    Close();
                }
            });
        }

        /// <summary>
        /// Local state changes only inside the request callback: the cup is marked joined, the view
        /// is redrawn, and then play starts.
        /// </summary>
        public void JoinCup() {
            CheckSelectedCup();

            string cupID = _gameCups[_selectedCupIndex].CupID;
            CompetitionRequestHandler.JoinCupRequest(cupID, () => {
                _userCup.Join(cupID);
                RefreshSelectedCupInformation();
                PlayCup();
            });
        }

        public void RejoinCup() {
            CheckSelectedCup();

            var cupSystemData = BaseInstanceSystem<SystemStatic>.GetInstance().Cup;
            var charData = SelfUserData.GetInstance().UserCharData;
            string cupID = _gameCups[_selectedCupIndex].CupID;

            UserCupProgress userCupProgress = null;
            _userCup.CupProgress.TryGetValue(cupID, out userCupProgress);

            if (userCupProgress == null) {
                Debug.LogError("[PopupCup] Trying to rejoin a cup that doesn't progressed yet.");
                return;
            }

            // The re-entry price comes from RejoinCost by entry count, capped at the last entry.
            // With three costs, EntryCount 1 picks index 1 and EntryCount 5 picks index 2.
            int index = Mathf.Clamp(userCupProgress.EntryCount, 0, cupSystemData.RejoinCost.Length - 1);
            int value = cupSystemData.RejoinCost[index];

            var rejoinPrice = new BasePrice { Type = "Gems", Value = value };
            // A price the user cannot afford shows the shortage popup. A positive price asks for
            // confirmation first, and a zero price re-enters at once.
            if (!charData.CheckPrice(rejoinPrice)) {
                GeneralPopUpConfirmation.ShowCostNotEnough(rejoinPrice.Type);
            }
            else {
                if (rejoinPrice.Value > 0) {
                    string cupName = _gameCups[_selectedCupIndex].Name;
                    string title = string.Format("{0} Re-Entry", cupName);
                    string message = string.Format("Do you want to reenter {0} for [c][ff447f]{1} {2}[-][/c]?", cupName, rejoinPrice.Value, rejoinPrice.Type);
                    GeneralPopUpConfirmation.ShowConfirmation(title, message, "Yes", "No",
                        () => Rejoin(cupID, rejoinPrice), null);
                }
                else {
                    Rejoin(cupID, rejoinPrice);
                }
            }
        }

        /// <summary>
        /// Inside the request callback, the local cup state is updated and the gem price is applied
        /// through ModifyPrice. The view is then redrawn before play starts.
        /// </summary>
        private void Rejoin(string cupID, BasePrice rejoinPrice) {
            CompetitionRequestHandler.RejoinCupRequest(cupID, () => {
                _userCup.Rejoin(_gameCups[_selectedCupIndex].CupID);
                SelfUserData.GetInstance().UserCharData.ModifyPrice(rejoinPrice);

                RefreshSelectedCupInformation();
                PlayCup();
            });
        }
        #endregion

        #region Popup Subscreen
        public void ShowCupGallery() {
            EnterSubMenu();
            PopupCupGallery.ShowPopupGallery(() => ReturnFromSubMenu());
        }

        /// <summary>
        /// The tree uses matches won as progress and the cup's match count as size. isLost holds
        /// when HasUserJoinedCup is true but IsUserJoinedCup is false.
        /// </summary>
        public void ShowCupTree() {
            CheckSelectedCup();

            EnterSubMenu();
            string cupID = _gameCups[_selectedCupIndex].CupID;

            int currentTree = _userCup.GetMatchWon(cupID);
            int totalTree = _gameCups[_selectedCupIndex].MatchCount;

            bool isLost = UtilCup.HasUserJoinedCup(cupID) && !UtilCup.IsUserJoinedCup(cupID);
            PopupCupTree.ShowPopupCupTreeProgress(totalTree, currentTree, isLost, () => {
                ReturnFromSubMenu();
            });
        }

        private void EnterSubMenu() {
            _isOnSubMenu = true;
        }

        /// <summary>
        /// A cup opening deferred by OnCupTimerEnd plays here with no follow-up callback, so no
        /// RefreshCupSelection runs after it.
        /// </summary>
        private void ReturnFromSubMenu() {
            _isOnSubMenu = false;

            // If we're awaiting the cup to open from timer, start the process.
            if (_isOpeningDelayed) {
                ShowCupOpening(null);
            }
        }
        #endregion
    }
}
