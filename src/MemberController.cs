/*
 * Decides which team members appear in the pellano, where each one starts, and when members come
 * and go, using a pool of cloned member controllers. Initialize clones the prefab and ShowPlayers
 * seats the lineup first, then random bench members, leaving the rest of the pool hidden with the
 * last of them kept as the spare in _availablePlayer. MemberUpdate runs once per call: it advances
 * the substitution state machine, removes dismissed members that had no replacement, updates the
 * active behaviour trees, and ticks the together, substitute and spawn timers. Members with no
 * saved position wait hidden in a queue and appear two seconds apart, and IsValidPlayer stops a
 * member who is present or in a swap from being picked again.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace TELVILIO
{
    /// <summary>
    /// Owns the pool of member controllers for the pellano. PlayerList is the pool;
    /// PlayersInPellano holds the members counted as present. ShowPlayers fills both in the same
    /// order, and AdjustLineupPlayer swaps the same controllers in both.
    /// </summary>
    public class MemberController : MonoBehaviour
    {
        /// <summary>
        /// Holds every member counted toward MaxPlayerInPellano, including ones still hidden in the
        /// spawn queue. IsMaxMemberInPellano and the top-up loops compare its Count with the cap.
        /// </summary>
        public List<GHPlayerController> PlayersInPellano = new List<GHPlayerController>();
        /// <summary>
        /// Holds every controller created so far. Initialize fills it, and CreateNewPlayer appends
        /// to it when GetPlayer(int) or GetFreePlayer runs past its end. Nothing in this class
        /// removes entries.
        /// </summary>
        public List<GHPlayerController> PlayerList;

        /// <summary>
        /// Supplies the member cap, the spawn point transform and the furniture used for together
        /// phases.
        /// </summary>
        public PellanoModel GHModel;
        public PellanoController GHController;
        /// <summary>
        /// Prefab template that CreateNewPlayer clones. Its behaviour tree is compiled once in
        /// Initialize, before any clone is made.
        /// </summary>
        public GHPlayerController Player;
        public GHPlayerInfo PlayerInfo;

        public BillboardPort PlayerInfoViewPort;
        public Transform PlayerInfoContainer;
        public Transform PlayerViewContainer;
        /// <summary>
        /// FIFO of hidden members waiting to appear. SpawnPlayerUpdate shows the head every two
        /// seconds, and SaveMemberPosition skips anything still listed here.
        /// </summary>
        private List<GHPlayerController> _spawnPlayers;
        /// <summary>
        /// Controllers whose dismissed member had no replacement. The next MemberUpdate drains the
        /// queue and takes each one out of the pellano and the simulation.
        /// </summary>
        private Queue<GHPlayerController> _deletedPlayerList;
        /// <summary>
        /// Last furniture reported for each controller. NotifyRemoveFurniture scans it to reset
        /// every controller tied to a removed piece.
        /// </summary>
        private Dictionary<GHPlayerController, FurnitureModel> _furniturePlayer 
            = new Dictionary<GHPlayerController, FurnitureModel>();

        /// <summary>
        /// Seconds added from Time.deltaTime. The together phase fires past 180, a substitution
        /// past 120 and a queued spawn at 2 or more.
        /// </summary>
        private float _togetherTimer;
        private float _subtituteTimer;
        private float _spawnTimer;
        /// <summary>
        /// Spare controller outside PlayersInPellano. SubstituteTimer loads the incoming member
        /// into it, and OnSubstituteFinish hands the role to the outgoing controller.
        /// </summary>
        private GHPlayerController _availablePlayer;
        /// <summary>
        /// Member chosen to leave in the current substitution. It stays null while no swap is under
        /// way.
        /// </summary>
        private GHPlayerController _oldSubstitutePlayer;
        /// <summary>
        /// Set from the spare once the incoming member is added. IsValidPlayer keeps excluding its
        /// member afterwards.
        /// </summary>
        private GHPlayerController _newSubstitutePlayer;

        public SubstituteState SubsState;

        /// <summary>
        /// MemberUpdate acts only on AddNewPlayer, Finish and AddAndFinish, while the other states
        /// just wait. SubstituteTimer sets DataReady, OnSubstituteAdd sets NewPlayerActive and
        /// OnSubstituteFinish returns to Idle. AdjustDeletedPlayer moves between states when a
        /// dismissal touches a member involved in the swap.
        /// </summary>
        public enum SubstituteState
        {
            Idle,
            DataReady,
            AddNewPlayer,
            NewPlayerActive,
            Finish,
            AddAndFinish
        }

        /// <summary>
        /// Must run before ShowPlayers or MemberUpdate, because the lists and queues used there are
        /// created here.
        /// </summary>
        public void Initialize()
        {
            // One controller more than the cap, so a spare is left over once the pellano is full.
            // For example, a cap of 8 makes 9 controllers: 8 can be seated and the ninth becomes
            // _availablePlayer.
            int totalPlayer = GHModel.MaxPlayerInPellano + 1;
            PlayerList = new List<GHPlayerController>();
            _spawnPlayers = new List<GHPlayerController>();
            _deletedPlayerList = new Queue<GHPlayerController>();

            _togetherTimer = 0f;
            _subtituteTimer = 0f;
            _spawnTimer = 0f;

            SubsState = SubstituteState.Idle;

            // The member prefab carried its behaviour tree script; the clones made below copy it.
            Player.Panda.Compile(Resources.Load<TextAsset>("BT/Member.BT").text);

            // CreateNewPlayer appends each clone to PlayerList and leaves it active. ShowPlayers
            // then hides the ones that are not seated.
            for (int i = 0; i < totalPlayer; i++)
            {
                CreateNewPlayer(i);
            }

            ShowPlayers();
        }

        /// <summary>
        /// seatPlayer counts the controllers used, while seatLineup counts every lineup slot, empty
        /// ones included, so the label keeps the slot position. For example, a lineup of A, empty,
        /// B puts A on controller 0 with label 0 and B on controller 1 with label 2.
        /// </summary>
        public void ShowPlayers()
        {
            SelfUserData userData = SelfUserData.GetInstance();
            SelfUserCharData charData = userData.UserCharData;

            int seatPlayer = 0;
            int seatLineup = 0;
            int inPellano = GHModel.MaxPlayerInPellano;
            UserDataPersistenceSystem.PellanoData pellanoData
                = BasePersistenceSystem<UserDataPersistenceSystem>.GetInstance().Pellano;
            SelfUserCharData.SelfTeamData teamData = charData.Team;

            foreach (ProfileTeamData.TeamSeat seat in teamData.SeatLineup)
            {
                string playerID = seat.PlayerID;

                if (!string.IsNullOrEmpty(playerID))
                {
                    GHPlayerController player = GetPlayer(seatPlayer);
                    SelfUserPlayerData playerData = userData.GetPlayer(playerID);
                    
                    // A member with a saved position appears there at once. Without one, the
                    // member starts hidden at the spawn point and joins the spawn queue.
                    if (pellanoData.SpawnDict.ContainsKey(playerID))
                    {
                        SetUpPlayer(player, playerData, pellanoData.GetSpawnPos(playerID));
                        player.SetActive(true);
                    }
                    else
                    {
                        SetUpPlayer(player, playerData);
                        player.SetActive(false);
                        _spawnPlayers.Add(player);
                    }

                    PlayersInPellano.Add(player);
                    player.Info.SetLineupLabel(seatLineup);
                    seatPlayer++;
                }

                seatLineup++;
            }

            // Fills the remaining places with random bench members up to the cap. Each pick joins
            // PlayersInPellano before the next one, so IsValidPlayer cannot return it twice. An
            // empty pick uses up one pass without taking a controller.
            for (int i = seatPlayer; i < inPellano; i++)
            {
                // The candidate list is rebuilt from the team on every pass.
                List<string> members = new List<string>(teamData.Members);
                string memberID = UtilPellano.GetAvailableRandomMembers(members, IsValidPlayer);

                if (!string.IsNullOrEmpty(memberID))
                {
                    GHPlayerController player = GetPlayer(seatPlayer);
                    SelfUserPlayerData playerData = userData.GetPlayer(memberID);

                    if (pellanoData.SpawnDict.ContainsKey(memberID))
                    {
                        SetUpPlayer(player, playerData, pellanoData.GetSpawnPos(memberID));
                        player.SetActive(true);
                    }
                    else
                    {
                        SetUpPlayer(player, playerData);
                        player.SetActive(false);
                        _spawnPlayers.Add(player);
                    }

                    PlayersInPellano.Add(player);
                    seatPlayer++;
                }
            }

            // Every leftover controller is hidden and the loop overwrites _availablePlayer each
            // time, so the spare ends up as the last one in PlayerList. For example, with 9
            // controllers and 6 seated, indices 6 to 8 are hidden and the spare is PlayerList[8].
            // If every controller is used, the loop does not run and _availablePlayer keeps its
            // earlier value.
            for (int i = seatPlayer; i < PlayerList.Count; i++)
            {
                _availablePlayer = PlayerList[i];
                PlayerList[i].SetActive(false);
            }
        }

        /// <summary>
        /// Tops the pellano back up to the cap. New members start hidden at the spawn point, wait
        /// in the spawn queue, and are registered with the simulation at once.
        /// </summary>
        public void SpawnMorePlayer()
        {
            SelfUserData userData = SelfUserData.GetInstance();
            SelfUserCharData charData = userData.UserCharData;

            // Runs once for each missing place. For example, 6 present with a cap of 8 gives two
            // passes, and a pass whose pick comes back empty adds nobody.
            for (int i = PlayersInPellano.Count; i < GHModel.MaxPlayerInPellano; i++)
            {
                List<string> members = new List<string>(charData.Team.Members);
                string memberID = UtilPellano.GetAvailableRandomMembers(members, IsValidPlayer);

                if (!string.IsNullOrEmpty(memberID))
                {
                    // GetFreePlayer skips present controllers and the spare, and creates a new
                    // controller only when none is left.
                    GHPlayerController player = GetFreePlayer();
                    SelfUserPlayerData playerData = userData.GetPlayer(memberID);

                    SetUpPlayer(player, playerData);
                    // Status and behaviour tree are reset so the reused controller does not carry
                    // over the previous member's state.
                    player.ResetStatus();
                    player.Panda.Reset();
                    player.gameObject.SetActive(false);

                    PlayersInPellano.Add(player);
                    _spawnPlayers.Add(player);
                    GHController.AddSimulationPlayer(playerData);
                }
            }
        }

        /// <summary>
        /// Brings the present controllers back in line with the first five lineup slots after the
        /// lineup changes. seatPlayer advances only on filled slots, so the k-th filled slot maps
        /// to controller index k, the same layout ShowPlayers builds. SeatLineup must therefore
        /// have at least five entries.
        /// </summary>
        public void AdjustLineupPlayer()
        {
            Debug.Log("[ADJUST] start");
            SelfUserData userData = SelfUserData.GetInstance();
            SelfUserCharData charData = userData.UserCharData;

            int seatPlayer = 0;
            for (int i = 0; i < 5; i++)
            {
                string playerID = charData.Team.SeatLineup[i].PlayerID;
                // Fetched even for an empty slot, where it goes unused.
                GHPlayerController player = GetPlayer(seatPlayer);

                if (string.IsNullOrEmpty(playerID))
                {
                    Debug.LogFormat("[ADJUST]{0}-lineup empty", i);
                    foreach (GHPlayerController playerCtrlr in PlayersInPellano)
                    {
                        if (playerCtrlr.Info.LineupIndex == i)
                        {
                            Debug.LogFormat("[ADJUST]{0}-disable lineup label", i);
                            playerCtrlr.Info.ResetDisableLineupIndex();
                        }
                    }
                }
                else
                {
                    if (!player.Model.PlayerID.Equals(playerID))
                    {
                        Debug.LogFormat("[ADJUST]{0}-change player", i);
                        // Searches the whole pool, including hidden controllers and the spare, not
                        // just present members.
                        GHPlayerController changePlayer = GetPlayer(playerID);
                        // Example: if B moves into slot 0 while A sits on controller 0, any slot-0
                        // label is cleared and B gets label 0. B then swaps into position 0 in
                        // both lists, and A takes B's old positions.
                        if (changePlayer != null && PlayersInPellano.Contains(changePlayer))
                        {
                            Debug.LogFormat("[ADJUST]{0}-change internal player", i);
                            //case: switch lineup between exist member in pellano (order++)
                            int indexChanged = PlayersInPellano.IndexOf(changePlayer);
                            foreach (GHPlayerController playerCtrlr in PlayersInPellano)
                            {
                                if (playerCtrlr.Info.LineupIndex == i)
                                {
                                    Debug.LogFormat("[ADJUST]{0}-disable lineup label", i);
                                    playerCtrlr.Info.ResetDisableLineupIndex();
                                }
                            }

                            changePlayer.Info.SetLineupLabel(i);

                            // indexChanged comes from PlayersInPellano; the pool swap uses the
                            // controller's own PlayerList index.
                            GHPlayerController temp = PlayersInPellano[seatPlayer];
                            PlayersInPellano[seatPlayer] = changePlayer;
                            PlayersInPellano[indexChanged] = temp;

                            int poolIndex = PlayerList.IndexOf(changePlayer);
                            temp = PlayerList[seatPlayer];
                            PlayerList[seatPlayer] = changePlayer;
                            PlayerList[poolIndex] = temp;

                        }
                        else
                        {
                            // The wanted member has no present controller, so the controller in this seat
                            // is reused. It is relabelled and queued to spawn hidden at the spawn
                            // point.
                            Debug.LogFormat("[ADJUST]{0}-change new player", i);
                            //case: change lineup to member that not in pellano (order=0)
                            SelfUserPlayerData playerData = userData.GetPlayer(playerID);

                            // The member leaving this seat is overwritten. Status, label and
                            // behaviour tree are cleared first so nothing of theirs remains on the
                            // controller.
                            player.ResetStatus();
                            player.Info.DisableLineupLabel();
                            player.Panda.Reset();

                            SetUpPlayer(player, playerData);

                            player.Info.SetLineupLabel(i);
                            player.gameObject.SetActive(false);
                            _spawnPlayers.Add(player);
                            GHController.AddSimulationPlayer(playerData);
                        }
                    }
                    else if (!player.Info.IsLineupLabelActive())
                    {
                        Debug.LogFormat("[ADJUST]{0}-active lineup label", i);
                        player.Info.SetLineupLabel(i);
                    }

                    seatPlayer++;
                }
            }
        }

        /// <summary>
        /// The separate ifs are checked in order against the current state. OnSubstituteAdd sets
        /// NewPlayerActive, so the Finish check fails in that same call, whereas AddAndFinish runs
        /// both steps in one call. Substitution and removals happen before PlayerUpdate, so the
        /// behaviour trees run on this call's membership.
        /// </summary>
        public void MemberUpdate()
        {
            if (SubsState == SubstituteState.AddNewPlayer)
            {
                OnSubstituteAdd();
            }
            if (SubsState == SubstituteState.Finish)
            {
                OnSubstituteFinish();
            }
            if (SubsState == SubstituteState.AddAndFinish)
            {
                OnSubstituteAdd();
                OnSubstituteFinish();
            }

            // Drains the whole queue at once. Each controller is reset, removed from
            // PlayersInPellano and the simulation, and hidden.
            if (_deletedPlayerList.Count > 0)
            {
                while (_deletedPlayerList.Count != 0)
                {
                    GHPlayerController delPlayer = _deletedPlayerList.Dequeue();
                    delPlayer.ResetStatus();
                    delPlayer.Panda.Reset();
                    RemovePlayers(delPlayer);
                }
            }

            PlayerUpdate();
            TogetherTimer();
            SubstituteTimer();
            SpawnPlayerUpdate();
        }

        /// <summary>
        /// Only controllers whose behaviour-tree component is active and enabled are updated, so
        /// hidden members in the spawn queue are skipped.
        /// </summary>
        public void PlayerUpdate()
        {
            foreach (GHPlayerController ghPlayer in PlayersInPellano)
            {
                if (ghPlayer.Panda.isActiveAndEnabled)
                {
                    ghPlayer.PlayerUpdate();
                }
            }
        }

        /// <summary>
        /// The call that fires does not add its delta, so counting starts again from zero on the
        /// next call.
        /// </summary>
        public void TogetherTimer()
        {
            if (_togetherTimer > 180)
            {
                SetTogetherFurnitureToPlayer();

                _togetherTimer = 0f;
            }
            else
            {
                _togetherTimer += Time.deltaTime;
            }
        }

        /// <summary>
        /// Time adds up only while the queue has members. Each spawn resets the timer, so queued
        /// members appear two seconds apart in the order they were queued.
        /// </summary>
        public void SpawnPlayerUpdate()
        {
            if (_spawnPlayers.Count > 0)
            {
                if (_spawnTimer >= 2f)
                {
                    GHPlayerController spawnPlayer = _spawnPlayers.ElementAt(0);
                    spawnPlayer.SetActive(true);
                    _spawnTimer = 0f;
                    _spawnPlayers.RemoveAt(0);
                }
                else
                {
                    _spawnTimer += Time.deltaTime;
                }
            }
        }

        /// <summary>
        /// The Contains guard stops duplicates in the list, but the member is registered with the
        /// simulation every time this runs.
        /// </summary>
        private void AddPlayers(GHPlayerController player)
        {
            if(!PlayersInPellano.Contains(player))
            {
                PlayersInPellano.Add(player);
            }
            GHController.AddSimulationPlayer(player.Model);

            player.SetActive(true);
        }

        /// <summary>
        /// Counterpart of AddPlayers: it drops the member from the list and the simulation, then
        /// hides the controller.
        /// </summary>
        private void RemovePlayers(GHPlayerController player)
        {
            PlayersInPellano.Remove(player);
            GHController.RemoveSimulationPlayer(player.Model);

            player.SetActive(false);
        }

        /// <summary>
        /// The clone is parented to this object, gets its own info views, and is returned active at
        /// the end of PlayerList.
        /// </summary>
        private GHPlayerController CreateNewPlayer(int index)
        {
            GHPlayerController player
                = UtilGeneral.InstantiateObject<GHPlayerController>(Player.gameObject, transform);
            AddPlayerInfo(player, index);
            PlayerList.Add(player);

            player.gameObject.SetActive(true);

            return player;
        }

        /// <summary>
        /// The info panel and its billboard view are cloned into separate containers, then linked
        /// to the member through Init.
        /// </summary>
        private void AddPlayerInfo(GHPlayerController player, int index)
        {
            GHPlayerInfo playerInfo =
                UtilGeneral.InstantiateObject<GHPlayerInfo>(PlayerInfo.gameObject, PlayerInfoContainer);

            BillboardPort billboardInfo =
                UtilGeneral.InstantiateObject<BillboardPort>(
                    PlayerInfoViewPort.gameObject, PlayerViewContainer);

            playerInfo.Init(player, index, billboardInfo);

            player.Info = playerInfo;
        }

        /// <summary>
        /// Looks only at present members and returns null with a warning otherwise.
        /// GetPlayer(string) searches the whole pool instead.
        /// </summary>
        public GHPlayerController GetPlayerController(string playerID)
        {
            foreach (GHPlayerController playerCtrlr in PlayersInPellano)
            {
                if (playerCtrlr.Model.PlayerID.Equals(playerID))
                {
                    return playerCtrlr;
                }
            }

            Debug.LogWarning("Player ID not found.");
            return null;
        }

        /// <summary>
        /// Returns the position in PlayersInPellano, or -1 with a warning when the member is not
        /// present.
        /// </summary>
        public int GetIndexPlayerInPellano(string playerID)
        {
            for (int i = 0; i < PlayersInPellano.Count; i++)
            {
                if (PlayersInPellano[i].Model.PlayerID.Equals(playerID))
                {
                    return i;
                }
            }

            Debug.LogWarning("Player ID not found.");
            return -1;
        }

        /// <summary>
        /// Handles a member dismissed from the team according to the substitution state. If the
        /// outgoing member is dismissed in DataReady, AddAndFinish adds the spare and removes the
        /// outgoing member in one MemberUpdate. If it happens in NewPlayerActive, Finish removes it
        /// next time. Dismissing the incoming member reloads its controller with someone else. Any
        /// other member is simply replaced.
        /// </summary>
        public void AdjustDeletedPlayer(string deletedPlayerID)
        {
            if (SubsState == SubstituteState.DataReady)
            {
                if (_oldSubstitutePlayer.Model.PlayerID.Equals(deletedPlayerID))
                {
                    Debug.Log("[DISSMISS] Data ready - old player");
                    SubsState = SubstituteState.AddAndFinish;
                }
                else if (_availablePlayer.Model.PlayerID.Equals(deletedPlayerID))
                {
                    // The prepared member itself was dismissed, so the spare is reloaded through
                    // GetNewPlayer and the state stays DataReady. The spare stays hidden and out
                    // of the simulation until the add step shows it.
                    Debug.Log("[DISSMISS] Data ready - available player");
                    if (!GetNewPlayer(_availablePlayer, deletedPlayerID))
                    {
                        // No other member is free, so the substitution is dropped.
                        _oldSubstitutePlayer = null;
                        SubsState = SubstituteState.Idle;
                    }
                    // GetNewPlayer queued and registered the spare like a normal member, and these
                    // two lines undo that.
                    _spawnPlayers.Remove(_availablePlayer);
                    GHController.RemoveSimulationPlayer(_availablePlayer.Model);
                }
                else
                {
                    GetNewPlayer(deletedPlayerID);
                }
            }
            else if (SubsState == SubstituteState.NewPlayerActive)
            {
                if (_oldSubstitutePlayer.Model.PlayerID.Equals(deletedPlayerID))
                {
                    Debug.Log("[DISSMISS] new player active - old player");
                    SubsState = SubstituteState.Finish;
                }
                else if (_newSubstitutePlayer.Model.PlayerID.Equals(deletedPlayerID))
                {
                    Debug.Log("[DISSMISS] new player active - new player");
                    // On success the state goes back to AddNewPlayer, so OnSubstituteAdd adds the
                    // reloaded controller again. On failure the state stays NewPlayerActive.
                    bool isActivateSubs = GetNewPlayer(_newSubstitutePlayer, deletedPlayerID);
                    if (isActivateSubs)
                    {
                        SubsState = SubstituteState.AddNewPlayer;
                    }
                }
                else
                {
                    GetNewPlayer(deletedPlayerID);
                }
            }
            else if (SubsState == SubstituteState.AddNewPlayer)
            {
                Debug.Log("[DISSMISS] addnewplayer");
                // The substitution is wound up on the next MemberUpdate, whichever member was
                // dismissed.
                SubsState = SubstituteState.Finish;
            }
            else if (SubsState == SubstituteState.Finish)
            {
                Debug.Log("[DISMISS] finish substitute");
                // The incoming controller is reloaded and shown at once instead of waiting for the
                // spawn queue.
                bool isSubsState = GetNewPlayer(_newSubstitutePlayer, deletedPlayerID);
                if (isSubsState)
                {
                    _newSubstitutePlayer.SetActive(true);
                }
            }
            else
            {
                Debug.Log("[DISSMISS] Ordinary");
                GetNewPlayer(deletedPlayerID);
            }
        }

        /// <summary>
        /// Finds the controller showing the dismissed member anywhere in the pool. When there is
        /// none it returns false and skips the clean-up of saved items.
        /// </summary>
        private bool GetNewPlayer(string deletedPlayerID)
        {
            GHPlayerController player = GetPlayer(deletedPlayerID);
            if (player == null)
            {
                return false;
            }
            return GetNewPlayer(player, deletedPlayerID);
        }

        /// <summary>
        /// Reloads the given controller with a random free member, hides it, queues it to spawn and
        /// registers it with the simulation. If nobody is free, the controller is queued for
        /// removal instead. Either way the dismissed ID is cleared from the fresh and revealed
        /// items and the notification label is refreshed. The index is used only for the log.
        /// </summary>
        private bool GetNewPlayer(GHPlayerController player, string deletedPlayerID)
        {
            SelfUserData userData = SelfUserData.GetInstance();
            SelfUserCharData charData = userData.UserCharData;

            int index = GetIndexPlayerInPellano(deletedPlayerID);
            player.ResetStatus();

            List<string> members = new List<string>(charData.Team.Members);
            string memberID = UtilPellano.GetAvailableRandomMembers(members, IsValidPlayer);
            bool IsDataExist = !string.IsNullOrEmpty(memberID);

            if (IsDataExist)
            {
                SelfUserPlayerData playerData = userData.GetPlayer(memberID);
                SetUpPlayer(player, playerData);

                Debug.LogFormat("[DISMISS] Index: [{0}] Old Player [{1}] New player [{2}]",
                    index, player.Model.Name, playerData.Name);

                player.Panda.Reset();
                player.gameObject.SetActive(false);

                // Prevents a second queue entry when the controller was still waiting to spawn.
                if (!_spawnPlayers.Contains(player))
                {
                    _spawnPlayers.Add(player);
                }
                
                GHController.AddSimulationPlayer(playerData);
            }
            else
            {
                Debug.LogFormat("[DISMISS] No other Player to go to Pellano.");
                _deletedPlayerList.Enqueue(player);
                // Taken out of the spawn queue so a controller about to be removed is not shown
                // first.
                _spawnPlayers.Remove(player);
            }

            UserDataPersistenceSystem persistence
                = BasePersistenceSystem<UserDataPersistenceSystem>.GetInstance();

            UserDataPersistenceSystem.UserFreshItem freshItem
                = persistence.FreshItem;

            UserDataPersistenceSystem.UserRevealedItem revealedItem
                = persistence.RevealedItem;

            freshItem.Member.Remove(deletedPlayerID);
            freshItem.Tactic.Remove(deletedPlayerID);
            revealedItem.UserPlayerSet.Remove(deletedPlayerID);
            
            GHController.VisualUI.Notification.SetLabel();

            return IsDataExist;
        }

        /// <summary>
        /// Returns true only for a member who is not present and is not loaded in the spare, the
        /// incoming controller or the outgoing controller. The null checks let it run before any
        /// substitution has set these fields.
        /// </summary>
        public bool IsValidPlayer(string playerID)
        {
            bool hasInPellano
                = PlayersInPellano.Exists(
                    o => o.Model.PlayerID.Equals(playerID));

            bool isAvailablePlayer = _availablePlayer != null && _availablePlayer.Model != null 
                                                              && _availablePlayer.Model.PlayerID.Equals(playerID);

            bool isSubstitute = _newSubstitutePlayer != null && _newSubstitutePlayer.Model != null
                                                              && _newSubstitutePlayer.Model.PlayerID.Equals(playerID);

            bool isOldPlayer = _oldSubstitutePlayer != null && _oldSubstitutePlayer.Model != null
                                                              && _oldSubstitutePlayer.Model.PlayerID.Equals(playerID);

            return !hasInPellano && !isAvailablePlayer && !isSubstitute && !isOldPlayer;
        }

        /// <summary>
        /// Grows the pool on demand. Callers pass the next index in sequence, so the one controller
        /// created lands at that index.
        /// </summary>
        private GHPlayerController GetPlayer(int index)
        {
            if (index >= PlayerList.Count)
            {
                return CreateNewPlayer(index);
            }

            return PlayerList[index];
        }

        /// <summary>
        /// The spare is excluded so that a pending substitution keeps its controller. If every
        /// controller is busy, one more is created.
        /// </summary>
        private GHPlayerController GetFreePlayer()
        {
            foreach (GHPlayerController player in PlayerList)
            {
                if (!PlayersInPellano.Contains(player) && player != _availablePlayer)
                {
                    return player;
                }
            }

            return CreateNewPlayer(PlayerList.Count);
        }

        /// <summary>
        /// Controllers that have not been given a member yet have no Model and are skipped.
        /// </summary>
        private GHPlayerController GetPlayer(string playerID)
        {
            foreach (GHPlayerController player in PlayerList)
            {
                if (player.Model != null && player.Model.PlayerID.Equals(playerID))
                {
                    return player;
                }
            }

            return null;
        }

        /// <summary>
        /// Without a saved position, members start at the pellano spawn point.
        /// </summary>
        private void SetUpPlayer(
            GHPlayerController playerController, SelfUserPlayerData playerData)
        {
            Vector3 spawnPos = GHModel.Spawn.position;
            SetUpPlayer(playerController, playerData, spawnPos);
        }

        /// <summary>
        /// The controller is given the member's data before its agent is teleported, and the object
        /// is renamed after the member.
        /// </summary>
        private void SetUpPlayer(
            GHPlayerController playerController, 
            SelfUserPlayerData playerData, Vector3 spawnPos)
        {
            playerController.Initialized(playerData);
            playerController.Move.AgentAI.Teleport(spawnPos, false);
            playerController.gameObject.name = playerData.Name;
        }

        /// <summary>
        /// Hidden members, such as those still waiting to spawn, are left untouched.
        /// </summary>
        public void ResumePlayers()
        {
            for (int i = 0; i < PlayersInPellano.Count; i++)
            {
                if (PlayersInPellano[i].gameObject.activeInHierarchy)
                {
                    PlayersInPellano[i].ResumeAgent();
                }
            }
        }

        /// <summary>
        /// Same filter as ResumePlayers, applied to stopping.
        /// </summary>
        public void StopPlayers()
        {
            for (int i = 0; i < PlayersInPellano.Count; i++)
            {
                if (PlayersInPellano[i].gameObject.activeInHierarchy)
                {
                    PlayersInPellano[i].StopAgent();
                }
            }
        }

        /// <summary>
        /// Picks a random together furniture and one of its valid resource types as the shared
        /// need, then sends free members to distinct waypoints that are not yet full. Example: with
        /// three free waypoints and five members where the second is interacting, members 0, 1 and
        /// 3 get waypoints 2, 1 and 0, and the loop stops before member 4.
        /// </summary>
        public void SetTogetherFurnitureToPlayer()
        {
            Debug.Log("Starting Player Together Phase");
            if (GHModel.FurnitureTogether.Count == 0)
            {
                return;
            }

            int furIndex = Random.Range(0, GHModel.FurnitureTogether.Count);
            FurnitureModel furniture = GHModel.FurnitureTogether[furIndex];
            List<string> resources = furniture.Data.Resources.GetValidResourcesType();

            string needKey = resources[Random.Range(0, resources.Count)];
            List<FurnitureWayPoint> wayPoints = new List<FurnitureWayPoint>();

            foreach (FurnitureWayPoint wayPt in furniture.WayPoints)
            {
                if (!wayPt.IsFull)
                {
                    wayPoints.Add(wayPt);
                }
            }

            int totalWayPoint = wayPoints.Count;
            for (int i = 0; i < PlayersInPellano.Count; i++)
            {
                if (totalWayPoint <= 0)
                {
                    break;
                }
                if (PlayersInPellano[i].State == GHPlayerController.GHPlayerState.Interact)
                {
                    continue;
                }

                PlayersInPellano[i].Move.ResetDestination(false);
                // Waypoints are taken from the end of the filtered list and marked full, so later
                // runs skip them.
                FurnitureWayPoint wayPt = wayPoints[totalWayPoint - 1];

                PlayersInPellano[i].IsTogether = true;
                wayPt.IsFull = true;
                totalWayPoint--;

                PlayersInPellano[i].Move.FurnitureDestination = furniture;
                PlayersInPellano[i].Move.WayPoint = wayPt;
                PlayersInPellano[i].Need.SetNeeds(needKey);
                // Restarting the behaviour tree makes it act on the new destination and need.
                PlayersInPellano[i].Panda.Reset();
                
                Debug.LogFormat("{0} together to: {1} in {2} {3}", PlayersInPellano[i].name,
                    furniture, wayPt.Entrance, PlayersInPellano[i].IsTogether);
            }
        }

        /// <summary>
        /// Past 120 seconds and only in Idle, it picks a random present member outside the lineup
        /// to leave and a free member to come. The incoming member is loaded into the hidden spare
        /// and the state moves to DataReady. A successful pick leaves the timer above the
        /// threshold, and OnSubstituteFinish resets it.
        /// </summary>
        public void SubstituteTimer()
        {
            if (_subtituteTimer > 120f)
            {
                if (SubsState == SubstituteState.Idle)
                {
                    SelfUserCharData.SelfTeamData teamData
                        = SelfUserData.GetInstance().UserCharData.Team;

                    // Works on a copy, so lineup members can be removed while the original list is
                    // being iterated.
                    List<GHPlayerController> listNonLineup
                        = new List<GHPlayerController>(PlayersInPellano);

                    foreach(GHPlayerController player in PlayersInPellano)
                    {
                        if(teamData.IsInLineup(player.Model.PlayerID))
                        {
                            listNonLineup.Remove(player);
                        }
                    }

                    if (listNonLineup.Count == 0)
                    {
                        Debug.Log("[SUBSTITUTE] There is No Non-Lineup In Pellano to Substitute.");
                        _subtituteTimer = 0f;
                        return;
                    }

                    int index = UnityEngine.Random.Range(0, listNonLineup.Count);
                    _oldSubstitutePlayer = listNonLineup[index];
                    List<string> listMember = new List<string>(teamData.Members);
                    string memberID = UtilPellano
                        .GetAvailableRandomMembers(listMember, IsValidPlayer);
                    
                    if (string.IsNullOrEmpty(memberID))
                    {
                        Debug.Log("[SUBSTITUTE] No other Player to go to Pellano.");
                        _subtituteTimer = 0f;
                        _oldSubstitutePlayer = null;
                        return;
                    }

                    if (_availablePlayer == null)
                    {
                        Debug.LogError("[SUBSTITUTE] Available player null.");
                        return;
                    }
                    
                    SelfUserPlayerData playerData = SelfUserData.GetInstance().GetPlayer(memberID);
                    SetUpPlayer(_availablePlayer, playerData);
                    _availablePlayer.Panda.Reset();
                    _availablePlayer.SetActive(false);
                    SubsState = SubstituteState.DataReady;
                    Debug.LogFormat("[SUBSTITUTE] Get Data Substitute Player.\nOld Player: {0} New Player: {1}", 
                        _oldSubstitutePlayer.Model.Name, playerData.Name);
                }
            }
            else
            {
                _subtituteTimer += Time.deltaTime;
            }
        }

        /// <summary>
        /// Compares against the outgoing controller, so a substitution must be under way.
        /// </summary>
        public bool IsOldSubsPlayer(string playerID)
        {
            return _oldSubstitutePlayer.Model.PlayerID.Equals(playerID);
        }

        /// <summary>
        /// The spare becomes the incoming member, joins PlayersInPellano and the simulation, and is
        /// shown.
        /// </summary>
        private void OnSubstituteAdd()
        {
            _newSubstitutePlayer = _availablePlayer;
            AddPlayers(_newSubstitutePlayer);
            SubsState = SubstituteState.NewPlayerActive;
            Debug.Log("[SUBSTITUTE] NewPlayer Active.");
        }

        /// <summary>
        /// Removes and hides the outgoing member and closes the focus panel if it shows that
        /// member. The outgoing controller then becomes the new spare, the timer is cleared and the
        /// state returns to Idle.
        /// </summary>
        private void OnSubstituteFinish()
        {
            _oldSubstitutePlayer.IsSubstitute = false;
            RemovePlayers(_oldSubstitutePlayer);
            _oldSubstitutePlayer.ResetStatus();

            GHPlayerFocus playerFocus = GHController.VisualUI.PlayerFocus;
            if (playerFocus.gameObject.activeInHierarchy 
                && playerFocus.IsShow 
                && playerFocus.CurrentPlayerID.Equals(_oldSubstitutePlayer.Model.PlayerID))
            {
                Debug.Log("[SUBSTITUTE] Close Focus.");
                playerFocus.Close();
            }

            // Looks up by the outgoing member's ID and takes the first matching controller in
            // PlayerList.
            _availablePlayer = GetPlayer(_oldSubstitutePlayer.Model.PlayerID);
            _oldSubstitutePlayer = null;
            _subtituteTimer = 0f;
            SubsState = SubstituteState.Idle;
            Debug.Log("[SUBSTITUTE] Finish Substitute.");
        }

        /// <summary>
        /// Clears the together flag on every present member and restarts each behaviour tree.
        /// </summary>
        public void ResetTogether()
        {
            for (int i = 0; i < PlayersInPellano.Count; i++)
            {
                PlayersInPellano[i].IsTogether = false;
                PlayersInPellano[i].Panda.Reset();
            }
        }

        public void NotifyWhenGetFurniture(GHPlayerController player, FurnitureModel furModel)
        {
            // A later report for the same controller replaces the earlier one.
            _furniturePlayer[player] = furModel;
        }

        public void NotifyRemoveFurniture(string ownedID)
        {
            // Resets every controller whose furniture has the removed owned ID, not only the first
            // one found.
            foreach(var pair in _furniturePlayer)
            {
                if(pair.Value.OwnedID == ownedID)
                {
                    pair.Key.Panda.Reset();
                    pair.Key.ResetStatus();
                    pair.Key.IsTogether = false;
                    Debug.LogFormat("{0} just reset panda",pair.Key.name);
                }
            }
        }

        public bool IsMaxMemberInPellano()
        {
            return PlayersInPellano.Count >= GHModel.MaxPlayerInPellano;
        }

        /// <summary>
        /// Saves the positions of present members, except those substituting or still waiting to
        /// spawn, then writes the data. ShowPlayers reads these positions back through SpawnDict.
        /// </summary>
        public void SaveMemberPosition()
        {
            UserDataPersistenceSystem.PellanoData pellanoData
                = BasePersistenceSystem<UserDataPersistenceSystem>.GetInstance().Pellano;

            foreach (GHPlayerController ghPlayer in PlayersInPellano)
            {
                if (!ghPlayer.IsSubstitute && !_spawnPlayers.Contains(ghPlayer))
                {
                    pellanoData.SaveSpawnPos(ghPlayer.Model.PlayerID,
                        ghPlayer.transform.position);
                }
            }

            pellanoData.SaveData();
            Debug.LogFormat("Application quit on time: {0}", Time.realtimeSinceStartup);
        }
    }
}
