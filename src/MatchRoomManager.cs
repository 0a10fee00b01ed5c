/*
 * Runs one match at a time through the static Instance. The static Start and Watch methods throw
 * if a match already exists. Otherwise they build a concrete manager, set its type, subtypes and
 * start data, and call StartMatch. Subclasses reach a match either by a direct server request or
 * through a SyncRoomHandler, which connects to the matchmaking and match servers. On success
 * StartRoom stores the match data, builds the match stats and switches to the map, while a failed
 * ranked sync start swaps Instance for a bot manager, sometimes after fake delays. EndMatch hands
 * the match to the subclass's FinalizeRequest, and the server reply flows into OnFinalizeMatch to
 * update stamina, stats, experience, weapon durability and chests.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TELVILIO
{
    public abstract class MatchRoomManager
    {
        /// <summary>
        /// Seconds of simulated matchmaking wait before _onCreate fires and room creation is
        /// simulated.
        /// </summary>
        private const float FakeMatchmakingDuration = 2f;
        /// <summary>
        /// Seconds of simulated room creation before FakeCreateRoom runs its completion action.
        /// </summary>
        private const float FakeCreateRoomDuration = 3f;

        /// <summary>
        /// The one active match, or null when none exists. Start methods throw while it is set, and
        /// Cancel, CancelSync, EndMatch and DebugEndMatch clear it.
        /// </summary>
        protected static MatchRoomManager Instance;

        /// <summary>
        /// Moves through Matchmaking, CreateRoom, Running and Finalize as subclasses start the
        /// match and PrepareData and FinalizeMatch run.
        /// </summary>
        protected ManagerState _state;
        protected MatchType _matchType;
        /// <summary>
        /// Extra modes layered on the match type. WatchMode makes FinalizeMatch skip the server
        /// request.
        /// </summary>
        protected HashSet<SubType> _subTypes;
        /// <summary>
        /// Caller callbacks: _onCreate when a room is being created, _onSuccess once match data is
        /// prepared, _onFailed when a sync start is cancelled, and _onResult after finalize results
        /// are applied.
        /// </summary>
        protected Action _onCreate, _onSuccess, _onFailed, _onResult;
        /// <summary>
        /// Action that aborts the current start step. Each fake delay and each sync start replaces
        /// it, so Cancel stops only the latest step.
        /// </summary>
        protected Action _cancelAction;

        protected MatchStartData _matchStartData;
        protected MatchData _matchData;
        protected DataMatchStat _matchStat;

        /// <summary>
        /// Pairs of player ID and the inventory weapon whose durability ran out in this match.
        /// OnFinalizeMatch fills it, and the subclasses pass it to their result processors.
        /// </summary>
        protected List<KeyValuePair<string, UserInventoryData.InventoryWeapon>> _expiredPlayerWeapon;

        #region Instance
        /// <summary>
        /// Subclasses set the match type and callbacks. The base constructor only creates the empty
        /// subtype set, so SetSubType always has a set to add to.
        /// </summary>
        public MatchRoomManager()
        {
            _subTypes = new HashSet<SubType>();
        }

        protected enum ManagerState
        {
            Matchmaking = 0,
            CreateRoom,
            Running,
            Finalize
        }
        public enum MatchType
        {
            Ranked = 0,
            Mission,
            Friendly,
            Cup
        }
        public enum SubType
        {
            Tutorial = 0,
            WatchMode
        }

        /// <summary>
        /// Stops a second match from starting while Instance is still set. The current match must
        /// be ended or cancelled first.
        /// </summary>
        private static void CheckInstance()
        {
            if (Instance != null)
            {
                throw new Exception("Invalid Match Initialization, Match Already Exists");
            }
        }

        /// <summary>
        /// Tutorial ranked matches use the bot manager, so no matchmaking server is involved. The
        /// Tutorial subtype is added before StartMatch.
        /// </summary>
        public static void StartRankedTutorial(Action onCreate, Action onSuccess, Action onFailed)
        {
            CheckInstance();

            Instance = new RankedBotRoomManager(onCreate, onSuccess, onFailed);
            Instance.SetSubType(SubType.Tutorial);
            Instance.StartMatch();
        }

        /// <summary>
        /// Ranked matches start through sync matchmaking. If that fails, RankedSyncRoomManager may
        /// replace Instance with a bot manager.
        /// </summary>
        public static void StartRankedMatch(Action onCreate, Action onSuccess, Action onFailed)
        {
            CheckInstance();

            Instance = new RankedSyncRoomManager(onCreate, onSuccess, onFailed);
            Instance.StartMatch();
        }

        /// <summary>
        /// Start data is attached before StartMatch because the cup matchmaking handler reads the
        /// cup ID and stage from it.
        /// </summary>
        public static void StartCupMatch(string cupID, int cupTree, Action onCreate, Action onSuccess, Action onFailed)
        {
            CheckInstance();

            MatchStartData startData = MatchStartData.CreateCupData(cupID, cupTree);

            Instance = new CupSyncRoomManager(onCreate, onSuccess, onFailed);
            Instance.SetStartData(startData);
            Instance.StartMatch();
        }

        /// <summary>
        /// Does nothing when no match exists. Otherwise it swaps in new success and failure
        /// callbacks and lets the subclass reconnect; the ranked and mission bot managers shown
        /// leave ResumeMatch empty.
        /// </summary>
        public static void ResumeMatch(Action onSuccess, Action onFailed)
        {
            if (IsReady)
            {
                Instance._onSuccess = onSuccess;
                Instance._onFailed = onFailed;
                Instance.ResumeMatch();
            }
        }

        /// <summary>
        /// Mission matches take no callbacks, and the mission ID travels to StartMatch inside
        /// MissionStartData.
        /// </summary>
        public static void StartMissionMatch(string missionID)
        {
            CheckInstance();

            Instance = new MissionBotRoomManager();
            Instance.SetStartData(MatchStartData.CreateMissionData(missionID));
            Instance.StartMatch();
        }

        /// <summary>
        /// Loads a recorded match by ID and prepares it for viewing with no room and no map change.
        /// CheckInstance runs before the load, and Instance stays null until the callback creates
        /// the manager.
        /// </summary>
        public static void WatchMatch(string matchID, Action onReady)
        {
            CheckInstance();

            RankMatchRequestHandler.LoadRankMatchRequest(matchID, data =>
            {
                // A bot manager is the default. Its type is then overwritten from the record's
                // Type string, CUPBOT replaces it with a cup bot manager, and unknown types keep
                // Ranked from the constructor.
                Instance = new RankedBotRoomManager(null, null, null);

                switch (data.Type)
                {
                    case "MISSION":
                        Instance._matchType = MatchType.Mission;
                        break;
                    case "RANKBOT":
                        Instance._matchType = MatchType.Ranked;
                        break;
                    case "CUPBOT":
                        Instance = new CupBotRoomManager(null, null, null);
                        break;
                    default:
                        break;
                }

                // WatchMode makes a later FinalizeMatch report completion at once instead of
                // sending results.
                Instance.SetSubType(SubType.WatchMode);
                // Marks the match running and builds its stats. The _onSuccess it fires is null
                // here because the manager was built with null callbacks.
                Instance.PrepareData(data);
                onReady();
            });
        }

        /// <summary>
        /// Expects a match to exist. Runs the current cancel action and clears Instance.
        /// </summary>
        public static void CancelStart()
        {
            Instance.Cancel();
        }

        /// <summary>
        /// Finalizing starts and Instance is cleared at once, so a new match can start before the
        /// server reply for this one has arrived.
        /// </summary>
        public static void EndMatch(Action onResult)
        {
            Instance.FinalizeMatch(onResult);
            Instance = null;
        }

        /// <summary>
        /// To be used for debugging purpose
        /// </summary>
        public static void DebugEndMatch()
        {
            Instance = null;
        }

        /// <summary>
        /// True while a match manager exists, whatever its state.
        /// </summary>
        public static bool IsReady
        {
            get { return Instance != null; }
        }

        /// <summary>
        /// Empty string when there is no match or it is not a cup match. Otherwise the cup
        /// manager's CupID.
        /// </summary>
        public static string ActiveCupID
        {
            get
            {
                if (Instance == null)
                {
                    return string.Empty;
                }
                else if (Instance._matchType != MatchType.Cup)
                {
                    return string.Empty;
                }
                else
                {
                    return (Instance as CupRoomManager).CupID;
                }
            }
        }

        /// <summary>
        /// The set makes repeated calls with the same subtype harmless.
        /// </summary>
        public void SetSubType(SubType type)
        {
            _subTypes.Add(type);
        }

        public void SetStartData(MatchStartData startData)
        {
            _matchStartData = startData;
        }
        #endregion

        #region Base Instance
        /// <summary>
        /// Base for per-type start data. The protected constructor leaves creation to these factory
        /// methods and to subclasses.
        /// </summary>
        public abstract class MatchStartData
        {
            protected MatchStartData() { }
            public static MatchStartData CreateMissionData(string missionID)
            {
                return new MissionBotRoomManager.MissionStartData(missionID);
            }

            public static MatchStartData CreateCupData(string cupID, int cupTree)
            {
                return new CupRoomManager.CupStartData(cupID, cupTree);
            }
        }
        #endregion

        #region Match Start Override
        public abstract void StartMatch();

        /// <summary>
        /// Reconnects an interrupted match using callbacks already swapped in by the static
        /// ResumeMatch.
        /// </summary>
        public abstract void ResumeMatch();

        /// <summary>
        /// Runs the pending cancel action, which stops a fake delay or the sync matchmaking, then
        /// drops Instance.
        /// </summary>
        public void Cancel()
        {
            UtilGeneral.ExecuteCallback(ref _cancelAction);
            Instance = null;
        }

        /// <summary>
        /// Shared end of every start path: marks the match running, keeps the server's match data,
        /// builds stats for the match type, then notifies the caller. Watch mode calls it directly,
        /// so no map change happens.
        /// </summary>
        public void PrepareData(MatchData data)
        {
            _state = ManagerState.Running;
            _matchData = data;
            _matchStat = DataMatchStat.SetupMatch(data, _matchType);
            UtilGeneral.ExecuteCallback(ref _onSuccess);
        }

        /// <summary>
        /// Serves as the success callback of the server start requests. After preparing the data it
        /// switches the screen to the match map.
        /// </summary>
        public void StartRoom(MatchData data)
        {
            PrepareData(data);
            UtilScreen.ChangeMatch(data.Map);
        }
        #endregion

        #region Match Creation
        /// <summary>
        /// Simulates matchmaking. After FakeMatchmakingDuration it fires _onCreate and chains into
        /// FakeCreateRoom, so onComplete runs after 2 + 3 = 5 seconds. Cancelling during the first
        /// wait stops the whole chain.
        /// </summary>
        public void FakeMatchmaking(Action onComplete)
        {
            var matchmaking = UtilGeneral.RunWithSecondDelay(FakeMatchmakingDuration,
                new EventDelegate.Callback(() =>
                {
                    UtilGeneral.ExecuteCallback(ref _onCreate);
                    FakeCreateRoom(onComplete);
                }));

            // Set after scheduling so Cancel can stop this delayed run. FakeCreateRoom replaces it
            // once the first wait ends.
            _cancelAction = new Action(() =>
            {
                UtilGeneral.StopDelayedExecution(matchmaking);
            });
        }

        /// <summary>
        /// Waits FakeCreateRoomDuration, then runs onComplete, which in the fallback paths is the
        /// bot manager's StartMatch.
        /// </summary>
        public void FakeCreateRoom(Action onComplete)
        {
            var createRoom = UtilGeneral.RunWithSecondDelay(FakeCreateRoomDuration,
                new EventDelegate.Callback(() =>
                {
                    onComplete();
                }));

            _cancelAction = new Action(() =>
            {
                UtilGeneral.StopDelayedExecution(createRoom);
            });
        }
        #endregion

        #region Match End Override
        /// <summary>
        /// Payload sent to the server when a match ends. ProcessFinalizeData fills the common
        /// fields from the stored match data and stats.
        /// </summary>
        public class MatchFinalizeData : RequestManager.ActionData
        {
            public string MatchID;
            public string UpdateKey;
            public MatchScore Score;
            public PlayerScore PlayerScore;
            public MatchHiglight Highlight;
            /// <summary>
            /// Keyed by player ID. Each array holds kill, death and assist in that order.
            /// </summary>
            public Dictionary<string, int[]> HomeKDAStats;
            public Dictionary<string, int[]> AwayKDAStats;
        }

        /// <summary>
        /// ClearState lists the earned clear tags built in MissionBotRoomManager.GetFinalizeData.
        /// </summary>
        public class MatchMissionFinalizeData : MatchFinalizeData
        {
            public List<string> ClearState;
        }

        public class MatchScore
        {
            public int HomeTeam;
            public int AwayTeam;

            /// <summary>
            /// Expects at least two entries: index 0 is the home team and index 1 the away team.
            /// </summary>
            public MatchScore(int[] score)
            {
                HomeTeam = score[0];
                AwayTeam = score[1];
            }
        }

        public class PlayerScore
        {
            public Dictionary<string, int> HomeTeam;
            public Dictionary<string, int> AwayTeam;

            /// <summary>
            /// Maps each player's DataID to that player's total score, one dictionary per side. A
            /// repeated DataID in one list makes Add throw.
            /// </summary>
            public PlayerScore(DataPlayerStats[] homePlayerStats, DataPlayerStats[] awayPlayerStats)
            {
                HomeTeam = new Dictionary<string, int>();
                AwayTeam = new Dictionary<string, int>();

                for (int i = 0; i < homePlayerStats.Length; ++i)
                {
                    var player = homePlayerStats[i];

                    HomeTeam.Add(player.PlayerData.DataID, player.TotalScore);
                }

                for (int i = 0; i < awayPlayerStats.Length; ++i)
                {
                    var player = awayPlayerStats[i];

                    AwayTeam.Add(player.PlayerData.DataID, player.TotalScore);
                }
            }
        }
        /// <summary>
        /// Records the player ID for each highlight type. All four keys must be in the dictionary
        /// or the indexer throws.
        /// </summary>
        public class MatchHiglight
        {
            public string ATM;
            public string MVP;
            public string JTR;
            public string SDK;

            public MatchHiglight(Dictionary<DataMatchStat.HighlightType, DataPlayerStats> highlight)
            {
                MVP = highlight[DataMatchStat.HighlightType.MVP].PlayerData.PlayerID;
                ATM = highlight[DataMatchStat.HighlightType.ATM].PlayerData.PlayerID;
                JTR = highlight[DataMatchStat.HighlightType.JTR].PlayerData.PlayerID;
                SDK = highlight[DataMatchStat.HighlightType.SDK].PlayerData.PlayerID;
            }
        }

        /// <summary>
        /// Server reply to finalize. Subclass request handlers extend it with type-specific fields
        /// that their OnFinalizeMatch overrides read.
        /// </summary>
        public class MatchFinalizeResult : RequestManager.BaseReturnData
        {
            public List<string> DeletedWeaponGID;
            public Dictionary<string, MatchPlayerUpdate> PlayerUpdates;
            /// <summary>
            /// Experience per player, copied in enumeration order into the match stats' ExpData
            /// slots.
            /// </summary>
            public Dictionary<string, int> PlayerEXP;
            /// <summary>
            /// Added session chest bars; only values above zero are applied.
            /// </summary>
            public int SessionChestBar;
        }

        public class MatchPlayerUpdate
        {
            public OtherUserPlayerData.MatchPlayerStats MatchStats;
        }
        #endregion

        #region Match End Constructor
        /// <summary>
        /// Subclasses return a derived payload with extra fields. ProcessFinalizeData fills the
        /// common fields afterwards.
        /// </summary>
        public virtual MatchFinalizeData GetFinalizeData()
        {
            return new MatchFinalizeData();
        }

        /// <summary>
        /// Needs PrepareData to have run, since it reads _matchData and _matchStat.
        /// </summary>
        private void ProcessFinalizeData(MatchFinalizeData finalizeData)
        {
            finalizeData.UpdateKey = _matchData.UpdateKey;
            finalizeData.MatchID = _matchStat.MatchID;
            finalizeData.HomeKDAStats = GetKDAStat(_matchStat.PlayerList);
            finalizeData.AwayKDAStats = GetKDAStat(_matchStat.OppPlayerList);
            finalizeData.Score = new MatchScore(_matchStat.Score);
            finalizeData.PlayerScore = new PlayerScore(_matchStat.PlayerList, _matchStat.OppPlayerList);
            finalizeData.Highlight = new MatchHiglight(_matchStat.HighlightData);
        }
        #endregion

        #region Match End
        /// <summary>
        /// In watch mode it reports completion at once with no request. Otherwise it builds the
        /// payload, fills the common fields and hands them to the subclass's server request.
        /// </summary>
        public void FinalizeMatch(Action onResult)
        {
            _state = ManagerState.Finalize;

            if (_subTypes.Contains(SubType.WatchMode))
            {
                onResult();
                return;
            }

            MatchFinalizeData finalizeData = GetFinalizeData();
            ProcessFinalizeData(finalizeData);
            FinalizeRequest(finalizeData, onResult);
        }

        /// <summary>
        /// Sends the payload and arranges for OnFinalizeMatch to run with the server result,
        /// keeping onResult for it.
        /// </summary>
        protected abstract void FinalizeRequest(MatchFinalizeData finalizeData, Action onResult);

        /// <summary>
        /// Builds player ID to [kill, death, assist]; for example Kill 3, Death 1, Assist 2 gives
        /// [3, 1, 2]. A repeated player ID overwrites the earlier entry rather than throwing.
        /// </summary>
        private Dictionary<string, int[]> GetKDAStat(DataPlayerStats[] playerList)
        {
            var kdaStats = new Dictionary<string, int[]>();

            for (int i = 0; i < playerList.Length; ++i)
            {
                var playerStats = playerList[i];
                string key = playerStats.PlayerData.PlayerID;
                kdaStats[key] = new int[3]
                {
                    playerStats.Kill,
                    playerStats.Death,
                    playerStats.Assist
                };
            }

            return kdaStats;
        }
        #endregion

        #region Match End Callback
        /// <summary>
        /// Applies the server's end-of-match result to the local user: stamina cost, per-player
        /// match stats, pending experience, weapon durability and session chest bars. Subclass
        /// overrides call this first, then add their own handling and fire _onResult.
        /// </summary>
        protected virtual void OnFinalizeMatch(MatchFinalizeResult result)
        {
            var player = SelfUserData.GetInstance();

            // Every player on the user's list pays the ranked match stamina cost, whatever the
            // match type.
            var stamCost = BaseInstanceSystem<SystemStatic>.GetInstance().RankMatch.Cost;
            foreach (var p in player.UserPlayerList)
                p.ModifyStamina(-stamCost.Stamina);

            foreach (var charStats in result.PlayerUpdates)
            {
                var playerChar = player.GetPlayer(charStats.Key);
                // The server's stats are totals: each kill past the old total is one of this match.
                for (int kill = playerChar.MatchStats.Kill; kill < charStats.Value.MatchStats.Kill; kill++)
                    UtilAchievement.AchieveKill();
                // Replaced only after the loop has read the old kill total. For example, an old
                // total of 5 and a new one of 8 fires three kill achievements.
                playerChar.MatchStats = charStats.Value.MatchStats;
            }

            // ExpData is filled in the dictionary's enumeration order, one slot per entry.
            int i = 0;
            foreach (var expPair in result.PlayerEXP)
            {
                var playerChar = player.GetPlayer(expPair.Key);
                playerChar.AddPendingExp(expPair.Value);
                _matchStat.ExpData[i++] = expPair.Value;
            }

            // 무기 내구도 사용량 반영
            List<string> activeWeaponGid = new List<string>();
            // Collects every non-empty weapon ID equipped across the lineup seats.
            foreach (var weapon in player.UserCharData.Team.SeatLineup)
            {
                foreach (string gid in weapon.Weapon)
                {
                    if (!string.IsNullOrEmpty(gid))
                        activeWeaponGid.Add(gid);
                }
            }
            // Each active weapon loses one durability. The returned map holds the weapons that ran
            // out, keyed by ID.
            var expiredWeaponGid = player.UserInventory.ReduceDurability(activeWeaponGid, 1);
            // 무기도 유저 팀 무기가 사라진 것 연출하기
            _expiredPlayerWeapon = new List<KeyValuePair<string, UserInventoryData.InventoryWeapon>>();
            // Each seat is read as five weapon slots. Expired slots are emptied in the team data
            // and recorded with the seat's player ID.
            foreach (var weapon in player.UserCharData.Team.SeatLineup)
            {
                for (int j = 0; j < 5; j++)
                {
                    var gid = weapon.Weapon[j];
                    if (expiredWeaponGid.Keys.Contains(gid))
                    {
                        weapon.Weapon[j] = string.Empty;
                        _expiredPlayerWeapon.Add(new KeyValuePair<string, UserInventoryData.InventoryWeapon>(weapon.PlayerID, expiredWeaponGid[gid]));
                    }
                }
            }

            if (result.SessionChestBar > 0)
            {
                // additional InfoData에 Session Event Info에서 시작한 횟수 변경 대기하고 있는 정보 확정하기
                HomeAdditionalInfo.GetInstance().ProcessSessionBoxFromMatch(result.SessionChestBar);

                var sessionBox = SelfUserData.GetInstance().UserInventory;
                // The first session box gets the added bars after the home info has confirmed the
                // pending count.
                sessionBox.SessionBox[0].BarCount += result.SessionChestBar;
            }
        }
        #endregion
    }

    /// <summary>
    /// Ranked match against bots, set up by one server request. Tutorial, watch mode and failed
    /// sync matchmaking also use it.
    /// </summary>
    public class RankedBotRoomManager : RankedRoomManager
    {
        public RankedBotRoomManager(Action onCreate, Action onSuccess, Action onFailed)
        {
            _matchType = MatchType.Ranked;
            _onCreate = onCreate;
            _onSuccess = onSuccess;
            _onFailed = onFailed;
        }

        #region Match Start Override
        /// <summary>
        /// Asks the server for a bot match; StartRoom receives the match data.
        /// </summary>
        public override void StartMatch()
        {
            _state = ManagerState.CreateRoom;

            RankMatchRequestHandler.CreateRankBotMatchRequest(StartRoom);
        }

        /// <summary>
        /// Marks the match running and notifies success, then shows the result screen without
        /// loading a map.
        /// </summary>
        private void DebugMatchResult()
        {
            _state = ManagerState.Running;
            UtilGeneral.ExecuteCallback(ref _onSuccess);
            UtilScreen.ChangeScreen(ConstScreen.ScreenResult);
        }

        public override void ResumeMatch()
        {
        }
        #endregion

        #region Match End
        /// <summary>
        /// Records tutorial progress step 8 before sending the payload. The server result goes to
        /// OnFinalizeMatch.
        /// </summary>
        protected override void FinalizeRequest(MatchFinalizeData finalizeData, Action onResult)
        {
            _onResult = onResult;
            TutorialManager.SetTutorialProgress(8);

            RankMatchRequestHandler.FinalizeRankBotMatchRequest(finalizeData, OnFinalizeMatch);
        }
        #endregion
    }

    /// <summary>
    /// Ranked result handling shared by the bot and sync ranked managers.
    /// </summary>
    public abstract class RankedRoomManager : MatchRoomManager
    {
        protected RankedRoomManager() { }

        /// <summary>
        /// Runs the base handling first, then applies match history, MMR, currency, achievements,
        /// chest bars and analytics. _onResult fires after the home info is updated.
        /// </summary>
        protected override void OnFinalizeMatch(MatchFinalizeResult baseResult)
        {
            base.OnFinalizeMatch(baseResult);

            var result = baseResult as RankMatchRequestHandler.RankMatchResult;

            var user = SelfUserData.GetInstance();
            var userChar = user.UserCharData;

            var matchStat = DataMatchStat.GetInstance();
            // The player's score index is 0 unless the stats mark the player as the opponent, in
            // which case it is 1, and a draw counts as a loss. For example, the opponent side with
            // scores [2, 3] gives winIndex 1, and 3 > 2 is a win.
            bool isPLayerWin = !matchStat.IsPlayerOpponent;
            int winIndex = isPLayerWin ? 0 : 1;
            int loseIndex = isPLayerWin ? 1 : 0;
            int[] scores = matchStat.Score;
            bool isWin = scores[winIndex] > scores[loseIndex];

            var matchHistory = result.NewMatchHistory;
            if (matchHistory != null)
            {
                // Keeps at most four history entries by dropping the oldest before adding.
                if (userChar.MatchHistory.Count >= 4)
                    userChar.MatchHistory.RemoveAt(0);
                userChar.MatchHistory.Add(matchHistory);
            }

            var matchCost = BaseInstanceSystem<SystemStatic>.GetInstance().RankMatch;
            // MMR before this match is kept and passed to ProcessRankedMatchResult.
            int prevMMR = userChar.MMRData.Value;
            int rank = userChar.MMRData.Level;
            int reward = isWin ? matchCost.Reward.Win.GCash : matchCost.Reward.Lose.GCash;
            // A win always gives the win MMR. A loss gives the loss MMR only above rank level 3,
            // so levels 3 and below lose nothing.
            int deltaMMR = isWin ? matchCost.Reward.Win.MMR : (rank > 3 ? matchCost.Reward.Lose.MMR : 0);
            userChar.AddWinLose(isWin);
            userChar.ModifyMMR(deltaMMR);
            userChar.ModifyGCash(reward);
            UtilAchievement.PlaySeasonMatch();
            // The rank achievement uses the MMR after ModifyMMR has applied the change.
            UtilAchievement.AchieveRank(BaseInstanceSystem<SystemStatic>.GetInstance().GetRankName(userChar.MMRData.Value));
            user.UserInventory.AddRankedChest(result.IncreaseRankedBar);

            HomeAdditionalInfo.GetInstance().ProcessRankedMatchResult(isWin, _expiredPlayerWeapon, prevMMR);
            UtilGeneral.ExecuteCallback(ref _onResult);

            // UA
            AnalyticManager.LogFunnelProgress("funnel_mmr", SelfUserData.GetInstance().UserCharData.MMRData.Level);
            AnalyticManager.LogFunnelProgressCounter("funnel_rank_play", 1);
            if (isWin)
            {
                AnalyticManager.LogFunnelProgressCounter("funnel_rank_win", 1);
            }
        }
    }

    /// <summary>
    /// Ranked match through live matchmaking and match servers, falling back to a bot manager when
    /// that fails.
    /// </summary>
    public class RankedSyncRoomManager : RankedRoomManager
    {
        /// <summary>
        /// Handler for the current sync step. ResumeMatch replaces it with a resume handler, and
        /// FinalizeRequest uses it again to end the match.
        /// </summary>
        private SyncRoomHandler _syncRoomHandler;

        public RankedSyncRoomManager(Action onCreate, Action onSuccess, Action onFailed)
        {
            _matchType = MatchType.Ranked;
            _onCreate = onCreate;
            _onSuccess = onSuccess;
            _onFailed = onFailed;
        }

        #region Match Start Override
        /// <summary>
        /// Cancelling during matchmaking goes to CancelSync.
        /// </summary>
        public override void StartMatch()
        {
            _state = ManagerState.Matchmaking;
            _cancelAction = CancelSync;

            var syncHandler = new SyncRoomMatchmakingRankedHandler();
            syncHandler.CreateMatch(_matchStartData,
                StartRoom,
                (string reason) =>
                {
                    Debug.Log($"[RankedSyncRoomManager] Failed to start room: {reason}");
                    // The replacement bot manager keeps the same callbacks. If the matchmaking
                    // server could not be reached, both fake delays run; if the match server could
                    // not be reached, only room creation is faked; any other reason starts the bot
                    // match at once.
                    Instance = new RankedBotRoomManager(_onCreate, _onSuccess, _onFailed);
                    switch (reason)
                    {
                        case "Can't connect to Matchmaking Server":
                            Instance.FakeMatchmaking(Instance.StartMatch);
                            break;
                        case "Can't connect to Match Server":
                            Instance.FakeCreateRoom(Instance.StartMatch);
                            break;
                        default:
                            Instance.StartMatch();
                            break;
                    }
                },
                () =>
                {
                    // Match found: move to room creation and tell the caller.
                    _state = ManagerState.CreateRoom;
                    UtilGeneral.ExecuteCallback(ref _onCreate);
                },
                () =>
                {
                    // Paired with a bot: hand over to a bot manager after a faked room-creation
                    // wait.
                    Instance = new RankedBotRoomManager(_onCreate, _onSuccess, _onFailed);
                    Instance.FakeCreateRoom(Instance.StartMatch);
                });
            // Stored once CreateMatch returns so CancelSync can stop it.
            _syncRoomHandler = syncHandler;
        }

        /// <summary>
        /// Stops the sync connections, clears Instance and reports failure to the caller.
        /// </summary>
        private void CancelSync()
        {
            _syncRoomHandler.StopMatch();
            _syncRoomHandler = null;

            MatchRoomManager.Instance = null;
            UtilGeneral.ExecuteCallback(ref _onFailed);
        }

        /// <summary>
        /// Rejoins an existing room through the resume handler. Any failure cancels the match and
        /// fires _onFailed.
        /// </summary>
        public override void ResumeMatch()
        {
            _state = ManagerState.CreateRoom;
            _syncRoomHandler = new SyncRoomResumeHandler();
            _syncRoomHandler.CreateMatch(_matchStartData,
                StartRoom,
                (string reason) =>
                {
                    Debug.Log($"[RankedSyncRoomManager] Failed to resume room: {reason}");
                    CancelSync();
                });
        }
        #endregion

        #region Match End
        /// <summary>
        /// Sends the result over the match server, then asks the ranked request handler to complete
        /// the match by ID, and that result reaches OnFinalizeMatch.
        /// </summary>
        protected override void FinalizeRequest(MatchFinalizeData finalizeData, Action onResult)
        {
            _onResult = onResult;
            _syncRoomHandler.EndMatch(finalizeData, () =>
            {
                RankMatchRequestHandler.CompleteRankSyncMatchRequest(_matchData.MatchID, OnFinalizeMatch);
            });
        }
        #endregion
    }

    /// <summary>
    /// Drives the server connections for starting and ending one sync match. Subclasses implement
    /// CreateMatch and report through _onSuccess with match data or _onFailed with a reason string.
    /// </summary>
    public abstract class SyncRoomHandler
    {
        protected MatchRoomManager.MatchStartData _startData;
        protected Action<MatchData> _onSuccess;
        protected Action<string> _onFailed;
        protected Action _onEnded;

        protected SyncRoomHandler() { }

        public abstract void CreateMatch(MatchRoomManager.MatchStartData startData, Action<MatchData> onSuccess, Action<string> onFailed);

        /// <summary>
        /// Disconnects, then reports the reason. RankedSyncRoomManager matches some of these reason
        /// strings to choose its fallback.
        /// </summary>
        public virtual void CancelCreateMatch(string reason)
        {
            StopMatch();
            UtilGeneral.ExecuteCallback(ref _onFailed, reason);
        }

        /// <summary>
        /// Disconnects from the match server only if it is connected.
        /// </summary>
        public virtual void StopMatch()
        {
            if (UtilSync.IsServerConnected(ConstSync.ServerMatch))
                UtilSync.Disconnect(ConstSync.ServerMatch);
        }

        /// <summary>
        /// If any request on the match server fails while ending, an error is shown and the
        /// connection is closed. That failure path does not call _onEnded.
        /// </summary>
        public void EndMatch(MatchRoomManager.MatchFinalizeData finalizeData, Action onMatchEnded)
        {
            _onEnded = onMatchEnded;

            UtilSync.SetFailedRequestCallback(ConstSync.ServerMatch, (reason) =>
            {
                GeneralPopUpConfirmation.ShowInformation("Sync Play Error", "Match failed to end");
                StopMatch();
            });

            UtilSync.EndMatch(finalizeData, () =>
            {
                UtilSync.Disconnect(ConstSync.ServerMatch);

                UtilGeneral.ExecuteCallback(ref _onEnded);
            });
        }
    }

    /// <summary>
    /// Connects to matchmaking and finds a pair. For a human pairing it then connects to the match
    /// server and joins the room.
    /// </summary>
    public abstract class SyncRoomMatchmakingHandler : SyncRoomHandler
    {
        protected Action _onMatchFound;
        protected Action _onMatchBot;

        protected SyncRoomMatchmakingHandler() { }

        /// <summary>
        /// Stores the found and bot callbacks, then starts the shared flow.
        /// </summary>
        public void CreateMatch(MatchRoomManager.MatchStartData startData, Action<MatchData> onSuccess, Action<string> onFailed, Action onMatchFound, Action onMatchBot)
        {
            _onMatchFound = onMatchFound;
            _onMatchBot = onMatchBot;
            CreateMatch(startData, onSuccess, onFailed);
        }

        public override void CreateMatch(MatchRoomManager.MatchStartData startData, Action<MatchData> onSuccess, Action<string> onFailed)
        {
            _startData = startData;
            _onSuccess = onSuccess;
            _onFailed = onFailed;

            UtilSync.Connect(ConstSync.ServerMatchmaking, (isConnected) =>
            {
                if (isConnected)
                {
                    FindMatch((matchmakingResult) =>
                    {
                        // A null result and an unpaired result both fail with the same reason.
                        if (matchmakingResult == null)
                        {
                            CancelCreateMatch("Match can't be assigned");
                            return;
                        }

                        // On a pairing it disconnects from matchmaking and reports the match
                        // found. A bot pairing ends here with _onMatchBot, and the match server is
                        // not contacted.
                        if (matchmakingResult.IsPaired)
                        {
                            UtilSync.Disconnect(ConstSync.ServerMatchmaking);
                            UtilGeneral.ExecuteCallback(ref _onMatchFound);
                            if (matchmakingResult.IsPairedBot)
                                UtilGeneral.ExecuteCallback(ref _onMatchBot);
                            else
                                UtilGeneral.RunWithFrameDelay(1, () =>
                                {
                                    // The match server connection waits one frame after the
                                    // matchmaking disconnect.
                                    UtilSync.Connect(ConstSync.ServerMatch, SetupMatch);
                                });
                        }
                        else
                        {
                            CancelCreateMatch("Match can't be assigned");
                        }
                    });
                }
                else
                {
                    // RankedSyncRoomManager matches this reason text and replays both fake delays.
                    CancelCreateMatch("Can't connect to Matchmaking Server");
                }
            });
        }

        protected abstract void FindMatch(Action<MatchmakingResultData> onMatchFound);

        /// <summary>
        /// Receives the match server connection result. It installs a handler that cancels creation
        /// on any failed request, then joins the room and passes on its match data.
        /// </summary>
        private void SetupMatch(bool isSuccess)
        {
            if (isSuccess)
            {
                UtilSync.SetFailedRequestCallback(ConstSync.ServerMatch, (reason) =>
                {
                    CancelCreateMatch(reason);
                });

                UtilSync.JoinRoom((matchData) =>
                {
                    if (matchData != null)
                    {
                        UtilGeneral.ExecuteCallback(ref _onSuccess, matchData);
                    }
                    else
                    {
                        CancelCreateMatch("Match failed to start");
                    }
                });
            }
            else
            {
                // RankedSyncRoomManager matches this reason text and replays only the fake room
                // creation.
                CancelCreateMatch("Can't connect to Match Server");
            }
        }


        /// <summary>
        /// Also drops the found and bot callbacks and closes the matchmaking connection if it is
        /// still open.
        /// </summary>
        public override void StopMatch()
        {
            base.StopMatch();
            _onMatchFound = null;
            _onMatchBot = null;
            if (UtilSync.IsServerConnected(ConstSync.ServerMatchmaking))
                UtilSync.Disconnect(ConstSync.ServerMatchmaking);
        }
    }

    public class SyncRoomMatchmakingRankedHandler : SyncRoomMatchmakingHandler
    {
        public SyncRoomMatchmakingRankedHandler() { }

        /// <summary>
        /// Finds a ranked pairing, which needs no start data.
        /// </summary>
        protected override void FindMatch(Action<MatchmakingResultData> onMatchFound)
        {
            UtilSync.FindRankedMatch(onMatchFound);
        }
    }

    public class SyncRoomMatchmakingCupHandler : SyncRoomMatchmakingHandler
    {
        public SyncRoomMatchmakingCupHandler() { }

        /// <summary>
        /// Needs CupStartData for the cup ID and stage. Without it the method only logs an error.
        /// </summary>
        protected override void FindMatch(Action<MatchmakingResultData> onMatchFound)
        {
            var cupData = _startData as CupRoomManager.CupStartData;

            if (cupData != null)
                UtilSync.FindCupMatch(cupData.CupID, cupData.CupStage, onMatchFound);
            else
                Debug.LogError("[SyncRoomMatchmakingCupHandler] Cup match with no start data is requested.");
        }
    }

    /// <summary>
    /// Rejoins a match already in progress over the match server, without matchmaking.
    /// </summary>
    public class SyncRoomResumeHandler : SyncRoomHandler
    {
        public SyncRoomResumeHandler() { }

        public override void CreateMatch(MatchRoomManager.MatchStartData startData, Action<MatchData> onSuccess, Action<string> onFailed)
        {
            _startData = startData;
            _onSuccess = onSuccess;
            _onFailed = onFailed;

            UtilSync.Connect(ConstSync.ServerMatch, (isConnected) =>
            {
                if (isConnected)
                {
                    // A failed request shows a popup and cancels only once the popup is confirmed.
                    UtilSync.SetFailedRequestCallback(ConstSync.ServerMatch, (reason) =>
                    {
                        GeneralPopUpConfirmation.ShowInformation("Resuming Sync Play Error", reason, "OK", () =>
                        {
                            CancelCreateMatch("Can't resume match");
                        });
                    });

                    UtilSync.RejoinRoom((matchData) =>
                    {
                        if (matchData != null)
                        {
                            UtilGeneral.ExecuteCallback(ref _onSuccess, matchData);
                        }
                        else
                        {
                            CancelCreateMatch("Can't resume match");
                        }
                    });
                }
                else
                {
                    CancelCreateMatch("Can't reconnect to Match Server");
                }
            });
        }
    }
}
