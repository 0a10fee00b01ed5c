/*
 * Drives the home screen. On first preparation it builds reward box widgets from the user's box
 * slots and initialises the pellano controller in play mode. On every preparation it then
 * refreshes labels, bars, feature buttons and the 15-day login badge, and hands control to the
 * blocking manager, whose completion callback runs the tutorial chain. Resuming repeats the
 * preparation without rebuilding reward boxes and restarts the ambience loop. Two flags coordinate
 * the show and hide tweens of the connecting overlay, so a hide request waits for a running show
 * animation to end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace TELVILIO {
	public class HomeScreen : BaseExtendScreen<HomeScreen> {
		/// <summary>
		/// Panel index used both to fetch the team setup popup in Awake and as the panel whose data
		/// GetPrefabPanel reuses for the team setup prefab path.
		/// </summary>
		public const int PopupPlay = 1;
		/// <summary>
		/// Bounds in seconds for the random wait between ambience clips; the integer overload of
		/// Random.Range excludes the maximum, so waits fall between 10 and 29 seconds.
		/// </summary>
		const int MinDelayTimeAmbience = 10;
		const int MaxDelayTimeAmbience = 30;
		/// <summary>
		/// Takes four values: the first three share one coloured span and the fourth gets its own.
		/// </summary>
		const string JoinTeamFormatText = "[c][BF5EDFFF]{0}, {1}, {2},[-][/c] and [c][BF5EDFFF]{3}[-][/c] have joined your team.";

		public HomeBlockingManager BlockingManager;
		public HomeRewardAnimation RewardAnimation;
		public HomeNotificationItem Notification;
		public PellanoModel Model;
		public PellanoController Controller;
		public FurnitureContainer FurContainer;
		public GHPlayerFocus PlayerFocus;

		//General Header
		[Header("===General===")]
		public UILabel GCashLabel;
		public UILabel BCoinsLabel;
		public UILabel GemsLabel;
		public UISprite SynergyBar;
		public GameObject CurrencyBlock;

		//Play Mode Object
		[Header("===Play Mode===")]
		public GameObject PlayMode;
		public HomeFreeGold FreeGold;
		public HomeFreeGacha InfoFreeGacha;
		public GHLevelContainer GHLevel;
		public GHOptionsContainer GHOptions;

		//Edit Mode Object
		[Header("===Edit Mode===")]
		public ShopController ShopController;
		public UILabel LevelLabelEditMode;
		public UILabel PointLabelEditMode;
		public UILabel AdditionLabelEditMode;
		public UISprite RemainingPointBarEditMode;
		public UISprite AdditionPointBarEditMode;
		public GameObject ProgressionNotifObjectEditMode;
		public UILabel ProgressionNotifTextEditMode;
		public FurnishController FurnishController;

		[Header("===Options===")]
		public GameObject OptionMinimize;

		//Team Setup Popup
		[Header("===Team Data===")]
		public GHTeamProfileContainer TeamProfile;

		//Rewardbox
		[Header("===RewardBox===")]
		public RewardBoxUI RewardBoxTemplate;
		public Transform RewardBoxContainer;
		/// <summary>
		/// Indexed by box slot position, so entry i always shows slot i; ShowRewardBox only appends
		/// to it.
		/// </summary>
		public List<RewardBoxUI> RewardBoxList;
		public SessionRewardUI SessionReward;

		//Button
		[Header("===Buttons===")]
		public ButtonTELVILIO RankPlayButton;
		public HomeCupButton CupButton;
		public ButtonTELVILIO ShopButton;

		[Header("===Loading===")]
		public UIPlayTween ShowTween;
		public UIPlayTween HideTween;
		public GameObject LoadingObject;
		/// <summary>
		/// Rewards shown by RewardAnimation once the open-reward-box popup reports it has finished.
		/// </summary>
		public List<BaseReward> RewardList { get; set; }
		public Dictionary<string, UserInventoryData.InventoryWeapon> NewWeaponDict { get; set; }
		public UIPlayTween TweenHeaderControl;

		// 15 Days Reward
		[Header ("===15 Days Reward===")]
		public ButtonTELVILIO Button15Days;
		public UISprite Sprite15Days;
		public UILabel Label15Days;

		/// <summary>
		/// True while the connecting show tween is playing, so a hide request can queue behind it.
		/// </summary>
		bool _isOnAnimation;
		/// <summary>
		/// True once the show tween has finished, until the hide tween finishes; it blocks repeated
		/// show requests.
		/// </summary>
		bool _isConnectingShown;

		/// <summary>
		/// Refreshes the model of every player in the pellano from <see cref="SelfUserData"/>
		/// </summary>
		public static void RefreshPlayerData()
		{
			// Does nothing when no home screen instance exists; otherwise each pellano player's
			// model is replaced by the SelfUserData entry with the same player id.
			HomeScreen instance = HomeScreen.GetInstance();
			if(instance != null)
			{
				SelfUserData selfUserData = SelfUserData.GetInstance();
				foreach(GHPlayerController player in instance.Controller.Member.PlayersInPellano)
				{
					string playerId = player.Model.PlayerID;
					SelfUserPlayerData playerData = selfUserData.GetPlayer(playerId);
					player.Model = playerData;
				}
			}
		}
		#region Unity Callback
		protected override void Awake()
		{
			base.Awake();
			UtilSleep.SleepSetting(true);

			// The team setup popup is initialised once, here, before any button can open it.
			PopupTeamSetup popupTeamSetup = GetPanel(PopupPlay).GetComponent<PopupTeamSetup>();
			popupTeamSetup.Initialize();

			EventDelegate.Set(RankPlayButton.OnFinished, RankPlayClicked);
			CupButton.SetClickedDelegate(CupClicked);
		}

		public override void PrepareScreen()
		{
			base.PrepareScreen();
			// Passing true takes the first-initialisation path, which builds reward boxes and puts
			// the controller into play mode.
			OnPrepareScreen(true);
		}

		public override void StartScreen()
		{
			base.StartScreen();

			// Start Home ambience
			if (gameObject.activeInHierarchy)
			{
				StartCoroutine(StartAmbience());
			}
		}

		public override void PauseScreen()
		{
			// The controller is paused before the base screen pauses and resumed only after
			// OnPrepareScreen has refreshed the data.
			Controller.Pause();
			base.PauseScreen();
		}
		public override void ResumeScreen()
		{
			base.ResumeScreen();
			OnPrepareScreen(false);
			Controller.Resume();

			// Start Home ambience
			if (gameObject.activeInHierarchy)
			{
				StartCoroutine(StartAmbience());
			}
		}
		#endregion

		void OnPrepareScreen(bool firstInitialization)
		{
			// Clears any leftover reward animation and tutorial pointer before the data is
			// redrawn.
			RewardAnimation.HidePreviousAnimation();
			Controller.TutorialObject.SetActive(false);

			InitScreenData(firstInitialization);

			// NewChest is a one-shot flag: boxes are redrawn once and the flag is cleared so the
			// next preparation skips it.
			if (HomeAdditionalInfo.GetInstance().NewChest)
			{
				SetRewardBoxDynamicData();
				HomeAdditionalInfo.GetInstance().NewChest = false;
			}

			AnalyticManager.LogFunnelProgress("funnel_ovr", SelfUserData.GetInstance().GetLineUpOVR());
		}

		public void InitScreenData(bool firstInitialization)
		{
			// Only the first preparation creates reward box widgets, sets the session box, loads
			// controller data and forces play mode; resumes reuse that state.
			if(firstInitialization)
			{
				ShowRewardBox();

				SessionReward.SetSessionBox();

				// Controller for gh
				Controller.InitData();
				Controller.ChangeState(EnumPellano.PlayMode);
			}

			InitializeUIPellano();

			Controller.HomeStart();
			
			SelfUserCharData userCharData = SelfUserData.GetInstance().UserCharData;
			// The currency block and play mode UI stay hidden until the season reward has been
			// claimed.
			TurnOnAllUI(userCharData.SeasonReward.Claimed);

			//Blocking manager for first time login / daily reward
			HomeAdditionalInfo additionalInfo = HomeAdditionalInfo.GetInstance();
			// Feeding the cash increase to the controller lets UpdatePlayMode show the balance
			// before the increase while it is animated.
			Controller.AddedGCash = additionalInfo.CashIncrease;
			// OnFinishedStartSequence runs only after the initial popups close, so tutorials never
			// start underneath them.
			BlockingManager.ShowInitialPopup(OnFinishedStartSequence);

			FreeGold.CheckTime();
			InfoFreeGacha.Refresh();
			
			CheckButtonUnlock();

			Refresh15DaysReward();
		}

		public void Refresh15DaysReward()
		{
            // EventDelegate.Set replaces the handler list, so calling this on every preparation
            // does not stack duplicate handlers.
            EventDelegate.Set(Button15Days.OnFinished, Show15DaysReward);

            string lu5 = "GR0001";
			int count = SelfUserData.GetInstance().UserCharData.GetDailyLoginCount(lu5);
			// The badge shows progress toward 15 logins; for example, count 6 gives fill 0.4 and
			// label "D6". From 15 logins on, the button is hidden.
			if (count < 15) {
                float fill = (float)count / 15;
                Button15Days.gameObject.SetActive(true);
                Sprite15Days.fillAmount = fill;
                Label15Days.text = string.Format("D{0}", count);
            } else {
                Button15Days.gameObject.SetActive(false);
            }
		}

		void Show15DaysReward()
		{
			BlockingManager.ShowPopup15Days();
		}

		public void CheckButtonUnlock()
		{
			SelfUserCharData selfCharData = SelfUserData.GetInstance().UserCharData;
			ShopButton.isEnabled = selfCharData.IsFeatureUnlocked("Shop");

			bool isUnlockCup = selfCharData.IsFeatureUnlocked("Cup");
			CupButton.gameObject.SetActive(isUnlockCup);
			if(isUnlockCup)
			{
				// The cup button is refreshed only while it is unlocked and visible.
				CupButton.Refresh();
			}
		}

		void InitializeUIPellano()
		{
			AdjustPellanoUI();
			AdjustTeamData();

			Notification.Initialize();
		}

		void OnFinishedStartSequence()
		{
			Debug.Log("On Finished Blocking Manager");
			Debug.Log("IsBlocking: " + BlockingManager.IsBlocking);

			CheckTutorial();
		}

		void CheckTutorial()
		{
			// Steps are checked in this order and the method stops at the first one
			// HandleTutorialUI accepts, with that step's action passed as its callback.
			if (TutorialManager.HandleTutorialUI(1, ChangeScreenMission))
			{
				return;
			}

			if (TutorialManager.HandleTutorialUI(2, ChangeScreenMission))
			{
				return;
			}

			if (TutorialManager.HandleTutorialUI(3, TutorialClickOpenChest))
			{
				return;
			}

			if (TutorialManager.HandleTutorialUI(4, TutorialClickOpenChest))
			{
				return;
			}

			if (TutorialManager.HandleTutorialUI(5, TutorialClickOpenChest))
			{
				return;
			}

			if (TutorialManager.HandleTutorialUI(6, ChangeScreenScout))
			{
				return;
			}

			if (TutorialManager.HandleTutorialUI(7, ChangeScreenTactic))
			{
				return;
			}

			if (TutorialManager.HandleTutorialUI(8, RankPlayClicked))
			{
				return;
			}

			if (TutorialManager.HandleTutorialUI(9, () => { Controller.ChangeState(EnumPellano.EditMode); }))
			{
				return;
			}

			if (TutorialManager.HandleTutorialUI(10, null))
			{
				return;
			}

			// Step 12's action records tutorial progress 20, both locally and through the request
			// handler, then clears tutorial achievements.
			if (TutorialManager.HandleTutorialUI(12, () => {
				TutorialManager.SetTutorialProgress(20);
				TutorialRequestHandler.SendTutorial(20);
				UtilAchievement.ClearTutorial();
			}))
			{
				return;
			}
		}

		void TutorialClickOpenChest()
		{
			// Opens the first reward box, which relies on at least one box widget already
			// existing.
			RewardBoxList[0].OnClickRewardBox();
		}
		
		protected override PanelData GetPrefabPanel(string prefabPath)
		{
			// The team setup path is not loaded as a prefab; the PopupPlay panel data is given a
			// fresh index and this path, then linked. Every other path goes to the base lookup.
			if (prefabPath.Equals("Prefab UI/Popup Team Setup"))
			{
				int index = CreateNewPanelIndex();
				PanelData newPanel = GetPanelRaw(PopupPlay);
				newPanel.PanelIndex = index;
				newPanel.PrefabPath = prefabPath;
				LinkPrefabPanel(newPanel);
				return newPanel;
			}
			return base.GetPrefabPanel(prefabPath);
		}

		void ShowRewardBox()
		{
			UserInventoryData.RewardBoxSlot slot = SelfUserData.GetInstance().UserInventory.BoxSlot;
			
			//ADD NEW
			for (int i = RewardBoxList.Count; i < slot.BoxList.Count; i++)
			{
				RewardBoxList.Add(UtilGeneral.InstantiateObject<RewardBoxUI>(RewardBoxTemplate.gameObject, RewardBoxContainer));
			}

            //APPLY POSITION
            for (int i = 0; i < slot.BoxList.Count; i++) 
			{
                // Boxes are spaced 100 units apart along x; for example, slot 2 sits at x = 200.
                RewardBoxList[i].transform.localPosition = new Vector3((i * 100), 0, 0); 
            }
            
			SetRewardBoxDynamicData();
		}

		public void SetRewardBoxDynamicData()
		{
			UserInventoryData.RewardBoxSlot slot = SelfUserData.GetInstance().UserInventory.BoxSlot;

			// Hide all empty box
			for (int i = 0; i < slot.BoxList.Count; i++)
			{
				// Indexes RewardBoxList by slot, so it relies on one widget per slot. A slot
				// holding an empty string hides its widget instead of showing a box.
				if (!string.IsNullOrEmpty(slot.BoxList[i]))
				{
					RewardBoxList[i].gameObject.SetActive(true);
					RewardBoxList[i].SetRewardBox(i, slot.BoxList[i]);
				}
				else
				{
					RewardBoxList[i].gameObject.SetActive(false);
				}
			}
		}

		public IEnumerator StartAmbience()
		{
			// Loops until the coroutine is stopped or the object is disabled, playing one random
			// ambience clip after each random wait.
			while (true)
			{
				int delay = Random.Range(MinDelayTimeAmbience, MaxDelayTimeAmbience);
				yield return new WaitForSeconds(delay);

				AudioClip clip = UtilSound.GetInstance().GetRandomAmbience();
				MainLoader.PlayAmbience(clip);
			}
		}

		public void ShowMatchHistory()
		{
			BlockingManager.ShowMatchHistory();
		}

		public void ShowCurrentReward()
		{
			BlockingManager.ShowCurrentReward();
		}

		public void UpdatePlayMode()
		{
			SelfUserData selfUserData = SelfUserData.GetInstance();
			SelfUserCharData selfCharData = selfUserData.UserCharData;

			//Show Old GCash while Updating GCash vollets
			GCashLabel.text = UtilTextFormat.FormatNumber(Controller.Simulation.Chara.GCash - Controller.AddedGCash);
			BCoinsLabel.text = UtilTextFormat.FormatNumber(Controller.Simulation.Chara.BCoins - Controller.AddedBCoins);
			GemsLabel.text = UtilTextFormat.FormatNumber(selfCharData.Gems - Controller.AddedGems);

			// Synergy is scaled against 1000, so 250 fills a quarter of the bar.
			float fillAmount = Controller.Simulation.Chara.Synergy / 1000f;
			SynergyBar.fillAmount = fillAmount;
		}

		public void UpdateEditMode()
		{
			SelfUserData selfUserData = SelfUserData.GetInstance();
			SelfUserCharData selfCharData = selfUserData.UserCharData;

			// Edit mode shows the stored balances directly, without subtracting pending additions.
			GCashLabel.text = UtilTextFormat.FormatNumber(selfCharData.GCash);
			BCoinsLabel.text = UtilTextFormat.FormatNumber(selfCharData.BCoins);
			GemsLabel.text = UtilTextFormat.FormatNumber(selfCharData.Gems);
		}

		public void AdjustPellanoUI()
		{
			int level = Model.CurrentLevel;
			SelfUserCharData userCharData = SelfUserData.GetInstance().UserCharData;
			int currentPoints = userCharData.PellaNo.CurrentPoint;
			int nextLevelExp = userCharData.GetGHNextLevelExp();
			// An argument of 0 gives the current progress with no points added; the same value
			// drives both the play mode level widget and the edit mode bar.
			float currentFillPercentage = userCharData.GetFillAmountProgress(0);

			GHLevel.AdjustLevelPellano(level , currentFillPercentage);
			LevelLabelEditMode.text = UtilTextFormat.FormatNumber(Model.CurrentLevel);
			RemainingPointBarEditMode.fillAmount = currentFillPercentage;
			PointLabelEditMode.text = string.Format("{0} / {1} Pts", currentPoints, nextLevelExp);
		}

		public void AdjustPellanoPointAddition(int addition)
		{
			SelfUserCharData userCharData = SelfUserData.GetInstance().UserCharData;

			float currentFillPercentage = userCharData.GetFillAmountProgress(0);
			float percentage = userCharData.GetFillAmountProgress(addition);

			// The label reads "+n" for gains, "-n" for losses and is empty for zero.
			AdditionLabelEditMode.text = addition > 0? string.Format("+{0}", addition) : addition < 0? string.Format("-{0}", Mathf.Abs(addition)) : string.Empty;
			AdditionLabelEditMode.color = UtilColor.GetPellanoBarAdditionColor(addition > 0);
			// For a gain, the addition bar extends to the projected fill behind the current bar.
			// For a loss, it keeps the remaining bar's previous fill while the remaining bar
			// shrinks to the projection, exposing the lost part. Zero resets both bars.
			if (addition > 0)
			{
				AdditionPointBarEditMode.color = UtilColor.GetPellanoBarAdditionColor(true);
				AdditionPointBarEditMode.fillAmount = percentage;
			}
			else if (addition < 0)
			{
				AdditionPointBarEditMode.color = UtilColor.GetPellanoBarAdditionColor(false);
				AdditionPointBarEditMode.fillAmount = RemainingPointBarEditMode.fillAmount;
				RemainingPointBarEditMode.fillAmount = percentage;
			}
			else
			{
				AdditionPointBarEditMode.fillAmount = 0;
				RemainingPointBarEditMode.fillAmount = currentFillPercentage;
			}
		}

		public void AdjustProgresNotif(int unseenProgression)
		{
			GHLevel.AdjustProgresNotif(unseenProgression);
			// Only the play mode level widget shows the unseen progression count; the edit mode
			// notification is always hidden here.
			ProgressionNotifObjectEditMode.SetActive(false);
		}

		public void AdjustTeamData()
		{
			TeamProfile.AdjustTeamData();
		}

		public void EnterEditMode()
		{
			PlayMode.SetActive(false);
			PlayerFocus.SetActivePlayerFocus(false);
			ShopController.ShowShop();
			FurnishController.gameObject.SetActive(false);
			
			// During tutorial step 9, the furniture tab's handlers are run directly so that tab
			// opens without a tap.
			if (TutorialManager.IsInTutorial(9))
			{
				EventDelegate.Execute(ShopController.TabFurniture.OnFinished);
			}
		}

		public void ExitEditMode()
		{
			PlayMode.SetActive(true);
			PlayerFocus.SetActivePlayerFocus(true);
			ShopController.gameObject.SetActive(false);
			FurnishController.gameObject.SetActive(false);
			// The notification label is refreshed on the way back, since edit mode may have
			// changed what it reports.
			Notification.SetLabel();
		}

		public void OpenOptions()
		{
			GHOptions.OpenOptions();
		}

		public void CloseOption()
		{
			GHOptions.CloseOption();
		}
		public void OnGHUnlockablesClicked()
		{
			SelfUserCharData selfCharData = SelfUserData.GetInstance().UserCharData;
			PopupPellanoUnlockables.ShowPopup(selfCharData.PellaNo.MaxLevel,
				selfCharData.GetFillAmountProgress(0));
		}

		public void ExpandUI()
		{
			CurrencyBlock.SetActive(false);
			PlayMode.SetActive(false);
			// Expanding hides the header and play mode UI, leaving only the minimise option
			// visible; MinimizeUI restores them and closes the options panel.
			OptionMinimize.SetActive(true);
		}

		public void MinimizeUI()
		{
			CurrencyBlock.SetActive(true);
			PlayMode.SetActive(true);
			GHOptions.CloseOption();
			OptionMinimize.SetActive(false);
		}

		public void TurnOnAllUI(bool state)
		{
			CurrencyBlock.SetActive(state);
			PlayMode.SetActive(state);
		}

		public void PlayTweenHeader()
		{
			TweenHeaderControl.Play(true);
		}

		#region Button

		public void ChangeScreenPellano()
		{
			UtilScreen.ChangeScreen(2);
		}
		public void ChangeScreenScout()
		{
			UtilScreen.ChangeScreen(5);
		}
		public void ChangeScreenTactic()
		{
			UtilScreen.ChangeScreen(6);
		}
		public void ChangeScreenMemberList()
		{
			UtilScreen.ChangeScreen(7);
		}
		public void ChangeScreenShop()
		{
			UtilScreen.ChangeScreen(8);
		}
		public void ChangeScreenLeaderboard()
		{
			UtilScreen.ChangeScreen(9);
		}
		public void ChangeScreenRankReward()
		{
			UtilScreen.ChangeScreen(10);
		}
		public void ChangeScreenWarehouse()
		{
			GHOptions.CloseOption();
			UtilScreen.ChangeScreen(11);
		}
		public void ChangeScreenMission()
		{
			UtilScreen.ChangeScreen(14);
		}
		#endregion
		#region Button Listener
		public void RankPlayClicked()
		{
			// CallbackPool collects player changes made inside the popup; OnClosePopupProfile
			// consumes them and disables the pool.
			CallbackPool.Activate();

			BlockingManager.ShowPopupRankedPlay(OnClosePopupProfile);
		}
		public void CupClicked()
		{
			// When a cup opening is due, the live cup animation plays first and then opens the cup
			// popup; its file name is saved as the last seen opening.
			if (UtilCup.IsCupOpeningNeeded())
			{
				string fileName = UtilCup.GetLiveCup();
				BlockingManager.ShowPopupCupLiveAnimation(fileName, ShowPopupCup);
				BasePersistenceSystem<UserDataPersistenceSystem>.GetInstance().GeneralData.SaveLastSeenCupOpening(fileName);
			} else
			{
				ShowPopupCup();
			}

		}
		void ShowPopupCup()
		{
			CallbackPool.Activate();
			BlockingManager.ShowPopupCup(OnClosePopupProfile);
		}
		public void OnGCashHeaderClicked()
		{
			UtilInfo.ShowPriceGCashInfo();
		}
		public void OnBCoinsHeaderClicked()
		{
			UtilInfo.ShowPriceBCoinsInfo();
		}
		public void OnGemsHeaderClicked()
		{
			UtilInfo.ShowPriceGemsInfo();
		}
		
		public void OnPopupOpenRewardBoxFinish()
		{
			// If tutorial step 5 is active, it advances to the scout screen; the reward animation
			// and experience claim follow in either case.
			TutorialManager.HandleTutorialUI(5, ChangeScreenScout);

			RewardAnimation.ShowAnimation(RewardList);
			BlockingManager.ShowClaimExp();
		}
		public void ShowPopupTeamProfile()
		{
			CallbackPool.Activate();
			
			BlockingManager.ShowPopupTeam(SelfUserData.GetInstance().UserCharData, OnClosePopupProfile);
		}
		public void ShowPopupSettings()
		{
			GHOptions.CloseOption();
			BlockingManager.ShowPopupSettings();
		}

		public void ShowPopupAchievement()
		{
			GHOptions.CloseOption();
			BlockingManager.ShowPopupAchievements();
		}
		public void OnClosePopupProfile()
		{
			CallbackPool callbackPool = CallbackPool.Instance;

			// Dismissed players are dropped from the updated set first, so only players still in
			// the team get their figures rebuilt.
			foreach (string playerId in callbackPool.DismissPlayerIDs)
			{
				callbackPool.UpdatedPlayerIDs.Remove(playerId);
			}

			foreach (string playerId in callbackPool.UpdatedPlayerIDs)
			{
				SelfUserPlayerData player = SelfUserData.GetInstance().GetPlayer(playerId);
				GHPlayerController ghPlayerController = Controller.Member.GetPlayerController(playerId);
				// Every remaining updated id is expected to have a controller in the pellano;
				// GetPlayerController is used without a null check.
				ghPlayerController.FigureContainer.InitCustomFigure(player);
			}

			// Disabling the pool ends the collection started when the popup opened.
			CallbackPool.Disable();
		}
		#endregion
		#region Player Tween
		public void ShowLoading(bool condition)
		{
			LoadingObject.SetActive(condition);
		}
		public void ShowBlockLoading(bool condition)
		{
			if(condition)
			{
				// A show request is ignored while the overlay is already shown; Set makes
				// ResetConnectingState the only finish handler of the show tween.
				if(!_isConnectingShown)
				{
					_isOnAnimation = true;

					ShowTween.Play(true);
					EventDelegate.Set(ShowTween.onFinished, ResetConnectingState);
				}
			}
			else
			{
				// While the show tween is still playing, the hide is appended to its finish
				// handlers, so it runs after ResetConnectingState marks the overlay shown.
				if(_isOnAnimation)
				{
					EventDelegate.Add(ShowTween.onFinished, TurnOffShowConnecting);
				}
				else
				{
					TurnOffShowConnecting();
				}
			}
		}
		public void ResetConnectingState()
		{
			_isOnAnimation = false;
			_isConnectingShown = true;
		}
		public void TurnOffShowConnecting()
		{
			StartCoroutine(DelayTurnOff());
		}

		IEnumerator DelayTurnOff()
		{
			// The one-second wait keeps the overlay visible briefly before hiding.
			// _isConnectingShown is cleared only when the hide tween finishes, so show requests
			// during the hide are ignored.
			yield return new WaitForSeconds(1f);
			_isOnAnimation = false;
			HideTween.Play(true);
			EventDelegate.Set(HideTween.onFinished, OnTurnOffConnecting);
		}
		public void OnTurnOffConnecting()
		{
			_isConnectingShown = false;
		}
		#endregion
	}
}
