/*
 * Drives the mission menu through three levels: a world list, the stage list of one world, and one
 * stage's details. It tracks which level is showing in `_screenState`, and the back button uses
 * that state to step up one level or leave for the home screen. On prepare or resume it resets to
 * the world list and focuses a world or stage chosen from the previous screen and
 * `MissionAdditionalInfo`. On resume it then runs a chain of reward and notice popups, one after
 * another, and finishes in `InitialEnd`. `InitialEnd` plays unlock animations or a tutorial step,
 * hides the overlay and clears the shared info fields.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TELVILIO
{

    public class MissionScreen : BaseExtendScreen<MissionScreen>
    {
        /// <summary>
        /// Mirrors which panel is showing: the world list, a world's stage list, or one stage's
        /// details.
        /// </summary>
        private enum State { World, Stage, Details }

        private const string AnimOpenStageList = "StageListOpen";
        private const string AnimOpenDetails = "StageDetailsOpen";

        [Header("===General===")]
        [SerializeField]
        private MissionWorldController _worldController = null;
        [SerializeField]
        private MissionStageController _stageController = null;
        [SerializeField]
        private ButtonTELVILIO _homeButton = null;
        [SerializeField]
        private ButtonTELVILIO _backButton = null;
        [SerializeField]
        private Animation _menuAnim = null;
        [SerializeField]
        private TweenPosition _stageTween = null;
        [SerializeField]
        private UIPlayTween _stagePlay = null;
        [Header("===Header===")]
        [SerializeField]
        private GameObject[] _ticketBlocks = null;
        [SerializeField]
        private UILabel _ticketTimeLabel = null;
        [SerializeField]
        private UILabel _cashLabel = null;
        [SerializeField]
        private UILabel _bCoinsLabel = null;
        [SerializeField]
        private UILabel _gemsLabel = null;
        [Header("===New===")]
        [SerializeField]
        private MissionBoxContainer _boxContainer = null;
        [SerializeField]
        private GameObject _overlay = null;

        /// <summary>
        /// Set by `SelectWorld`, `BackToWorld`, `SelectStage` and `BackToStage`, and read by `Back`
        /// to decide how far to go back.
        /// </summary>
        private State _screenState = State.World;
        /// <summary>
        /// Holds the continuation for the level-up chain, because the server reply handler
        /// `ShowSkillUp` takes no arguments and has to find the next step here.
        /// </summary>
        private EventDelegate.Callback _levelUpCallback = null;

        protected override void Awake()
        {
            base.Awake();

            // Home always leaves for the home screen, while Back depends on the current level.
            EventDelegate.Set(_homeButton.OnFinished, Home);
            EventDelegate.Set(_backButton.OnFinished, Back);
        }

        /// <summary>
        /// Puts the screen on the world list, moves the focus, and registers a tutorial hook that
        /// selects a fixed stage item.
        /// </summary>
        public override void PrepareScreen()
        {
            base.PrepareScreen();

            // Both `PrepareScreen` and `ResumeScreen` rebuild the world list and hide the stage
            // controller and home button, so every entry starts at the world level before
            // `InitialFocus` possibly opens deeper levels.
            _worldController.Initialize();
            _worldController.gameObject.SetActive(true);
            _stageController.gameObject.SetActive(false);
            _homeButton.gameObject.SetActive(false);

            UpdateCurrency();
            
            InitialFocus();
            
            TutorialManager.HandleTutorialUI
            (
                TutorialManager.Step.TrainingItemInfo,
                () => 
                {
                    var item = _stageController.GetItem("STS0001");
                    item.SelectStage();
                }
            );
        }

        /// <summary>
        /// Same reset as `PrepareScreen`, but instead of the tutorial hook it runs the popup
        /// sequence and calls `InitialEnd` when the sequence is done.
        /// </summary>
        public override void ResumeScreen()
        {
            base.ResumeScreen();

            _worldController.Initialize();
            _worldController.gameObject.SetActive(true);
            _stageController.gameObject.SetActive(false);
            _homeButton.gameObject.SetActive(false);

            UpdateCurrency();
            
            InitialFocus();
            
            InitialSequence(InitialEnd);
        }

        private void SetWorldFocus(string worldID)
        {
            _worldController.SetFocus(worldID);
        }

        /// <summary>
        /// Focuses the world first and opens it without animation, so the stage controller is
        /// filled with that world's stages before the stage focus. `GetItem` only finds items that
        /// `SetWorld` has activated.
        /// </summary>
        private void SetStageFocus(string stageID)
        {
            var stage = BaseCollectionSystem<CollectionMissionStage, GameMissionStage>.GetInstance().GetData(stageID);
            var worldID = stage.WorldID;

            MissionWorldItem item = _worldController.GetItem(worldID);
            _worldController.SetFocus(worldID);
            SelectWorld(item, false);

            _stageController.SetFocus(stageID);
        }

        /// <summary>
        /// Reopens the screen as it was when details were left: it opens the world, then the stage
        /// list, then the details of that stage, all without the stage-list tween.
        /// </summary>
        private void SetDetailsFocus(string stageID)
        {
            var stage = BaseCollectionSystem<CollectionMissionStage, GameMissionStage>.GetInstance().GetData(stageID);
            var worldID = stage.WorldID;

            var item = _worldController.GetItem(worldID);
            // The completion record comes from the world item, so it matches the `WorldData` that
            // `SelectWorld` passes to the stage controller.
            var completion = item.Completion.GetStageData(stageID);

            _worldController.SetFocus(worldID);
            SelectWorld(item, false);
            _stageController.SetFocus(stageID);
            SelectStage(stage, completion, false);
        }

        /// <summary>
        /// Chooses the starting focus from the screen shown before this one. Returning from mission
        /// details reopens that stage's details. Coming from home uses the pending unlock or stage
        /// in `MissionAdditionalInfo`. Any other screen focuses the first unfinished stage.
        /// </summary>
        private void InitialFocus()
        {
            ScreenData data = ScreenData.GetInstance();
            EnumScreen prevScreen = (EnumScreen)data.GetScreenBefore();

            switch (prevScreen)
            {
                case EnumScreen.MissionDetailScreen:
                {
                    
                    string stageData = data.PrevData.MissionData.StageID;
                    SetDetailsFocus(stageData);
                    break;
                }

                case EnumScreen.HomeScreen:
                {
                    
                    var info = MissionAdditionalInfo.GetInstance();

                    // A pending world unlock takes priority over a stage unlock. The world to
                    // focus is looked up through the stage recorded in `StageID`, and the
                    // unlocking world is drawn locked so `InitialEnd` can animate it open.
                    if (!string.IsNullOrEmpty(info.UnlockWorld))
                    {
                        var world = BaseCollectionSystem<CollectionMissionStage, GameMissionStage>.GetInstance().GetData(info.StageID);
                        var worldID = world.WorldID;
                        SetWorldFocus(worldID);
                        _worldController.ShowLock(info.UnlockWorld);
                    }
                    else if (!string.IsNullOrEmpty(info.UnlockStage))
                    {
                        var stageID = info.StageID;
                        SetStageFocus(stageID);
                        _stageController.ShowLock(info.UnlockStage);
                    }
                    else if (!string.IsNullOrEmpty(info.StageID))
                    {
                        SetStageFocus(info.StageID);
                    }
                    break;
                }

                default:
                {
                    // When the quick-link flag is set, it is consumed and no focus is applied, so
                    // the world list keeps its default position.
                    if (UtilPellano.IsSpecialMissionQuickLink)
                    {
                        UtilPellano.IsSpecialMissionQuickLink = false;
                    }
                    else
                    {
                        string firstStage = string.Empty;
                        var userData = SelfUserData.GetInstance().UserMission;

                        // Worlds are walked by `WorldNo`, with ties broken by `WorldID`, skipping
                        // unavailable and locked ones. The first stage whose completion lacks
                        // `Clear` wins and stops both loops. For example, if world 1 is fully
                        // cleared and the second stage of world 2 is not, world 2 opens focused on
                        // that stage. If every stage is cleared, nothing is focused.
                        foreach (GameMissionWorld world in BaseCollectionSystem<CollectionMissionWorld, GameMissionWorld>.GetInstance().OrderBy(w => w.WorldNo).ThenBy(w => w.WorldID))
                        {
                            if (!userData.IsWorldAvailable(world))
                            {
                                continue;
                            }

                            if (userData.IsWorldLocked(world))
                            {
                                continue;
                            }

                            var worldCompletion = userData.GetWorldData(world.WorldID);

                            foreach (string stageID in world.StageList)
                            {
                                var stageData = worldCompletion.GetStageData(stageID);
                                if (!stageData.Completion.Contains("Clear"))
                                {
                                    firstStage = stageID;
                                    break;
                                }
                            }

                            if (!string.IsNullOrEmpty(firstStage))
                            {
                                break;
                            }
                        }

                        if (!string.IsNullOrEmpty(firstStage))
                        {
                            SetStageFocus(firstStage);
                        }
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Runs after the popup sequence. It shows the popup for the mission just left, or plays an
        /// unlock animation, then handles the overlay and resets the shared mission info.
        /// </summary>
        private void InitialEnd()
        {
            ScreenData data = ScreenData.GetInstance();
            EnumScreen prevScreen = (EnumScreen)data.GetScreenBefore();
            var info = MissionAdditionalInfo.GetInstance();
            bool canContinue = true;

            switch (prevScreen)
            {
                case EnumScreen.MissionDetailScreen:
                {
                    PopupTeamSetup.TacticMissionData setupData = data.PrevData.MissionData;
                    GameMissionStage stage = BaseCollectionSystem<CollectionMissionStage, GameMissionStage>.GetInstance().GetData(setupData.StageID);
                    // Returning from details reopens the team setup for the same world and stage,
                    // with the rule check of the stage's world.
                    PopupTeamSetup.ShowPopupMissionSetup(setupData.WorldID, setupData.StageID, UtilMission.CheckRules(stage.World.RulesID));
                    break;
                }
                case EnumScreen.HomeScreen:
                {
                    if (!string.IsNullOrEmpty(info.UnlockWorld))
                    {
                        _worldController.ShowUnlockAnim
                        (
                            info.UnlockWorld,
                            () => 
                            {
                                UtilGeneral.RunWithOneFrameDelay
                                (
                                    () => 
                                    {
                                        ShowOverlay(false);
                                    }
                                );
                            }
                        );
                        // The overlay stays up until the unlock animation ends, and it is hidden
                        // one frame later from that callback instead of below.
                        canContinue = false;
                    }
                    else if (!string.IsNullOrEmpty(info.UnlockStage))
                    {
                        _stageController.ShowUnlockAnim
                        (
                            info.UnlockStage,
                            () => 
                            {
                                UtilGeneral.RunWithOneFrameDelay
                                (
                                    () => 
                                    {
                                        ShowOverlay(false);
                                    }
                                );
                            }
                        );
                        canContinue = false;
                    }
                    break;
                }
            }

            if (canContinue)
            {
                // When the training tutorial step is done but the slot-result step is not, the
                // overlay stays on while the tutorial runs. After it the screen returns home.
                if (TutorialManager.HasComplete(TutorialManager.Step.TrainingItemInfo) &&
                    !TutorialManager.HasComplete(TutorialManager.Step.ItemSlotResult))
                {
                    ShowOverlay(true);
                    TutorialManager.HandleTutorialUI
                    (
                        TutorialManager.Step.ItemSlotResult,
                        () => 
                        {
                            ShowOverlay(false);
                            Home();
                        }
                    );
                }
                else
                {
                    ShowOverlay(false);
                }
            }

            // Cleared last, after both `InitialFocus` and this method have read them, so a later
            // entry does not replay the same focus or unlock.
            info.StageID = string.Empty;
            info.UnlockWorld = string.Empty;
            info.UnlockStage = string.Empty;
        }

        private void UpdateCurrency()
        {
            var charData = SelfUserData.GetInstance().UserCharData;
            _cashLabel.text = UtilTextFormat.FormatNumber(charData.GCash);
            _bCoinsLabel.text = UtilTextFormat.FormatNumber(charData.BCoins);
            _gemsLabel.text = UtilTextFormat.FormatNumber(charData.Gems);
        }

        /// <summary>
        /// Each step receives the next step as its argument and must call it to continue. The order
        /// matters: `ShowChestReward` reads `ChestReward` before `ShowMissionRewardBox` clears it.
        /// </summary>
        private void InitialSequence(System.Action onComplete)
        {
            GeneralSequencer seq = new GeneralSequencer();
            seq.RunNewSequence
            (
                onComplete,
                new System.Action<System.Action>[]
                {
                    ShowStageClear, 
                    ShowGetItem, 
                    ShowChestReward, 
                    ShowChainLevelUp, 
                    ShowWeaponExpired, 
                    ShowMissionRewardBox
                }
            );
        }

        /// <summary>
        /// Turns the overlay on at the start of the chain. `InitialEnd` is the only place that
        /// turns it off again.
        /// </summary>
        private void ShowStageClear(System.Action nextEvent)
        {
            ShowOverlay(true);
            var info = MissionAdditionalInfo.GetInstance();

            if (info.ClearReward != null)
            {
                MissionStageClear.ShowPopup
                (
                    info.StageID,
                    info.ClearReward,
                    () => 
                    {
                        nextEvent.Invoke();
                    }
                );
                // The reward is cleared right after the popup opens, so a later resume does not
                // show it again.
                info.ClearReward = null;
            }
            else
            {
                nextEvent.Invoke();
            }
        }

        private void ShowGetItem(System.Action nextEvent)
        {
            var info = MissionAdditionalInfo.GetInstance();

            if (info.AllReward != null)
            {
                PopupGetItem.ShowPopupMultiRewardItem
                (
                    info.AllReward,
                    () => 
                    {
                        nextEvent.Invoke();
                    }
                );
                info.AllReward = null;
            }
            else
            {
                nextEvent.Invoke();
            }
        }

        private void ShowChestReward(System.Action nextEvent)
        {
            var info = MissionAdditionalInfo.GetInstance();

            // `ChestReward` is stored in the given box slot but not cleared here.
            // `ShowMissionRewardBox` reads it and resets it.
            if (info.ChestReward != string.Empty)
            {
                string chestID = info.ChestReward;
                int index = info.ChestIndex;

                SelfUserData.GetInstance().UserInventory.BoxSlot.SetBoxSlot(index, chestID);
                PopupGetRewardBox.ShowPopup
                (
                    chestID,
                    () => 
                    {
                        nextEvent.Invoke();
                    }
                );
            }
            else
            {
                nextEvent.Invoke();
            }
        }

        private void ShowChainLevelUp(System.Action nextEvent)
        {
            CheckPendingExp
            (
                () => 
                {
                    nextEvent.Invoke();
                }
            );
        }

        /// <summary>
        /// Shows one expired weapon per call and calls itself from the popup's close callback,
        /// which queues the popups one at a time. Setting the list to null once it is empty makes
        /// the next call fall through to `nextEvent`.
        /// </summary>
        private void ShowWeaponExpired(System.Action nextEvent)
        {
            var info = MissionAdditionalInfo.GetInstance();

            if ((info.ExpiredPlayerWeapon != null) && (info.ExpiredPlayerWeapon.Count > 0))
            {
                var data = info.ExpiredPlayerWeapon[0];
                info.ExpiredPlayerWeapon.RemoveAt(0);

                if (info.ExpiredPlayerWeapon.Count == 0)
                {
                    info.ExpiredPlayerWeapon = null;
                }

                // Each entry pairs a player ID (`Key`) with the expired weapon data (`Value`).
                string playerID = data.Key;
                string weaponID = data.Value.WeaponID;
                PopupWeaponExpired.ShowPopup
                (
                    weaponID,
                    playerID,
                    () => 
                    {
                        ShowWeaponExpired(nextEvent);
                    }
                );
            }
            else
            {
                nextEvent.Invoke();
            }
        }

        /// <summary>
        /// Reads and then resets the chest fields, so the container shows the new box at its slot
        /// only once. An empty chest ID shows the container without a highlighted slot, at index 0.
        /// </summary>
        private void ShowMissionRewardBox(System.Action nextEvent)
        {
            var info = MissionAdditionalInfo.GetInstance();
            var chestID = info.ChestReward;
            var chestIndex = info.ChestIndex;
            info.ChestReward = string.Empty;
            info.ChestIndex = 0;

            if (string.IsNullOrEmpty(chestID))
            {
                _boxContainer.DisplayContainer(false, 0, nextEvent);
            }
            else
            {
                _boxContainer.DisplayContainer(true, chestIndex, nextEvent);
            }
        }

        /// <summary>
        /// Collects every player that can level up and asks the server to claim their pending
        /// experience. The reply goes to `ShowSkillUp`. When nobody can level up, it calls the
        /// continuation at once.
        /// </summary>
        private void CheckPendingExp(EventDelegate.Callback callback)
        {
            _levelUpCallback = callback;

            List<string> levelUpList = new List<string>();
            foreach (var player in SelfUserData.GetInstance().UserPlayerList)
            {
                if (player.CanLevelUp())
                {
                    levelUpList.Add(player.PlayerID);
                }
            }

            if (levelUpList.Count == 0)
            {
                UtilGeneral.ExecuteCallback(ref _levelUpCallback);
                return;
            }

            PellanoRequestHandler.SendPellanoClaimPendingExp(levelUpList, ShowSkillUp);
        }

        /// <summary>
        /// Pops one entry from `LevelUpPlayerList`, shows the skill-up popup comparing the stored
        /// player data with the new data, and repeats one frame after that popup closes. A null
        /// list ends the chain and calls the stored continuation.
        /// </summary>
        private void ShowSkillUp()
        {
            var info = HomeAdditionalInfo.GetInstance();
            if (info.LevelUpPlayerList == null)
            {
                UtilGeneral.ExecuteCallback(ref _levelUpCallback);
                return;
            }

            var userData = SelfUserData.GetInstance();
            SelfUserPlayerData newData = info.LevelUpPlayerList[0];
            SelfUserPlayerData prevData = userData.GetPlayer(newData.PlayerID);

            // The list is set to null when it empties, because that null is the end condition
            // checked above.
            info.LevelUpPlayerList.RemoveAt(0);
            if (info.LevelUpPlayerList.Count == 0)
            {
                info.LevelUpPlayerList = null;
            }

            PopupSkillUp.ShowBatch
            (
                prevData,
                newData,
                () => 
                {
                    UtilGeneral.RunWithOneFrameDelay(ShowSkillUp);
                }
            );
        }

        /// <summary>
        /// Fills the stage controller with the chosen world and swaps the world list for it.
        /// `useAnimation` decides whether the stage list grows out of the tapped item or appears at
        /// once.
        /// </summary>
        public void SelectWorld(MissionWorldItem item, bool useAnimation)
        {
            Vector3 itemPos = item.transform.position;
            GameMissionWorld world = item.World;
            UserMission.WorldData completion = item.Completion;
            _stageController.SetWorld(world, completion);
            _stageController.HideAll();
            _worldController.gameObject.SetActive(false);
            _stageController.gameObject.SetActive(true);
            _homeButton.gameObject.SetActive(true);

            // The tween's start is the world item's position converted into the tween parent's
            // local space, so the stage panel opens from where the item was tapped.
            _stageTween.from = _stageTween.transform.parent.InverseTransformPoint(itemPos);
            
            if (useAnimation)
            {
                _stagePlay.Play(true);
                // `EventDelegate.Set` replaces any earlier finish handler, so opening and closing
                // worlds several times does not stack callbacks on `_stagePlay`.
                EventDelegate.Set
                (
                    _stagePlay.onFinished,
                    () => 
                    {
                        _stageController.ShowStage();
                        ActiveAnimation.Play(_menuAnim, AnimOpenStageList, AnimationOrTween.Direction.Forward);
                    }
                );
            }
            else
            {
                _stageController.ShowStageInstant();
            }

            _screenState = State.Stage;
        }

        /// <summary>
        /// Reverses the two-step opening: first the menu animation plays backwards, then the stage
        /// tween plays back. The world list is reactivated only once both have finished.
        /// </summary>
        private void BackToWorld()
        {
            _homeButton.gameObject.SetActive(false);
            var anim = ActiveAnimation.Play(_menuAnim, AnimOpenStageList, AnimationOrTween.Direction.Reverse);
            EventDelegate.Set
            (
                anim.onFinished,
                () => 
                {
                    _stagePlay.Play(false);
                    EventDelegate.Set
                    (
                        _stagePlay.onFinished,
                        () => 
                        {
                            _worldController.gameObject.SetActive(true);
                            _stageController.gameObject.SetActive(false);
                        }
                    );
                }
            );

            _screenState = State.World;
        }

        /// <summary>
        /// Shows the detail panel for a stage and plays the details animation. `useAnimation` is
        /// not read here.
        /// </summary>
        public void SelectStage(GameMissionStage stage, UserMission.StageData completion, bool useAnimation)
        {
            _stageController.ShowDetails();
            _stageController.SetStage(stage, completion);
            var anim = ActiveAnimation.Play(_menuAnim, AnimOpenDetails, AnimationOrTween.Direction.Forward);
            EventDelegate.Set
            (
                anim.onFinished,
                () => 
                {
                    // After the details animation, the training tutorial step may run and then
                    // calls the details' `SetupMission`.
                    TutorialManager.HandleTutorialUI
                    (
                        TutorialManager.Step.TrainingItemInfo, 
                        _stageController.GetDetails().SetupMission
                    );
                }
            );

            _screenState = State.Details;
        }

        /// <summary>
        /// Goes back from details to the stage list by replaying the stage-list animation forward,
        /// not by reversing the details animation.
        /// </summary>
        public void BackToStage()
        {
            _stageController.ShowStage();
            ActiveAnimation.Play(_menuAnim, AnimOpenStageList, AnimationOrTween.Direction.Forward);
            _screenState = State.Stage;
        }

        private void Home()
        {
            UtilScreen.ChangeScreen(EnumScreen.HomeScreen);
        }

        /// <summary>
        /// Goes up one level: details to stage list, stage list to world list, world list to the
        /// home screen.
        /// </summary>
        private void Back()
        {
            switch (_screenState)
            {
                case State.World:
                    Home();
                    break;
                case State.Stage:
                    BackToWorld();
                    break;
                case State.Details:
                    BackToStage();
                    break;
            }
        }

        public void ShowOverlay(bool isShown)
        {
            _overlay.SetActive(isShown);
        }
    }

}
