/*
 * Runs the match screen: it owns the MatchController that plays out rounds, wires its events to
 * the HUD, billboards, emotes, camera controls and audio, and paces what happens between rounds.
 * PrepareScreen runs once and then SetupMatch runs again for every round: it builds a new Stats
 * object, calls PrepareRound, and the intro or start logic leads to StartRound and then StartGame.
 * EndGame schedules the result, side-change or end-of-match sequence on timers, and those timers
 * call SetupMatch again through ShowNextRound. When a player rejoins a synced match, the skip
 * flags let rounds be simulated silently up to a target time. After that, a ping-driven
 * fast-forward catches the simulation up to the server.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TELVILIO;
using System;

namespace TELVILIO
{
    public class MatchScreen : BaseExtendScreen<MatchScreen>
    {
        public MatchController Match { get; private set; }
        /// <summary>
        /// Replaced by a new object from DataMatchStat.InitializeRound on every SetupMatch call, so
        /// references to the previous round's stats go stale after ShowNextRound.
        /// </summary>
        public DataMatchStat Stats { get; private set; }
        public MatchPool AssetPool { get; private set; }

        public MatchView View;

        public MatchHeader Header;
        public MatchStatistic Statistic;
        public MatchKillfeed Killfeed;
        public MatchPersonalStats PlayerProfile;
        public MatchBombTimer BombTimer;
        public MatchBombAlert BombAlert;
        public MatchTrait TraitUI;

        public MatchIntroUI MatchIntroUI;
        public MatchRoundResult RoundResult;
        public MatchRoleExchange RoleExchange;
        public MatchEndResult EndResult;
        public MatchBombProgress BombProgress;
        public MatchCameraInfo CameraInfo;

        public CameraController Cam;

        // Tab buttons
        public GameObject TeamTab;
        public GameObject OppTab;
        public Transform TeamOpenSprite;
        public Transform OppOpenSprite;

        // Camera buttons
        public GameObject CamBirdViewBlock;
        public GameObject CamThirdPersonBlock;
        public GameObject CamFirstPersonBlock;
        public UILabel CamZoomLabel;

        // Stat buttons
        public GameObject GlobalStatBlock;

        /// <summary>
        /// Ten HUD slots. PrepareRound and StartRound put the local team in slots 0–4 and the
        /// opponent in slots 5–9.
        /// </summary>
        public List<MatchPlayerStats> Players;
        /// <summary>
        /// Filled once by FirstInitialization, five per team in TeamList order. StartRound indexes
        /// it 0–9, so it must hold ten entries.
        /// </summary>
        public List<MatchBillboardPlayer> PlayerInfo;
        public MatchBillboardBomb BombInfo;

        public Animation TacticInfoAnim;
        public GameObject TacticInfoContainer;
        public EmoteSelection EmoteSelection;
        public EmotePopup EmotePopupHome;
        public EmotePopup EmotePopupAway;

        public UIPlayTween ActionTween;

        public Transform BillboardContainer;
        public Transform BillboardTemplateContainer;        
        /// <summary>
        /// Used only as clone sources in FirstInitialization, which destroys both templates
        /// afterwards, so billboards cannot be created again later.
        /// </summary>
        public MatchBillboardPlayer PlayerBillboardTemplate;
        public BillboardPort BillboardViewerTemplate;
                
        public AudioSource GameBGM;
        public AudioSource GameSFX;

        [Header("Match Type Switch")]
        public UITexture RoundLeftTexture;
        public UITexture RoundRightTexture;
        public UITexture RoundLogoTexture;

        public ButtonTELVILIO ZoomButton;
        public BaseUserCards OppCard;
        public AudioListener SoundListener;

        /// <summary>
        /// True while the controller is being driven through simulated time. PrepareRound clears
        /// it, and ContinueMatchToTime and EndGame also clear it once the skip target is reached.
        /// </summary>
        public bool IsSkipping { get; private set; }
        /// <summary>
        /// Set by StartSkipping before the first round and kept across rounds until the skip target
        /// is reached. While it is set, sync setup, the round-start BGM and the delayed result
        /// screens are skipped.
        /// </summary>
        public bool IsSkippingRound { get; private set; }
        /// <summary>
        /// Absolute match time, in seconds, that a rejoining player is skipped forward to. It is
        /// set only by StartSkipping.
        /// </summary>
        public float TargetTimeSkip { get; private set; }
        /// <summary>
        /// PlaySFX drops every sound while this is set. Sounds are not queued, so effects raised
        /// during a skip are lost.
        /// </summary>
        public bool IsSFXMuted { get; private set; }

        public GameObject Overlay3D;
        public UIPlayTween OverlayTween;

        public GameObject BuffTooltip;
        public GameObject LoadingBlock;

        public GameObject ButtonSkip;

        /// <summary>
        /// Set by RefineSyncSkip and consumed by the next successful ping, which turns it into a
        /// single FastForward run.
        /// </summary>
        private bool _isNeedFastForward;

        /// <summary>
        /// The listener is disabled before base.Awake, and PrepareScreen later hands it to
        /// MainLoader. The pool is created before it is fetched. View is initialized before
        /// MatchController receives it.
        /// </summary>
        protected override void Awake()
        {
            SoundListener.enabled = false;

            base.Awake();

            UtilSleep.SleepSetting(false);
            MatchPool.CreateInstance();
            AssetPool = MatchPool.GetInstance();

            View.Initialize();

            Match = new MatchController(this, View);
        }

        /// <summary>
        /// The whole simulation advances here, one MatchUpdate per physics step. FastForward adds
        /// extra updates on top of these.
        /// </summary>
        private void FixedUpdate()
        {
            Match.MatchUpdate();
        }

        /// <summary>
        /// Order matters. FirstInitialization needs Match.TeamList from Awake. SkipInitialization
        /// must set IsSkippingRound before SetupMatch, so that SetupMatch leaves out sync setup and
        /// PrepareRound leaves out the BGM.
        /// </summary>
        public override void PrepareScreen()
        {
            base.PrepareScreen();

            MainLoader.Instance.ChangeListener(SoundListener);

            FirstInitialization();
            SkipInitialization();

            SetupMatch();
        }

        public void SkipRoundConfirm()
        {
            // Only a Yes answer runs SkipRound. The No callback is null, so declining just closes
            // the popup.
            GeneralPopUpConfirmation.ShowConfirmation(
                "Skip Round",
                "Are you sure you want to skip this round?",
                "Yes",
                "No",
                SkipRound,
                null
            );
        }

        /// <summary>
        /// InitSkip shows the loading block first. The two-frame delay lets it appear before the
        /// synchronous SkipToRoundEnd does its work. IsSkipping stays true until the next
        /// PrepareRound.
        /// </summary>
        private void SkipRound()
        {
            InitSkip();

            UtilGeneral.RunWithFrameDelay(2, () =>
            {
                IsSkipping = true;
                Match.SkipToRoundEnd();

                FinishSkip();
            });
        }

        /// <summary>
        /// Marks the round stats as skipped and mutes SFX, so the burst of simulated events makes
        /// no sound. The loading block covers the screen until FinishSkip.
        /// </summary>
        private void InitSkip()
        {
            Stats.NoSkip = false;
            IsSFXMuted = true;

            LoadingBlock.SetActive(true);
        }

        /// <summary>
        /// Reverses InitSkip after the controller and every billboard have been brought to the
        /// post-skip state.
        /// </summary>
        private void FinishSkip()
        {
            Match.RefineSkipRound();

            foreach (MatchBillboardPlayer info in PlayerInfo)
            {
                info.SkipRound();
            }

            IsSFXMuted = false;

            LoadingBlock.SetActive(false);
        }

        /// <summary>
        /// Used for the first round of a rejoin. It waits two frames so the loading block shows
        /// before the skip runs.
        /// </summary>
        private void SkipMatchToTime(float targetTime)
        {
            InitSkip();

            UtilGeneral.RunWithFrameDelay(2, () => ContinueMatchToTime(targetTime));
        }

        /// <summary>
        /// Starts the round and simulates it up to targetTime. For later rounds, StartGame calls
        /// this directly without the frame delay.
        /// </summary>
        private void ContinueMatchToTime(float targetTime)
        {
            Match.StartGame();

            IsSkipping = true;
            // The returned flag reports whether the target time was reached in this round. EndGame
            // may also clear IsSkippingRound while the skip is running.
            bool isSkippingRound = Match.SkipToTime(targetTime);

            // When the target was not reached and IsSkippingRound is still set, nothing is
            // finished. The loading block and muting stay, and the next round's StartGame
            // continues with the same TargetTimeSkip.
            if (isSkippingRound || !IsSkippingRound)
            {
                IsSkipping = false;
                IsSkippingRound = false;

                // Sync callbacks and music are restored only when the match continues. A finished
                // match goes straight to FinishSkip.
                bool isNoNextGame = NoNextGame();

                if (!isNoNextGame)
                {
                    if (UtilSync.IsSyncMatch)
                    {
                        RefineSyncSkip();
                    }

                    RefineSoundSkip();
                }

                FinishSkip();
            }
        }

        /// <summary>
        /// Restores the music that matches the bomb state at the skip target. If the bomb is
        /// already planted, its tick restarts as well, because no sound ran during the skip.
        /// </summary>
        private void RefineSoundSkip()
        {
            if (Match.Bomb.IsActivated)
            {
                PlayBGM(UtilSound.BGMType.MatchBombPlanted);

                Match.StartBombTick();
            }
            else
            {
                PlayBGM(UtilSound.BGMType.MatchBeforePlanted);
            }
        }

        public void ShowBuff()
        {
            BuffTooltip.SetActive(true);
        }

        public void CloseBuff()
        {
            BuffTooltip.SetActive(false);
        }

        #region Initialization

        /// <summary>
        /// Runs once per screen. It gives each team's five players a billboard and a screen anchor
        /// and links the billboard back to the player. It assumes every team has at least five
        /// players.
        /// </summary>
        private void FirstInitialization()
        {
            // Setup Billboard
            foreach (TeamController team in Match.TeamList)
            {
                int additionalIndex = 0;
                // Counter-terrorist billboards get indices 5–9 and terrorists 0–4, whatever the
                // team order is in TeamList.
                if (team.TeamType == TeamController.SideType.CounterTerrorist)
                {
                    additionalIndex = 5;
                }

                for (int i = 0; i < 5; i++)
                {
                    PlayerController player = team.PlayerList[i];

                    MatchBillboardPlayer billboard = UtilGeneral.InstantiateObject<MatchBillboardPlayer>(PlayerBillboardTemplate.gameObject, BillboardTemplateContainer);
                    BillboardPort billboardViewer = UtilGeneral.InstantiateObject<BillboardPort>(BillboardViewerTemplate.gameObject, BillboardContainer);
                    billboard.Setup(player, Match, additionalIndex + i, billboardViewer);
                    PlayerInfo.Add(billboard);

                    string teamName = string.Empty;

                    if (team.TeamType == TeamController.SideType.Terrorist)
                    {
                        teamName = "TR";
                        billboard.HealthBar.color = UtilColor.GetMatchSideColor(true);
                    }
                    else
                    {
                        teamName = "CT";
                        billboard.HealthBar.color = UtilColor.GetMatchSideColor(false);
                    }

                    // For example, the third terrorist becomes "TR3 Billboard" with "TR3 Anchor".
                    billboard.name = string.Format("{0}{1} Billboard", teamName, i + 1);
                    billboardViewer.name = string.Format("{0}{1} Anchor", teamName, i + 1);

                    player.Billboard = billboard;
                }
            }

            // The templates are removed after cloning. Calling this method a second time would
            // reference destroyed objects.
            Destroy(PlayerBillboardTemplate.gameObject);
            Destroy(BillboardViewerTemplate.gameObject);
        }

        /// <summary>
        /// Only a synced match whose saved session says the player was in it leads to a skip. The
        /// session is reset in every synced case, so the skip can only be triggered once.
        /// </summary>
        private void SkipInitialization()
        {
            //Skip if User in the Match

            bool isSkipping = false;
            float targetTimeSkip = 0f;

            if (UtilSync.IsSyncMatch)
            {
                UserDataPersistenceSystem.UserMatchSyncSessionData matchInfo = BasePersistenceSystem<UserDataPersistenceSystem>.GetInstance().MatchSyncSession;

                if (matchInfo.WasOnMatch)
                {
                    isSkipping = true;
                    // Server-side elapsed time at reconnect plus the local time that has passed
                    // since then. For example, 30 s elapsed at a timestamp of 100 s, with
                    // unscaledTime now 104 s, gives a target of 34 s.
                    targetTimeSkip = UtilSync.GetMatchReconnectElapsedTime() + (Time.unscaledTime - UtilSync.GetMatchReconnectTimestamp());
                }

                matchInfo.Reset();
            }

            // A zero or negative target means there is nothing to catch up, so no skip flags are
            // set.
            if (isSkipping && targetTimeSkip > 0f)
            {
                StartSkipping(targetTimeSkip);
            }
        }
        /// <summary>
        /// Only arms the skip. The simulation does not move until StartGame sees IsSkippingRound at
        /// the next round start.
        /// </summary>
        private void StartSkipping(float targetTime)
        {
            IsSkippingRound = true;
            IsSFXMuted = true;
            TargetTimeSkip = targetTime;
        }

        #endregion

        /// <summary>
        /// Runs before every round, both from PrepareScreen and from ShowNextRound.
        /// </summary>
        private void SetupMatch()
        {
            // Without match data nothing is set up, and Stats keeps its previous value.
            if (DataMatchStat.GetInstance() == null)
            {
                return;
            }

            // During a rejoin skip, the sync callbacks and ping are registered later by
            // RefineSyncSkip, once the skip reaches its target.
            if (UtilSync.IsSyncMatch && !IsSkippingRound)
            {
                SetupSyncMatch();
            }

            Stats = DataMatchStat.InitializeRound();

            // Plain assignment, so repeating this every round replaces the handlers instead of
            // adding duplicates.
            Cam.OnZoomSet = OnZoomSet;
            Cam.OnPlayerFocus = OnPlayerFocus;

            PrepareRound();

            UtilImage.SetMatchRound(RoundLeftTexture, RoundRightTexture, RoundLogoTexture, Stats.GetMatchType());
        }

        public void ShowPlantProgress(PlayerController player)
        {
            // The progress bar is re-parented under the acting player's billboard. Position and
            // scale are reset because the previous parent's local values would otherwise carry
            // over.
            UtilGeneral.SetParent(BombProgress.gameObject, player.Billboard.UpperContainer);

            BombProgress.transform.localPosition = Vector3.zero;
            BombProgress.transform.localScale = Vector3.one;

            BombProgress.ShowPlantProgress(player);
        }

        public void ShowDefuseProgress(PlayerController player)
        {
            UtilGeneral.SetParent(BombProgress.gameObject, player.Billboard.UpperContainer);

            BombProgress.transform.localPosition = Vector3.zero;
            BombProgress.transform.localScale = Vector3.one;

            BombProgress.ShowDefuseProgress(player);
        }

        public void SetBombTimer()
        {
            BombTimer.gameObject.SetActive(true);
        }
        public void RemoveBombTimer()
        {
            BombTimer.gameObject.SetActive(false);
        }

        public void SetFreeCamera()
        {
            Cam.SetFreeCamera();
        }
        public void ToggleCamType()
        {
            Cam.ToggleCamType();
            AdjustCameraUI();
        }

        public void ToggleCamZoom()
        {
            Cam.ToggleCamZoom();
            AdjustCameraUI();
        }

        /// <summary>
        /// Shows the single block that matches the current camera type. Zooming and per-zoom
        /// billboard scaling apply only in bird view. The other views fix billboards at scale 1 and
        /// turn on depth checking for their viewports.
        /// </summary>
        private void AdjustCameraUI()
        {
            CamBirdViewBlock.SetActive(Cam.CameraType == CameraController.CamType.BirdView);
            CamThirdPersonBlock.SetActive(Cam.CameraType == CameraController.CamType.ThirdPerson);
            CamFirstPersonBlock.SetActive(Cam.CameraType == CameraController.CamType.FirstPerson);

            if (Cam.CameraType == CameraController.CamType.BirdView)
            {
                ZoomButton.isEnabled = true;

                foreach (MatchBillboardPlayer billboard in PlayerInfo)
                {
                    billboard.AdjustScale();
                    billboard.ViewPort.IsCheckZAxis = false;
                }
            }
            else
            {
                ZoomButton.isEnabled = false;

                foreach (MatchBillboardPlayer billboard in PlayerInfo)
                {
                    billboard.AdjustScale(1f);
                    billboard.ViewPort.IsCheckZAxis = true;
                }
            }

            // ZoomLevel is zero-based, so level 0 is shown as "1".
            CamZoomLabel.text = (Cam.ZoomLevel + 1).ToString();
        }

        public void ToggleTeamTab()
        {

            TeamTab.SetActive(!TeamTab.activeSelf);

            // The arrow points at −90° while the tab is open and at 90° while it is closed.
            if (TeamTab.activeSelf)
                TeamOpenSprite.localRotation = Quaternion.Euler(0, 0, -90f);
            else
                TeamOpenSprite.localRotation = Quaternion.Euler(0, 0, 90f);
        }

        public void ToggleOppTab()
        {
            OppTab.SetActive(!OppTab.activeSelf);

            if (OppTab.activeSelf)
                OppOpenSprite.localRotation = Quaternion.Euler(0, 0, -90f);
            else
                OppOpenSprite.localRotation = Quaternion.Euler(0, 0, 90f);
        }

        public void ShowGlobalStat()
        {
            GlobalStatBlock.SetActive(true);
        }

        public void HideGlobalStat()
        {
            GlobalStatBlock.SetActive(false);
        }

        public void ToggleEmoteSelection()
        {
            EmoteSelection.Toggle();
        }

        public void HideEmoteSelection()
        {
            EmoteSelection.Hide();
        }

        public void ShowEmoteByID(int emoteID)
        {
            // IDs that are not defined in EnumEmote are ignored.
            if (Enum.IsDefined(typeof(EnumEmote), emoteID))
            {
                ShowEmote((EnumEmote)emoteID);
            }
        }

        public void ShowEmote(EnumEmote emote)
        {
            // The player's own emote always shows at once. In a synced match it is sent to the
            // server. Otherwise the opponent popup answers with a random emote after 1 to 2.5
            // seconds.
            EmotePopupHome.ShowEmote(emote);

            if (UtilSync.IsSyncMatch)
            {
                UtilSync.ShowEmote(emote);
            }
            else
            {
                float randomWaitInSeconds = UnityEngine.Random.Range(1f, 2.5f);

                EmotePopupAway.ShowRandomEmoteDelayed(randomWaitInSeconds);
            }

            HideEmoteSelection();
        }

        /// <summary>
        /// Only happens in Sync match
        /// </summary>
        /// <param name="emoteID"></param>
        private void ShowOpponentEmote(int emoteID)
        {
            // Registered as the sync opponent-emote callback in SetupSyncMatch. Unknown IDs are
            // dropped.
            if (Enum.IsDefined(typeof(EnumEmote), emoteID))
            {
                EmotePopupAway.ShowEmote((EnumEmote)emoteID);
            }
        }

        /// <summary>
        /// Registers the sync callbacks that SetupMatch left out during the skip. If the server
        /// says the round had already started, the next successful ping triggers a fast-forward.
        /// </summary>
        private void RefineSyncSkip()
        {
            SetupSyncMatch();

            EnumMatchSyncState syncState = UtilSync.GetMatchReconnectState();

            if (syncState == EnumMatchSyncState.ROUND_STARTED)
            {
                PrepareFastForward();
            }
        }

        private void PrepareFastForward()
        {
            _isNeedFastForward = true;
        }

        private void StartFastForward(int targetTurn, float targetTime)
        {
            StartCoroutine(FastForward(targetTurn, targetTime));
        }

        /// <summary>
        /// Replays the match faster than real time. After each physics step it runs three extra
        /// MatchUpdate calls on top of FixedUpdate's own call, and it decrements targetTurn once
        /// per batch of three. For example, targetTurn 10 gives at least 10 batches, which is 30
        /// extra updates.
        /// </summary>
        private IEnumerator FastForward(int targetTurn, float targetTime)
        {
            bool isFastForwarding = true;
            bool isMatchEnded = false;
            const int fastForwardUpdateCount = 3;
            int updateCount = 0;
            WaitForFixedUpdate waitRoutine = new WaitForFixedUpdate();

            while (!isMatchEnded && isFastForwarding)
            {
                yield return waitRoutine;

                //Update 3 time in a row
                while (!isMatchEnded && updateCount < fastForwardUpdateCount)
                {
                    Match.MatchUpdate();
                    ++updateCount;

                    // While an error popup or anything else holds the game in Paused, the extra
                    // updates stop until the state returns to Running.
                    if (Match.State == MatchController.GameState.Paused)
                    {
                        while (Match.State != MatchController.GameState.Running)
                        {
                            yield return waitRoutine;
                        }
                    }

                    isMatchEnded = Match.State == MatchController.GameState.Ended;
                }

                --targetTurn;
                updateCount = 0;

                // It stops once the turn count runs out and TimeElapsed has reached targetTime
                // plus 0.12. An Ended state also stops the outer loop.
                isFastForwarding = targetTurn > 0 || Match.TimeElapsed < targetTime + 0.12f;
            }
        }

        private void SetupSyncMatch()
        {
            // Error code 1 is the same one ExitCurrentMatch passes to Disconnect. The ping
            // callback is set after StartPing.
            UtilSync.SetOpponentEmoteCallback(ShowOpponentEmote);
            UtilSync.SetSocketErrorCallback(1, HandleSyncError);
            UtilSync.StartPing();

            UtilSync.SetPingReceivedCallback(OnPingReceived);
        }

        private void OnPingReceived(bool isReceived, PingResponseData responseData)
        {
            // A missed ping is handled like a socket error: the session is saved, the connection
            // is dropped, and the reconnect popup is shown.
            if (!isReceived)
            {
                ExitCurrentMatch();
                ShowSyncErrorPopup("Your connection is not stable. Please check your network connection and try again.");
            }
            else if (_isNeedFastForward)
            {
                _isNeedFastForward = false;

                // Server elapsed time plus the time since the last ping, minus local elapsed time,
                // gives the time left to catch up. For example, 40 + 0.5 − 37 = 3.5 s. Dividing by
                // the constant and rounding up gives 39 update batches.
                float timeToGo = responseData.TimeMatchElapsed + responseData.TimeSinceLastPing - Match.TimeElapsed;
                int numberOfUpdate = Mathf.CeilToInt(timeToGo / 0.089999996f);

                StartFastForward(numberOfUpdate, timeToGo);
            }
        }

        /// <summary>
        /// The error is treated the same way whether or not isResolved is set.
        /// </summary>
        private void HandleSyncError(bool isResolved, string errorMessage)
        {
            Debug.Log(string.Format("[MatchSync] Socket error: {0}, resolved {1}", errorMessage, isResolved));

            ExitCurrentMatch();
            ShowSyncErrorPopup("There was a problem connecting to the Match Server.");
        }

        private void ExitCurrentMatch()
        {
            UserDataPersistenceSystem.UserMatchSyncSessionData session = BasePersistenceSystem<UserDataPersistenceSystem>.GetInstance().MatchSyncSession;
            // The room ID is stored in the persisted session before disconnecting.
            session.SaveMatch(UtilSync.GetMatchRoomID());

            UtilSync.Disconnect(1, null);
        }

        private void ShowSyncErrorPopup(string message)
        {
            // The game is paused before the popup, and FastForward waits on Paused, so nothing
            // advances while the player chooses between Reconnect and Exit.
            Match.EarlyTraitEnd();
            Match.PauseGame();

            GeneralPopUpConfirmation.ShowConfirmation(
                "Connection Error",
                message,
                "Reconnect",
                "Exit",
                Reconnect,
                ExitBackHome
            );
        }

        private void ExitBackHome()
        {
            // A pending match start is cancelled before pooled objects are returned and the screen
            // changes.
            if (MatchRoomManager.IsReady)
            {
                MatchRoomManager.CancelStart();
            }
            AssetPool.RetrieveAllUsedPool();
            UtilScreen.ChangeScreen(2);
        }

        private void Reconnect()
        {
            // The loading block covers the screen while ResumeMatch runs. A failed resume leads to
            // ExitBackHome.
            LoadingBlock.SetActive(true);

            MatchRoomManager.ResumeMatch(OnMatchResumed, OnResumeFailed);
        }

        private void OnMatchResumed()
        {
            AssetPool.RetrieveAllUsedPool();
        }

        private void OnResumeFailed()
        {
            ExitBackHome();
        }

        private void ShowRoundResult(int winnerSide, DataPlayerStats mvpData)
        {
            TooltipBuff.HideAllTooltipBuff();

            PlayerController mvp = MatchController.Instance.GetPlayer(mvpData);

            RoundResult.ShowRoundResult(Stats.Round, winnerSide, mvp);

            // XOR maps the winning side to a score index relative to the player's side. With Side
            // 0, a winner of 0 gives index 0. With Side 1, a winner of 0 gives index 1.
            int teamIndex = winnerSide ^ Stats.Side;
            // The win animation is chosen by comparing the winner with SideVisual, not with Side.
            Header.AnimateWinScore(winnerSide == Stats.SideVisual, Stats.Score[teamIndex]);
        }

        private void HideRoundResult()
        {
            RoundResult.gameObject.SetActive(false);
        }

        private void HideAdditionalResult()
        {
            EndResult.gameObject.SetActive(false);
        }

        private void ShowNextRound()
        {
            AssetPool.RetrieveAllUsedPool();
            SetupMatch();
        }

        private void ShowRoleExchange()
        {
            RoleExchange.ShowRoleExchange(Stats);
        }

        private void ShowEndResult()
        {
            EndResult.ShowEndResult();
        }

        private void ShowEndMatch()
        {
            Stats.EndMatch();
            AssetPool.RetrieveAllUsedPool();
            MatchRoomManager.EndMatch(GoToResultScreen);
        }

        private void GoToResultScreen()
        {
            UtilScreen.ChangeScreen(4);
        }

        /// <summary>
        /// True as soon as either score reaches ScoreToWin. EndGame checks it after Stats.EndRound,
        /// so the round just played is counted.
        /// </summary>
        private bool NoNextGame()
        {
            return Stats.Score[0] >= DataMatchStat.ScoreToWin ||
                   Stats.Score[1] >= DataMatchStat.ScoreToWin;
        }

        #region Camera Function

        // Camera Operation
        public void OnZoomSet(float zoomValue)
        {
            foreach (MatchBillboardPlayer player in PlayerInfo)
            {
                player.AdjustZoom(zoomValue);
            }

            BombInfo.AdjustScale(zoomValue);
        }

        /// <summary>
        /// Either player may be null. The previous player's toggle block is hidden before the new
        /// player's is shown.
        /// </summary>
        public void OnPlayerFocus(PlayerController prevPlayer, PlayerController newPlayer)
        {
            MatchController.Instance.View.SetPlayerFocus(newPlayer);

            if (prevPlayer != null)
            {
                prevPlayer.Info.ToggleBlock.SetActive(false);
            }

            if (newPlayer != null)
            {
                newPlayer.Info.ToggleBlock.SetActive(true);
            }
        }

        #endregion

        /// <summary>
        /// Plays the action tween in reverse and clears the bomb progress and emote picker when a
        /// round ends.
        /// </summary>
        public void HideAction()
        {
            ActionTween.Play(false);
            BombProgress.HideProgress();
            HideEmoteSelection();
        }
        #region Match Operation

        public void InitGame()
        {
            TeamTab.SetActive(false);
            OppTab.SetActive(false);

            GlobalStatBlock.SetActive(false);
            ShowTacticInfo(false);
        }

        /// <summary>
        /// Resets the HUD, stats, killfeed, traits and billboards before Match.PrepareGame. Then it
        /// relinks every player to a HUD slot and prepares the camera before the camera UI reads
        /// its state.
        /// </summary>
        public void PrepareRound()
        {
            InitGame();
            RemoveBombTimer();
            Stats.PrepareRound();
            Killfeed.PrepareRound();

            TraitUI.PrepareRound();

            foreach (MatchBillboardPlayer info in PlayerInfo)
                info.PrepareRound();


            IsSkipping = false;
            Match.PrepareGame();

            foreach (TeamController team in Match.TeamList)
            {
                int index = 0;

                // The team with the local player's TeamIndex gets slots 0–4, and the other team
                // gets slots 5–9.
                if (team.TeamIndex != Stats.PlayerIndex)
                {
                    index = 5;
                }

                for (int i = 0; i < 5; i++)
                {
                    PlayerController player = team.PlayerList[i];

                    player.Info = Players[i + index];
                    player.Info.Unselect();
                }
            }

            // The camera is prepared first because AdjustCameraUI reads CameraType and ZoomLevel
            // from it.
            Match.PrepareCamera();
            AdjustCameraUI();

            foreach (MatchBillboardPlayer info in PlayerInfo)
            {
                info.Hide();
            }

            Header.RoundUpdate();
            EmoteSelection.RoundUpdate();
            EmotePopupHome.RoundUpdate(true);
            EmotePopupAway.RoundUpdate(false);

            // During a rejoin skip, the music stays silent until RefineSoundSkip picks the right
            // track.
            if (!IsSkippingRound)
            {
                PlayBGM(UtilSound.BGMType.MatchBeforePlanted);
            }
        }

        /// <summary>
        /// In a synced match, the server is told the round starts and StartRound waits for the
        /// other player. Offline, tutorial step 8 can take over by receiving StartRound as its
        /// callback and returning true.
        /// </summary>
        public void CheckStartRound()
        {
            if (UtilSync.IsSyncMatch)
            {
                UtilSync.StartRound();
                StartCoroutine(WaitForOtherPlayerReady());
            }
            else
            {
                if (TutorialManager.HandleTutorialUI(8, StartRound)) return;

                StartRound();
            }
        }

        private IEnumerator WaitForOtherPlayerReady()
        {
            return UtilSync.WaitForStartRound(StartRound);
        }

        /// <summary>
        /// Binds each HUD slot to its stats and player for the new round. Slots 0–4 use the local
        /// player's stats and the team at SideVisual. Slots 5–9 use the opponent's stats and team 1
        /// − SideVisual.
        /// </summary>
        public void StartRound()
        {
            // IsPlayerOpponent swaps the two stat arrays, so the first five slots always show the
            // local player's data.
            DataPlayerStats[] stats = !Stats.IsPlayerOpponent ? Stats.PlayerList : Stats.OppPlayerList;
            DataPlayerStats[] opponentStats = !Stats.IsPlayerOpponent ? Stats.OppPlayerList : Stats.PlayerList;

            for (int i = 0; i < 10; i++)
            {
                PlayerController player;
                if (i < 5)
                {
                    player = Match.TeamList[Stats.SideVisual].PlayerList[i];
                    Players[i].StartGame(stats[i], player);
                }
                else
                {
                    player = Match.TeamList[1 - Stats.SideVisual].PlayerList[i - 5];
                    Players[i].StartGame(opponentStats[i - 5], player);
                }

                PlayerInfo[i].RoundUpdate();
            }

            ActionTween.Play(true);
            // InitGame closed both tabs, so toggling here opens them with their arrows at −90°.
            ToggleTeamTab();
            ToggleOppTab();
            Statistic.RoundUpdate(Players);

            ActiveAnimation.Play(TacticInfoAnim, "ActiveCardThumbEnd", AnimationOrTween.Direction.Forward);

            StartGame();
        }
        private void AnimTacticOnFinished()
        {
            StartCoroutine(DelayAnimationTacticOnFinished());
        }

        private IEnumerator DelayAnimationTacticOnFinished()
        {
            yield return null;
        }

        /// <summary>
        /// A normal round starts at once. A rejoin skip in the first round goes through the
        /// two-frame delay. Later rounds of a skip continue directly toward TargetTimeSkip.
        /// </summary>
        private void StartGame()
        {
            if (!IsSkippingRound)
            {
                Match.StartGame();
            }
            else if (Stats.Round == 0)
            {
                SkipMatchToTime(TargetTimeSkip);
            }
            else
            {
                ContinueMatchToTime(TargetTimeSkip);
            }
        }

        public void ShowTacticInfo(bool cond)
        {
            TacticInfoContainer.SetActive(cond);
        }

        /// <summary>
        /// Closes the round. In normal play it schedules, in seconds after the call: the win sound
        /// at 0, the result sound at 2, the round result at 5, and at 8 hiding it and going on to
        /// the end result, side change or next round. End of match or leaving the side change
        /// follows at 11.
        /// </summary>
        public void EndGame(int winSide, bool defuseSFX, bool skipMode)
        {
            DataPlayerStats mvp = Stats.EndRound(winSide, skipMode);


            float soundTimer1 = 2f;
            float roundResultTimer = 5f;
            float hideRoundTimer = 8f;

            float roleExchangeTimer = 11f;
            float endMatchTimer = 11f;

            bool isNoNextGame = NoNextGame();

            bool isChangeSide = Stats.ChangeSide;

            HideAction();
            StopBGM();

            // When the match is already decided during a skip, skipping stops so the final results
            // are shown normally.
            if (IsSkippingRound && isNoNextGame)
            {
                IsSkippingRound = false;
            }

            if (IsSkippingRound)
            {
                // If the skipped simulation has landed between the reconnect time and the skip
                // target, the skip ends here and the round end is reported to the server.
                if (Match.TimeElapsed >= UtilSync.GetMatchReconnectElapsedTime() && Match.TimeElapsed <= TargetTimeSkip)
                {
                    IsSkipping = false;
                    IsSkippingRound = false;

                    if (UtilSync.IsSyncMatch)
                    {
                        UtilSync.EndRound();
                    }
                }

                // While skipping, the next round starts at once, with no result screens or delays.
                ShowNextRound();
            }
            else
            {
                if (UtilSync.IsSyncMatch)
                {
                    UtilSync.EndRound();
                }

                SoundWin(winSide, defuseSFX);

                UtilGeneral.RunWithSecondDelay(soundTimer1, () => SoundResult(winSide));
                UtilGeneral.RunWithSecondDelay(roundResultTimer, () => ShowRoundResult(winSide, mvp));

                if (isNoNextGame)
                {
                    UtilGeneral.RunWithSecondDelay(hideRoundTimer, () =>
                    {
                        HideRoundResult();
                        ShowEndResult();
                        SoundEnd();
                    });

                    UtilGeneral.RunWithSecondDelay(endMatchTimer, () =>
                    {
                        HideAdditionalResult();
                        ShowEndMatch();
                    });
                }
                else if (isChangeSide)
                {
                    UtilGeneral.RunWithSecondDelay(hideRoundTimer, () =>
                    {
                        HideRoundResult();
                        ShowRoleExchange();
                    });

                    if (UtilSync.IsSyncMatch)
                    {
                        UtilGeneral.RunWithSecondDelay(roleExchangeTimer, () =>
                        {
                            // In a synced match, after the side change the client also waits for
                            // the server's end-of-round signal before moving on.
                            StartCoroutine(UtilSync.WaitForEndRound(() =>
                            {
                                HideAdditionalResult();
                                ShowNextRound();
                            }));
                        });
                    }
                    else
                    {
                        UtilGeneral.RunWithSecondDelay(roleExchangeTimer, () =>
                        {
                            HideAdditionalResult();
                            ShowNextRound();
                        });
                    }
                }
                else
                {
                    if (UtilSync.IsSyncMatch)
                    {
                        UtilGeneral.RunWithSecondDelay(hideRoundTimer, () =>
                        {
                            HideRoundResult();
                            StartCoroutine(UtilSync.WaitForEndRound(() =>
                            {
                                ShowNextRound();
                            }));
                        });
                    }
                    else
                    {
                        UtilGeneral.RunWithSecondDelay(hideRoundTimer, () =>
                        {
                            HideRoundResult();
                            ShowNextRound();
                        });
                    }
                }
            }
        }

        private void SoundWin(int winSide, bool defuseSFX)
        {
            MatchPool.Sound winSFX;

            // Side 0 gets the terrorist win sound, and any other value gets the counter-terrorist
            // sound.
            if (winSide == 0)
            {
                winSFX = MatchPool.Sound.WinTerrorist;
            }
            else
            {
                winSFX = MatchPool.Sound.WinCounterTerrorist;
            }


            // After a defuse, the defuse sound plays first and the win sound follows 1.8 seconds
            // later, so they do not overlap.
            if (defuseSFX)
            {
                PlaySFX(MatchPool.Sound.BombDefused);
                UtilGeneral.RunWithSecondDelay(1.8f, () =>
                {
                    PlaySFX(winSFX);
                });
            }
            else
            {
                PlaySFX(winSFX);
            }

        }

        /// <summary>
        /// Plays a win or loss sound from the local player's point of view, based on Stats.Side.
        /// </summary>
        private void SoundResult(int winSide)
        {
            if (UtilMatch.IsWinner(Stats.Side, winSide))
            {
                PlaySFX(MatchPool.Sound.RoundWin);
            }
            else
            {
                PlaySFX(MatchPool.Sound.RoundLose);
            }
        }

        private void SoundEnd()
        {
            int winSide = Stats.GetWinSide();
            bool isPlayerWin = winSide == 0;
        }

        public void AddKillfeed(PlayerController shooter, PlayerController death, GameWeaponBase weapon, bool isHeadshot)
        {
            Killfeed.AddKillfeed(shooter, death, weapon, isHeadshot);
            PlaySFX(MatchPool.Sound.Kill);
        }
        #endregion

        #region Match Intro


        /// <summary>
        /// Plays the intro only before the first round, logs an analytics funnel event for ranked
        /// and mission matches, and holds for 4 seconds. Later rounds hide the intro and wait one
        /// frame. Both paths end by showing the header and going through CheckStartRound.
        /// </summary>
        public IEnumerator MatchIntroDelay()
        {
            if (Stats.Round < 1)
            {
                MatchRoomManager.MatchType type = Stats.GetMatchType();

                switch (type)
                {
                    case MatchRoomManager.MatchType.Ranked:
                        AnalyticManager.LogFunnelDirect("funnel_tutorial", "fevt_act_intromatchranked");
                        break;
                    case MatchRoomManager.MatchType.Mission:
                        AnalyticManager.LogFunnelDirect("funnel_tutorial", "fevt_act_intromatchmission");
                        break;
                }

                MatchIntroUI.gameObject.SetActive(true);
                MatchIntroUI.InitializeIntro();
                yield return new WaitForSeconds(4f);
            }

            else
            {
                MatchIntroUI.gameObject.SetActive(false);
                yield return null;
            }

            ShowHeader();
            CheckStartRound();
        }

        private void ShowHeader()
        {
            Header.gameObject.SetActive(true);
        }

        /// <summary>
        /// Waits one frame and then calls StartRound directly, so neither the sync wait nor the
        /// tutorial hook in CheckStartRound runs.
        /// </summary>
        public IEnumerator MatchIntroSkipped()
        {
            yield return null;
            Header.gameObject.SetActive(true);
            StartRound();
        }

        #endregion

        /// <summary>
        /// Sounds are fetched from the match pool and played as one-shots, so overlapping effects
        /// do not cut each other off.
        /// </summary>
        public void PlaySFX(MatchPool.Sound soundType)
        {
            if (IsSFXMuted)
            {
                return;
            }

            GameSFX.PlayOneShot(AssetPool.GetSound(soundType));
        }

        /// <summary>
        /// The music is not affected by IsSFXMuted. During skips it is kept quiet by skipping
        /// PlayBGM calls instead.
        /// </summary>
        public void PlayBGM(UtilSound.BGMType bgmType)
        {
            GameBGM.clip = UtilSound.GetInstance().GetBGM(bgmType);

            GameBGM.Play();
        }

        public void StopBGM()
        {
            GameBGM.Stop();
        }
    }

}
