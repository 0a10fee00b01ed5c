/*
 * Runs home-screen popups and server requests one at a time as a chain of callbacks, and keeps
 * IsBlocking true until the chain ends. Each public Show method stores a finish callback, resets
 * the progress index, fills _chainEvent and calls NextEvent. Each step must in the end call
 * NextEvent, either directly or as a popup's close callback, for the chain to move on. Match
 * rewards branch into sub-chains that meet again in SubChainLevelUp and end in CheckSessionBox.
 * _chainEvent, _chainProgress, _onFinished, _levelUpCallback and _boxRewardList are shared, so
 * starting a chain while another runs overwrites its state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
	public class HomeBlockingManager : MonoBehaviour
	{
		/// <summary>
		/// Home screen used for reward box data, Home.RewardList, the session reward bar and the
		/// controller behind the level-up request and stamina.
		/// </summary>
		public HomeScreen Home;

		/// <summary>
		/// Set true when a chain or level-up request starts, and false when NextEvent runs past the
		/// last step or when _levelUpCallback from SendPlayerLevelUpRequest fires.
		/// </summary>
		public bool IsBlocking { get; private set; }

		private SelfUserData _user;
		private HomeAdditionalInfo _addInfo;

		/// <summary>
		/// Steps of the current chain, run in order by NextEvent; _chainProgress is the index of
		/// the next one to run.
		/// </summary>
		private EventDelegate.Callback[] _chainEvent;
		private int _chainProgress;
		private EventDelegate.Callback _onFinished;
		/// <summary>
		/// Continuation run once the pending-exp and skill-up flow ends; CheckPendingExp and
		/// SendPlayerLevelUpRequest each replace it.
		/// </summary>
		private EventDelegate.Callback _levelUpCallback;

		/// <summary>
		/// Holds the cash reward returned by ShowPopupGetCash so that the popup's close handler can
		/// play the reward animation for it.
		/// </summary>
		private List<BaseReward> _boxRewardList;

		/// <summary>
		/// Caches the singletons that the chain steps read, so chains must not start before Awake
		/// has run.
		/// </summary>
		private void Awake()
		{
			_user = SelfUserData.GetInstance();
			_addInfo = HomeAdditionalInfo.GetInstance();
		}

		/// <summary>
		/// Startup chain; news comes first and CheckLastPopupShown last, because it clears the
		/// after-match flag that ChainMatchReward reads earlier.
		/// </summary>
		public void ShowInitialPopup(EventDelegate.Callback onFinished)
		{
			_onFinished = onFinished;

			_chainProgress = 0;
			IsBlocking = true;
			// the popup to be shown depends on the current situation
			_chainEvent = new EventDelegate.Callback[]
			{
                CheckNews, // news needs to be top priority
				CheckSeason,
				ChainPopupDailyLogin,
				CheckCupToday,
				ChainMatchReward,
				ChainPendingExp,
				ChainUpdateStamina,
                CheckLastPopupShown
			};

			NextEvent();
		}

		/// <summary>
		/// A one-step chain. The given call must end by calling NextEvent; that second call finds
		/// the index past the end, clears IsBlocking and runs onFinished.
		/// </summary>
		public void ShowCustomPopup(EventDelegate.Callback costumPopupCall, EventDelegate.Callback onFinished)
		{
			_onFinished = onFinished;

			_chainProgress = 0;
			IsBlocking = true;
			// the popup to be shown depends on the current situation
			_chainEvent = new EventDelegate.Callback[]
			{
				costumPopupCall
			};

			NextEvent();
		}

		public void ShowPopupProfile( OtherUserPlayerData playerData, EventDelegate.Callback onFinished )
		{
			ShowCustomPopup( () => {
				PopupProfileController.ShowPopup( playerData, PopupProfileController.PopupType.Profile, PopupProfileController.ProfileType.General, NextEvent );
			}, onFinished );
		}

		public void ShowAchievementPopup(EventDelegate.Callback onFinished)
		{
			ShowCustomPopup (()=>{
				AchievementRewardPopUp();
			}, onFinished);
		}

		public void ShowPopupTeam( ProfileUserCharData charData, EventDelegate.Callback onFinished )
		{
			ShowCustomPopup(()=>{
				PopupTeam.ShowTeam( charData, NextEvent );
			}, onFinished);
		}

		public void ShowMatchHistory()
		{
			ShowCustomPopup(()=>{
				PopupMatchHistory.ShowPopup( NextEvent );
			}, null);
		}

		public void ShowCurrentReward()
		{
			ShowCustomPopup(()=>{
				PopupCurrentReward.ShowPopup( NextEvent );
			}, null);
		}

		public void ShowPopupTeamSetup(EventDelegate.Callback onFinished)
		{
			ShowCustomPopup(()=>{
                PopupTeamSetup.ShowPopupRankedSetup( NextEvent );
			}, onFinished);
		}

        public void ShowPopupSettings()
        {
            ShowCustomPopup(() => {
                PopupSettings.ShowPopup(NextEvent);
            }, null);
        }

        public void ShowPopupAchievements()
        {
            ShowCustomPopup(() => {
                PopupAchievements.ShowPopup(NextEvent);
            }, null);
        }

        public void ShowPopupUnlockBox(int slotIdx, int timeLeft)
        {
            ShowCustomPopup(() => {
                PopupUnlockBox.ShowPopup(slotIdx, timeLeft, NextEvent);
            }, null);
        }

        public void ShowPopup15Days()
        {
            ShowCustomPopup(() =>
            {
                // ChainPopupDailyLogin uses this same ID to choose the fifteen-day popup; here the
                // status popup opens without checking whether a reward is available.
                string idDailyReward01 = "GR0001";
                ConfActiveDailyReward data = SystemDynamic.GetInstance().GetActiveDailyRewardById(idDailyReward01);
                PopUpFifteenClaimDailyRewards.ShowStatusPopup(data, NextEvent);
            }, null);
        }

		/// <summary>
		/// The chain step is a server request, and its completion callback moves the chain on.
		/// </summary>
		public void ChainUnlockBox(int slotIdx, EventDelegate.Callback callback)
		{
			ShowCustomPopup(()=>{
				UnlockBox(slotIdx);
			}, callback);
		}

        private void UnlockBox(int slotIdx)
        {
            PellanoRequestHandler.ActivateBoxRequest(slotIdx, NextEvent);
        }

         public void ShowPopupFreeGold(EventDelegate.Callback callback)
		{
			ShowCustomPopup(()=>{
				PopupOpenBox.ShowOpenFreeGems( NextEvent );
			}, callback);
		}

		public void ShowPopupChestFromDailyReward(string boxType, EventDelegate.Callback callback)
		{
			ShowCustomPopup(()=>{
				PopupOpenBox.ShowOpenChestFromDailyReward( boxType, NextEvent );
			}, callback);
		}

		/// <summary>
		/// The caller's onAnimationComplete gets a continuation. Only when the caller invokes it
		/// does the box close, the reward box data refresh, Home.RewardList show, and the chain
		/// move on after that popup closes.
		/// </summary>
		public void ShowPopupOpenChestAnimation(string boxType, Action<EventDelegate.Callback> onAnimationComplete, EventDelegate.Callback onFinished)
		{
			ShowCustomPopup( ()=>{
				PopupOpenBox.ShowOpenBoxAnimation(
					( sprite ) => {
						UtilImage.SetChestSprite(boxType, sprite);
					},
					( close ) => {
						onAnimationComplete(()=>{
							close();
							Home.SetRewardBoxDynamicData();
							PopupGetItem.ShowPopupMultiRewardItem(Home.RewardList, NextEvent);
							AnalyticManager.LogFunnelProgressCounter("funnel_dropchest", 1);
						});
					}
				);
			}, onFinished );
		}

        public void ShowPopupOpenSessionBox(EventDelegate.Callback callback)
        {
            ShowCustomPopup(() =>
            {
                PopupOpenBox.ShowOpenBoxAnimation(
                       (sprite) =>
                       {
                           // The sprite comes from the first SessionBox entry, so the inventory
                           // needs at least one session box when the animation asks for it.
                           var boxType = SelfUserData.GetInstance().UserInventory.SessionBox[0].BoxType;
                           UtilImage.SetSessionBoxSprite(boxType, sprite);
                       },
                       (close) =>
                       {
                           // The box closes and the chain moves on only after the server request
                           // to open the session box calls back.
                           PellanoRequestHandler.OpenSessionBox(
                               () =>
                               {
                                   close();
                                   NextEvent();
                               }
                               );
                       }
                   );
            }, callback);
        }

        public void ShowAdvanceChest(EventDelegate.Callback callback)
        {
            ShowCustomPopup(() => {
                PellanoRequestHandler.AdvanceChest(NextEvent);
            }, callback);
        }

        /// <summary>
        /// Like ShowCustomPopup, but the only step is ChainPendingExp, so pending experience is
        /// claimed and level-ups are shown.
        /// </summary>
        public void ShowClaimExp(EventDelegate.Callback onFinished = null)
        {
            _onFinished  = onFinished;

			_chainProgress = 0;
			IsBlocking = true;
			// the popup to be shown depends on the current situation
			_chainEvent = new EventDelegate.Callback[]
			{
				ChainPendingExp,
			};

			NextEvent();
        }

        public void ShowPellanoMilestone(int levelUpCount, EventDelegate.Callback onFinished)
        {
            ShowCustomPopup( () => {
                PopupPellanoMilestone.ShowPopup(levelUpCount, NextEvent);
            }, onFinished);
        }

        public void ShowPopupRankedPlay(EventDelegate.Callback onClose)
        {
            ShowCustomPopup( () => {
                PopupRankedPlay.ShowPopupRankedPlay(NextEvent);
            }, onClose);
        }

		public void ShowPopupCupLiveAnimation(string cupID, EventDelegate.Callback onClose)
		{
			ShowCustomPopup( () => {
				PopupCupLiveAnimation.ShowPopupLive(cupID, NextEvent);
			}, onClose);
		}

        public void ShowPopupCup(EventDelegate.Callback onClose)
        {
            ShowCustomPopup(() => {
                PopupCup.ShowPopupCupSelection(NextEvent);
            }, onClose);
        }

        /// <summary>
        /// Not a chain: _levelUpCallback clears IsBlocking once ShowSkillUp has shown every
        /// level-up. The delta is read as an argument before the controller resets its timer,
        /// applies its backup and makes a new one.
        /// </summary>
        public void SendPlayerLevelUpRequest()
        {
            var controller = this.Home.Controller;
            _levelUpCallback = () => { this.IsBlocking = false; };
            PellanoRequestHandler.SendPellanoSimulationRequest(controller.GetDelta(), ShowSkillUp);
			this.IsBlocking = true;
			controller.ResetTimer();
			controller.ApplyBackupToRealData();
			controller.CreateBackUpSimulation();
        }

		#region priority of popup to be shown
		/// <summary>
		/// The post-increment moves the index before the step runs, so a step that calls NextEvent
		/// at once reaches the following step. With 8 steps and _chainProgress at 8, the chain
		/// finishes instead.
		/// </summary>
		private void NextEvent()
		{            
			if(_chainProgress < _chainEvent.Length)
			{
				_chainEvent[_chainProgress++]();
			}
			else
			{
				IsBlocking = false;
				UtilGeneral.ExecuteCallback(ref _onFinished);
			}
		}

		/// <summary>
		/// Calls itself through the popup's close callback and shows one news item per pass. Each
		/// item is removed before its popup opens, and the chain moves on only once the list is
		/// empty.
		/// </summary>
		private void CheckNews()
		{
			if(_user.UserNews.Count == 0)
			{
				NextEvent();
				return;
			}

			GameNewsData newsData = _user.UserNews[0];
			_user.UserNews.RemoveAt(0);
			PopupNews.ShowNews(newsData, CheckNews);
		}

		private void CheckSeason()
		{
			if(_user.UserCharData.SeasonReward.Claimed)
			{
				NextEvent();
				return;
			}

			// The claim request goes on to ShowEndSeason, which moves the chain on whether or not
			// a reward came back.
			PellanoRequestHandler.ClaimSeasonRewardRequest( ShowEndSeason );
		}

		private void ShowEndSeason()
		{
			if(_addInfo.SeasonReward == null)
			{
				NextEvent();
				return;
			}

			// The highest seen MMR reward is saved as 1 when the popup closes. SeasonReward is
			// cleared right after the popup opens, so it is not shown a second time.
			PopupEndSeason.ShowPopup(_addInfo.SeasonReward, ()=>{

                BasePersistenceSystem<UserDataPersistenceSystem>.GetInstance().GeneralData.SaveHighestSeenMMRReward(1);
                NextEvent();
			});

			_addInfo.SeasonReward = null;
		}

		/// <summary>
		/// Comes back here after each claim's item popups, and moves on only when the tutorial
		/// check holds or no daily reward is available.
		/// </summary>
		private void ChainPopupDailyLogin()
		{
			Debug.Log("[HomeBlockingManager] Chain Daily Login");

            var charData = SelfUserData.GetInstance().UserCharData;
            if (TutorialManager.IsInTutorial((int)Tutorial.ProgressType.GetThreeStarterChars))
			{
				NextEvent();
				return;
			}

			var dailyRewardAvailable = charData.DailyRewardAvailable();
			if (dailyRewardAvailable.Count == 0) 
			{
				NextEvent();
				return;
			}

			var dailyRewardId = dailyRewardAvailable[0];
			var data = SystemDynamic.GetInstance().GetActiveDailyRewardById(dailyRewardId);
			// This ID picks the fifteen-day popup and any other ID picks the regular one; both
			// close into OnPopupDailyLoginFinished.
			if (dailyRewardId != "GR0001")
			{
				PopupClaimDailyRewards.ShowPopup(data, OnPopupDailyLoginFinished);
			}
			else
			{
				PopUpFifteenClaimDailyRewards.ShowPopup(data, OnPopupDailyLoginFinished);
			}
		}

		/// <summary>
		/// If this call sets the tutorial progress, box type CD0000 goes into slot 0 and is
		/// activated with the current time. A pending NewBoxType is cleared and its chest shown,
		/// which comes back here with the type now null, so the login items appear on the second
		/// pass.
		/// </summary>
		private void OnPopupDailyLoginFinished()
		{
			var addInfo = HomeAdditionalInfo.GetInstance();
			var newBoxType = addInfo.NewBoxType;
			var loginRewardList = addInfo.LoginRewardData;

            if (TutorialManager.SetTutorialProgress((int)Tutorial.ProgressType.NewDayCommon10thRegularLogin))
            {
                var inventory = _user.UserInventory.BoxSlot;
                const string boxType = "CD0000";
                const int boxIdx = 0;

                inventory.SetBoxSlot(boxIdx, boxType);
                _user.UserInventory.ActivateChest(boxIdx, UtilTime.GetCurrentTimestamp());
                Home.SetRewardBoxDynamicData();
            }

			if(newBoxType != null)
			{
				addInfo.NewBoxType = null;
				ShowPopupChestFromDailyReward(newBoxType, OnPopupDailyLoginFinished);
			}
			else
			{
                BaseExtendScreen<HomeScreen>.GetInstance().RewardAnimation.ShowAnimation(loginRewardList, null);
				// True only when the count is exactly 1; an empty list or two or more rewards use
				// the multi-item popup.
				if(loginRewardList.Count < 2 && loginRewardList.Count > 0)
				{
					PopupGetItem.ShowPopupSingleItem(loginRewardList[0], ChainPopupDailyLogin);
				}
				else
				{
					PopupGetItem.ShowPopupMultiRewardItem(loginRewardList, ChainPopupDailyLogin);
				}
			}
		}

        /// <summary>
        /// Shows the cup popup at most once per server day, and only while tutorial progress equals
        /// NoobCupTutorial and the Cup feature is unlocked. The timestamp is saved before the popup
        /// opens.
        /// </summary>
        private void CheckCupToday()
        {
            if (_user.UserCharData.Tutorial.Progress != (int)Tutorial.ProgressType.NoobCupTutorial)
            {
                NextEvent();
                return;
            }

            if (!_user.UserCharData.IsFeatureUnlocked("Cup"))
            {
                NextEvent();
                return;
            }

            var generalPersist = BasePersistenceSystem<UserDataPersistenceSystem>.GetInstance();
            int lastCup = generalPersist.GeneralData.LastTodayCupTimeStamp;
            int now = UtilTime.GetCurrentTimestamp();
            if (!UtilTime.IsSameDayServer(lastCup, now))
            {
                generalPersist.GeneralData.SaveTodayCupDisplayTimeStamp();
                PopupCupToday.ShowPopupToday(NextEvent);
            }
            else
            {
                NextEvent();
            }
        }

		/// <summary>
		/// Shows achievement rewards one by one. With an empty list it calls NextEvent, so the
		/// custom chain started by ShowAchievementPopup finishes.
		/// </summary>
		private void AchievementRewardPopUp()
		{
			List<BaseReward> popupRewards = HomeAdditionalInfo.GetInstance().AchievementRewardData;
			if(popupRewards.Count == 0) { NextEvent(); return; }
            BaseExtendScreen<HomeScreen>.GetInstance().RewardAnimation.ShowAnimation(popupRewards, null);
			BaseReward reward = popupRewards[0];
			popupRewards.RemoveAt(0);
			PopupGetItem.ShowPopupSingleItem(reward, AchievementRewardPopUp);
		}

		/// <summary>
		/// Match types other than Ranked, Cup and Mission call nothing further, which stalls
		/// the chain.
		/// </summary>
		private void ChainMatchReward()
		{
			if(!_addInfo.IsAfterMatch) 
			{
				NextEvent(); 
				return;
			}

			Debug.Log("[HomeBlockingManager] Chain Match Reward");

			if( _addInfo.LastMatchType == MatchRoomManager.MatchType.Ranked )
			{
				ChainRankedMatchReward();
			}
			else if( _addInfo.LastMatchType == MatchRoomManager.MatchType.Cup )
			{
				ChainCupMatchReward();
			}
            else if (_addInfo.LastMatchType == MatchRoomManager.MatchType.Mission)
            {
                ChainMissionReward();
            }
		}

		private void ChainRankedMatchReward()
		{
			CheckMMRChange();
		}

		/// <summary>
		/// When the popup closes, the current rank is compared with the highest rank seen. Example:
		/// highest 3, current 5 saves 5 and shows the 3-to-5 upgrade, then cash; current 3 goes
		/// straight to cash. MMRIncrease is zeroed once the popup opens.
		/// </summary>
		private void CheckMMRChange()
		{
			if( _addInfo.MMRIncrease == 0 )
			{
				CheckRankedCashIncrease();
				return;
			}
            PopupRankFluctuation.ShowPopup(() => {
                bool shouldPromote = false;
                var generalPersist = BasePersistenceSystem<UserDataPersistenceSystem>.GetInstance().GeneralData;
                var currentRank = SelfUserData.GetInstance().UserCharData.MMRData.Level;
                var highestRankSeenReward = generalPersist.HighestSeenMMRReward;
                shouldPromote = currentRank > highestRankSeenReward;
                if (shouldPromote)
                {
                    generalPersist.SaveHighestSeenMMRReward(currentRank);
                    PopupRankRewardUpgrade.ShowPopupUpgrade(highestRankSeenReward, currentRank, CheckRankedCashIncrease);
                }
                if (!shouldPromote)
                {
                    CheckRankedCashIncrease();
                }
            });
			_addInfo.MMRIncrease = 0;
		}

		private void CheckRankedCashIncrease()
		{
			// CashIncrease is read and zeroed before the popup opens, so a second pass skips to
			// SubChainLevelUp; the title and text depend on IsWinLastMatch.
			if( _addInfo.CashIncrease == 0 )
			{
				SubChainLevelUp();
				return;
			}
			int cashIncrease = _addInfo.CashIncrease;
			_addInfo.CashIncrease = 0;

			string title = string.Empty;
			string content = string.Empty;

			if(_addInfo.IsWinLastMatch){
				title = "You Got a Win Bonus!";
				content = "Congratulation for winning the last battle, enjoy your reward!";	
			}else{
				title = "Don't Lose Hope!";
				content = "Even if the result is not okay you are still rewarded with decent bonus.";
			}

			BaseReward popupReward = PopupGetItem.ShowPopupGetCash(cashIncrease, title, content, OnRankedMatchCashPopup);
			_boxRewardList = new List<BaseReward>();
			_boxRewardList.Add(popupReward);
		}

		private void OnRankedMatchCashPopup()
		{
			HomeScreen homeScreen = BaseExtendScreen<HomeScreen>.GetInstance();
			// The animation needs a HomeScreen instance, but the chain continues either way.
			if(homeScreen != null)
            {
                homeScreen.RewardAnimation.ShowAnimation(_boxRewardList, null);
            }

			SubChainLevelUp();
		}

        private void ChainMissionReward()
        {
            SubChainLevelUp();
        }

		private void ChainCupMatchReward()
		{
			CheckCupMatchCashIncrease();
		}

		/// <summary>
		/// Same pattern as the ranked cash popup with fixed participation text, then it goes on to
		/// CheckCupMatchResult.
		/// </summary>
		private void CheckCupMatchCashIncrease()
		{
			if( _addInfo.CashIncrease == 0 )
			{
				CheckCupMatchResult();
				return;
			}
			int cashIncrease = _addInfo.CashIncrease;
			_addInfo.CashIncrease = 0;

			string contentTitle = "You Got a Participation Bonus!";
			string contentSubtitle = "Regardless of the result, you are still" +
				" rewarded for playing in cup matches";

			BaseReward popupReward = PopupGetItem.ShowPopupGetCash(cashIncrease, contentTitle, contentSubtitle, OnCupMatchCashPopup);
			_boxRewardList = new List<BaseReward>();
			_boxRewardList.Add(popupReward);
		}

		private void OnCupMatchCashPopup()
		{
			HomeScreen homeScreen = BaseExtendScreen<HomeScreen>.GetInstance();
			if(homeScreen != null)
            {
                homeScreen.RewardAnimation.ShowAnimation(_boxRewardList, null);
            }

			CheckCupMatchResult();
		}

		/// <summary>
		/// Win with cup won clears IsWinCup and shows the win popup, then the cup reward. Win
		/// without the cup skips straight to level-ups. A loss shows the lost popup first.
		/// </summary>
		private void CheckCupMatchResult()
		{
			if( _addInfo.IsWinLastMatch )
			{
				if(_addInfo.IsWinCup)
				{
					_addInfo.IsWinCup = false;
					PopupCupResult.ShowPopupCupResultWin(
						_addInfo.CupID,
						CheckCupWinReward
					);
				}
				else
				{
					SubChainLevelUp();
				}
			}
			else
			{
				PopupCupResult.ShowPopupCupResultLost(
					_addInfo.CupID,
					SubChainLevelUp
				);
			}
		}

		private void CheckCupWinReward()
		{
			if(_addInfo.CupWinReward == null)
			{
				SubChainLevelUp();
				return;
			}

			var reward = _addInfo.CupWinReward;
			// isReward is true only for a Furniture reward whose item ID CollectionFurnitures
			// lacks; that case skips the item popup, and every other reward is shown.
			var isReward = false;
			if (reward.RewardType.Equals("Furniture"))
			{
				isReward = !CollectionFurnitures.GetInstance().HaveData(reward.ExtraData.ItemID);
			}

			if (isReward)
			{
				SubChainLevelUp();
			}
			else{
				PopupGetItem.ShowPopupSingleItem(
					reward,
					SubChainLevelUp
				);
			}
		}

        /// <summary>
        /// Shared tail of every match-reward branch: pending exp, then expired weapons, then the
        /// new reward box, then the session bar, which finally calls NextEvent.
        /// </summary>
        private void SubChainLevelUp()
        {
            Debug.Log("[HomeBlockingManager] Chain Level Up");

            CheckPendingExp(CheckWeaponExpired);
        }

        /// <summary>
        /// Shows one popup per expired weapon and calls itself again on close. The list is set to
        /// null once emptied, so the null check ends the loop.
        /// </summary>
        private void CheckWeaponExpired()
        {
            if(_addInfo.ExpiredPlayerWeapon == null)
            {
                CheckGetRewardBox();
                return;
            }
            KeyValuePair<string, UserInventoryData.InventoryWeapon> data = _addInfo.ExpiredPlayerWeapon[0];
            _addInfo.ExpiredPlayerWeapon.RemoveAt(0);
            if(_addInfo.ExpiredPlayerWeapon.Count == 0)
            {
                _addInfo.ExpiredPlayerWeapon = null;
            }
            string playerID = data.Key;
            string weaponID = data.Value.WeaponID;
            PopupWeaponExpired.ShowPopup(weaponID, playerID, CheckWeaponExpired);
        }

		private void CheckGetRewardBox()
        {
            // IsNullOrEmpty is needed because this method resets the field to empty, while
            // OnPopupDailyLoginFinished resets it to null.
            if (string.IsNullOrEmpty(_addInfo.NewBoxType)) 
			{
				CheckSessionBox();
				return;
			}

			string boxType = _addInfo.NewBoxType;
			int boxIdx = _addInfo.NewBoxIdx;

			// The box goes into the slot before the popup opens, so the inventory holds it even
			// before the popup is closed.
			_user.UserInventory.BoxSlot.SetBoxSlot(boxIdx, boxType);
			_addInfo.NewBoxType = string.Empty;
			PopupGetRewardBox.ShowPopup( boxType, CheckSessionBox );
		}

        private void CheckSessionBox()
        {
            Debug.Log("[HomeBlockingManager] Check Session Box");
            if (_addInfo.BarCountIncrease == 0)
            {
                NextEvent();
                return;
            }

			// The bar animates from the initial value to initial plus increase, for example 2 + 3
			// = 5. The increase then becomes 0 and the initial value -1, so the next pass skips
			// the animation.
			var startValue = _addInfo.BarCountInitial;
			var endValue = startValue + _addInfo.BarCountIncrease;
            _addInfo.BarCountIncrease = 0;
			_addInfo.BarCountInitial = -1;

			Debug.Log(string.Format(
				"[HomeBlockingManager] Start Value {0} End Value {1}",
				startValue,
				endValue
			));

            Home.SessionReward.PlayAnimationBar(startValue, endValue, null);
            // The chain moves on at once; the bar animation has a null callback and is not
            // awaited.
            NextEvent();
        }

		private void ChainPendingExp()
		{
			Debug.Log("[HomeBlockingManager] Chain Pending Exp");
			CheckPendingExp(NextEvent);
		}

        /// <summary>
        /// Saves the continuation first, because ShowSkillUp runs it after the server's claim
        /// response. If no player can level up, the request is skipped and the continuation runs at
        /// once.
        /// </summary>
        private void CheckPendingExp(EventDelegate.Callback callback)
        {
            _levelUpCallback = callback;
            List<string> playerIDs = new List<string>();
            foreach (SelfUserPlayerData playerData in _user.UserPlayerList)
            {
                if (playerData.CanLevelUp())
                    playerIDs.Add(playerData.PlayerID);
            }

            if (playerIDs.Count == 0)
            {
                UtilGeneral.ExecuteCallback(ref _levelUpCallback);
                return;
            }

            PellanoRequestHandler.SendPellanoClaimPendingExp(playerIDs, ShowSkillUp);
        }

        /// <summary>
        /// Takes one simulated level-up per pass and pairs it with the player's current data. The
        /// list is set to null when emptied, and the next pass runs one frame after the popup
        /// closes; a null list ends the loop by running _levelUpCallback.
        /// </summary>
        private void ShowSkillUp()
        {
            if(_addInfo.LevelUpPlayerList == null) {
                UtilGeneral.ExecuteCallback(ref _levelUpCallback);
                return;
            }
            SelfUserData userData = SelfUserData.GetInstance();
            var simulationData = _addInfo.LevelUpPlayerList[0];
            var currentData = userData.GetPlayer(simulationData.PlayerID);
            _addInfo.LevelUpPlayerList.RemoveAt(0);
            if (_addInfo.LevelUpPlayerList.Count == 0)
            {
                _addInfo.LevelUpPlayerList = null;
            }
            PopupSkillUp.ShowBatch(currentData, simulationData, () => {
                UtilGeneral.RunWithOneFrameDelay(ShowSkillUp);
            });
        }

		private void ChainUpdateStamina()
		{
			Debug.Log("Chain Update Stamina");
			var userPersisten = BasePersistenceSystem<UserDataPersistenceSystem>.GetInstance();
			var lastSyncPellano = userPersisten.Pellano.LastSyncTimestamp;
			var lastSyncStamina = lastSyncPellano;
			var currentTimestamp = UtilTime.GetCurrentTimestamp();
			var generalData = BaseInstanceSystem<SystemStatic>.GetInstance().General;

			//  First of all we need to apply offline recovery stamina
			var deltaOfflineTime = currentTimestamp - lastSyncStamina;
			var offlineStaminaRecovery = 0;
			if(deltaOfflineTime >= generalData.MinStaminaTime) {
				offlineStaminaRecovery = Mathf.FloorToInt(deltaOfflineTime / generalData.StaminaTime);
			}
			// The new sync time is saved before recovery is applied. The server request still gets
			// the old value, which was captured beforehand.
			userPersisten.Pellano.SaveLastSyncPellano(currentTimestamp);
			if (offlineStaminaRecovery > 0)
            {
				foreach (SelfUserPlayerData playerData in _user.UserPlayerList)
				{
					playerData.ModifyStamina(offlineStaminaRecovery);
					// Every player gets the recovery, but the controller is told only about
					// players still below MaxStamina after the change.
					if (playerData.Stamina < BaseInstanceSystem<SystemStatic>.GetInstance().General.MaxStamina)
					{
						Home.Controller.AddStaminaPlayer(playerData.PlayerID, offlineStaminaRecovery);
					}
				}
            }
			PellanoRequestHandler.RecoverStamina(lastSyncPellano);
			NextEvent();
		}

        /// <summary>
        /// Clears IsAfterMatch so that later chains skip match rewards; after a cup match it also
        /// opens the cup view before the chain finishes.
        /// </summary>
        private void CheckLastPopupShown()
        {
            if (!_addInfo.IsAfterMatch)
            {
                NextEvent();
                return;
            }

            _addInfo.IsAfterMatch = false;

            if (_addInfo.LastMatchType == MatchRoomManager.MatchType.Cup)
            {
                HomeScreen homeScreen = BaseExtendScreen<HomeScreen>.GetInstance();
                if (homeScreen != null)
                    homeScreen.CupClicked();
            }

            NextEvent();
        }
		#endregion
	}
}
