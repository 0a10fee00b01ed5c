/*
 * Drives a group's fight with an enemy team through three modes. The constructor finds the longest
 * weapon reach in the group and picks Chase or Battle by comparing it with the navmesh route
 * length to the main target. Each update then runs the current mode's handler. Chase routes the
 * team toward the main target until it is close or seen. Battle gives each member an opponent and
 * a firing position. Camp holds bomb camp spots while tagged opponents stay outside the defend
 * area. Every mode rebuilds BattleTag and BattleZone each update, and the battle ends when no
 * opponents are left to fight or the group is empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/* LogicBattleController
 * - Comprehensive enemy response class
 * */

namespace TELVILIO
{
    public class LogicBattleController : LogicBaseController
    {
        /// <summary>
        /// Chase routes toward the main target, Battle positions members against their opponents,
        /// and Camp keeps members on camp spots; IsBattleMode treats Battle and Camp alike.
        /// </summary>
        private enum Mode
        {
            Chase,
            Battle,
            Camp,
        }

        #region Data
        // Controller
        Mode _mode;

        // Chase
        PlayerController _mainTarget;

        /// <summary>
        /// The main target's MoveTarget when the chase route was last computed; UpdateChase
        /// measures the target's drift from it.
        /// </summary>
        Vector3 _chaseTargetPosBase;
        /// <summary>
        /// Seconds the main target has stayed more than 0.5 away from _chaseTargetPosBase; once
        /// past 1 second the chase route is recomputed.
        /// </summary>
        float _chaseTargetPosCountup;

        /// <summary>
        /// Longest Long weapon range in the group plus 0.5, so ranges of 10 and 25 give 25.5; a
        /// route or sight distance under it switches Chase to Battle.
        /// </summary>
        float _chaseMinDistance;

        // Battle
        Dictionary<PlayerController, PlayerController> _battleTarget;
        /// <summary>
        /// Per member: the value handed to RotateVector to turn that member's pull toward its
        /// opponent, with signs mixed across the group.
        /// </summary>
        Dictionary<PlayerController, float> _battleRandomAttract;
        /// <summary>
        /// Keyed by opponent, not by member: the opponent's MoveTarget last used for routing,
        /// shared by every member aimed at it.
        /// </summary>
        Dictionary<PlayerController, Vector3> _battleTargetPos;
        /// <summary>
        /// Keyed by opponent: the time since its entry in _battleTargetPos was last refreshed.
        /// </summary>
        Dictionary<PlayerController, float> _battleTargetCountup;
        /// <summary>
        /// Per member: the last position sent in a battle task, returned by GetBattlePosition.
        /// </summary>
        Dictionary<PlayerController, Vector3> _battleIdealPosition;
        /// <summary>
        /// Counts update calls in Battle and Camp; only calls made while it is a multiple of 3 do
        /// the full work.
        /// </summary>
        int _battleUpdateCycle;

        /// <summary>
        /// Opponents worth fighting: every tagged opponent inside the defend area, plus those
        /// outside it that some member has both in range and in sight. Rebuilt as a new list by
        /// RefreshBattleTagZone.
        /// </summary>
        public List<PlayerController> BattleTag { get; private set; }
        /// <summary>
        /// Tagged opponents inside the defend area, or every tagged opponent when there is no area;
        /// after a refresh it is always a subset of BattleTag.
        /// </summary>
        public List<PlayerController> BattleZone { get; private set; }

        // Camp
        Dictionary<PlayerController, SpotCamp> _campSelection;

        /// <summary>
        /// Returns the area to defend, or null for none; it is called on every refresh, so the area
        /// can change during the battle.
        /// </summary>
        Func<GameObject> _getDefendArea;
        #endregion

        #region Controller
        public LogicBattleController(GroupController playerGroup, PlayerController leader, PlayerController firstTarget, Func<GameObject> getDefendArea)
        {
            Group = playerGroup;
            Group.AdjustLeader(leader);
            _mainTarget = firstTarget;

            _getDefendArea = getDefendArea;

            // Determine max range
            _chaseMinDistance = 0;
            // The reach used for the Chase/Battle switch is the longest Long range plus 0.5 across
            // members, and each member is put into battle in the same loop.
            foreach (PlayerController player in Group.PlayerList)
            {
                float range = player.Model.CurrentWeapon.Range.Long + 0.5f;
                if (_chaseMinDistance < range)
                    _chaseMinDistance = range;

                player.StartBattle();
            }

            LogicStart();
            
        }

        public bool IsBattleMode()
        {
            // Camp counts as battle mode as well as Battle; only Chase returns false.
            return _mode == Mode.Battle || _mode == Mode.Camp;
        }

        public Vector3 GetBattlePosition(PlayerController player)
        {
            // Members with no stored ideal fall back to their MoveTarget.
            return _battleIdealPosition.ContainsKey(player) ? _battleIdealPosition[player] : player.MoveTarget;
        }

        public PlayerController GetBattleTarget(PlayerController player)
        {
            // Returns null for a member with no opponent entry.
            return _battleTarget.ContainsKey(player) ? _battleTarget[player] : null;
        }

        /// <summary>
        /// Clears every member's focus and task, delays the next task of living members, then hands
        /// control back to the group; isInTask records whether any member is still alive.
        /// </summary>
        void EndBattle()
        {
            bool isInTask = false;
            foreach (PlayerController player in Group.PlayerList)
            {
                player.ClearFocus();
                player.ClearTask();

                // Delay next task if alive
                if (!player.Model.IsDead())
                {
                    isInTask = true;
                    // The delay is a random 0.1 to 3 plus the member's TimeBattleEndReact, floored
                    // at 0.1: a roll of 0.5 with a reaction of -1 gives -0.5, which is raised to
                    // 0.1.
                    float delay = Mathf.Max(0.1f, UtilRandom.Range(0.1f, 3) + player.Ability.TimeBattleEndReact);
                    player.DelayNextTask(delay);
                }
            }

            // Passed to Group.EndBattle as true only when the battle ends while still chasing.
            bool initWallMove = _mode == Mode.Chase;
            bool wasInTask = false;
            // With no defend area and at least one survivor, the main target is handed to the
            // group only while it is alive; with a defend area or no survivors, the group is told
            // only whether anyone survived.
            if (_getDefendArea() == null && isInTask)
            {
                wasInTask = !_mainTarget.Model.IsDead();
                if (wasInTask)
                    Group.EndBattle(true, _mainTarget, initWallMove);
                else
                    Group.EndBattle(true, null, initWallMove);
            }
            else
            {
                Group.EndBattle(isInTask, null, initWallMove);
            }
        }
        #endregion

        #region Core API
        protected override void CoreStart()
        {
            // The first mode is chosen from the route length to the main target.
            BattleCheck();
        }

        private void BattleCheck()
        {
            float maxRouteDistance = GetChaseRouteDistance();
            BattleCheck(maxRouteDistance);
        }

        /// <summary>
        /// Chase when the route is longer than the group's reach, Battle otherwise: with a reach of
        /// 25.5, a 30-unit route chases and a 20-unit route fights.
        /// </summary>
        private void BattleCheck(float routeDistance)
        {
            if (routeDistance > _chaseMinDistance)
                StartChase();
            else
                StartBattle();
        }

        /// <summary>
        /// Only in Chase: a newly tagged opponent becomes the main target when its route is shorter
        /// than the leader's remaining move distance. The mode is then rechosen with that route
        /// length, which may start Battle at once.
        /// </summary>
        public void NewBattleTag(PlayerController opponent)
        {
            if (_mode != Mode.Chase)
                return;

            float opponentDist = GetChaseRouteDistance(opponent);
            if (opponentDist < Group.GetLeader().MoveController.GetDistLeft())
            {
                // Note: might cause seek hesitation
                _mainTarget = opponent;
                BattleCheck(opponentDist);
            }
        }

        protected override void SetPlayerSensing()
        {
            // Every member's sensing calls OnSenseBattle, with GetOpponents as the second
            // callback.
            foreach (PlayerController player in Group.PlayerList)
            {
                player.ReactController.SetSenseChecking(OnSenseBattle, GetOpponents);
            }
        }

        protected override void CoreUpdate()
        {
            // An empty group ends the battle before any mode handler runs.
            if (Group.PlayerList.Count <= 0)
            {
                EndBattle();
                return;
            }

            switch (_mode)
            {
                case Mode.Chase:
                    UpdateChase();
                    break;
                case Mode.Battle:
                    UpdateBattle();
                    break;
                case Mode.Camp:
                    UpdateCamp();
                    break;
            }
        }

        private void UpdateChase()
        {
            RefreshBattleTagZone();

            PlayerController leaderPlayer = Group.GetLeader();

            // A main target that dropped out of BattleTag is replaced by the first tag and the
            // mode is rechosen; with nothing tagged, the battle ends.
            if (!BattleTag.Contains(_mainTarget))
            {
                if (BattleTag.Count <= 0)
                {
                    EndBattle();
                    return;
                }

                _mainTarget = BattleTag[0];
                BattleCheck();
            }
            // IF target is within min distance
            else if (IsTeamMoveReach(_chaseMinDistance)
                || (leaderPlayer.IsInSight(_mainTarget)
                    && UtilMatch.GetXZDistance(leaderPlayer.MovePosition, _mainTarget.MovePosition) < _chaseMinDistance))
            {
                // Battle starts once the team move is within reach, or once the leader sees the
                // target closer than the reach in XZ.
                TeamMoveDisableNotif();
                StartBattle();
            }
            // ELSE IF target moved far from the original position
            else if (UtilMatch.GetXZDistance(_chaseTargetPosBase, _mainTarget.MovePosition) > 0.5f)
            {
                // Drift time builds only while the target is more than 0.5 from the recorded base.
                // A full second of it recomputes the route, which also resets the base and the
                // count.
                _chaseTargetPosCountup += ConstMatch.SecondsPerTick;
                if (_chaseTargetPosCountup > 1f)
                {
                    CalculateChaseRoute();
                }
            }
            else
            {
                // The target is back near the base, so the drift time starts over.
                _chaseTargetPosCountup = 0f;
            }
        }

        /// <summary>
        /// Both conditions are needed: 0.6 seconds with no change in position returns false, and so
        /// does a change at 0.3 seconds.
        /// </summary>
        private bool IsRecalculateNeeded(float timeCountup, Vector3 recordedPosition, Vector3 actualPosition)
        {
            if (timeCountup >= 0.5f && recordedPosition != actualPosition)
            {
                return true;
            }

            return false;
        }

        private void RefreshBattleTagZone()
        {
            // Both lists are new copies, so the removals below leave the team's BattleTagKey
            // intact.
            BattleTag = new List<PlayerController>(Group.Team.BattleTagKey);
            BattleZone = new List<PlayerController>(Group.Team.BattleTagKey);

            GameObject defendArea = _getDefendArea();
            if (defendArea != null)
            {
                foreach (PlayerController opponent in Group.Team.BattleTagKey)
                {
                    // Opponents inside the defend area stay in both lists.
                    if (opponent.MoveController.MoveZone == defendArea)
                        continue;

                    // Outside the area an opponent always leaves BattleZone, and it leaves
                    // BattleTag too unless some member has it both in range and in sight.
                    BattleZone.Remove(opponent);

                    // Remove SpotTarget if none of player can see them
                    bool isHunted = false;
                    foreach (PlayerController player in Group.PlayerList)
                    {
                        if (player.IsInRange(opponent) && player.IsInSight(opponent, false))
                        {
                            isHunted = true;
                            break;
                        }
                    }

                    if (!isHunted)
                        BattleTag.Remove(opponent);
                }
            }
        }

        private void UpdateBattle()
        {
            RefreshBattleTagZone();

            // The tag lists refresh on every call, but the rest runs only on calls 0, 3, 6 and so
            // on; StartBattle resets the counter, so the first call after it does the full pass.
            if (_battleUpdateCycle++ % 3 != 0)
                return;

            // Init hashset playerCalculated
            HashSet<PlayerController> playerCalculated = new HashSet<PlayerController>();

            // Task to StartCamp if no target in zone, else end if no target at all
            if (BattleZone.Count <= 0)
            {
                // Opponents are still tagged but none are in the zone, so the group camps; with no
                // tags at all the battle ends. Past this check BattleZone is not empty, and since
                // it is a subset of BattleTag, BattleTag[0] below exists.
                if (Group.Team.BattleTagKey.Count > 0)
                {
                    StartCamp();
                    return;
                }

                EndBattle();
                return;
            }

            // Reassign mainTarget if not a target
            if (!BattleTag.Contains(_mainTarget))
                _mainTarget = BattleTag[0];

            // Remove player if not inside group list
            foreach (PlayerController player in new List<PlayerController>(_battleTarget.Keys))
            {
                // The keys are copied first because RemovePlayerBattle edits _battleTarget during
                // the loop; members that left the group lose their target, attraction and ideal
                // entries.
                if (!Group.PlayerList.Contains(player))
                    RemovePlayerBattle(player);
            }


            // Check each chase target of player
            List<PlayerController> playerList = Group.PlayerList;
            foreach (PlayerController player in playerList)
            {
                // Members with no battle focus, or with IsReloadReroute set, are skipped here and
                // keep whatever target they had.
                if (player.FocusBattle == null)
                    continue;

                if (player.FocusBattle.IsReloadReroute)
                    continue;

                // init if no record
                if (!_battleTarget.ContainsKey(player))
                {
                    // A member with no record yet gets the main target and a fresh attraction
                    // value, and is queued for a route.
                    InitializePlayerBattle(player);
                    playerCalculated.Add(player);
                }

                // check if not target
                if (!BattleTag.Contains(_battleTarget[player]))
                {
                    // A target that fell out of BattleTag is swapped for the main target.
                    _battleTarget[player] = _mainTarget;
                    playerCalculated.Add(player);
                }

            }

            // Check opponent ready to attack (change chase target, prevents shooting at sky)
            foreach (PlayerController player in playerList)
            {
                if (player.FocusBattle == null)
                    continue;

                // A non-null result from ReTargetCheck replaces the member's target and queues the
                // member for a route; only a focus is required here.
                PlayerController oppToplayer = player.FocusBattle.ReTargetCheck();

                if (oppToplayer != null)
                {
                    _battleTarget[player] = oppToplayer;
                    playerCalculated.Add(player);
                }
            }

            // use playerCalculated to determine target position calculation
            // Determine list
            HashSet<PlayerController> opponentList = new HashSet<PlayerController>();

            // The set holds each distinct opponent currently aimed at by any member.
            foreach (KeyValuePair<PlayerController, PlayerController> entry in _battleTarget)
            {
                opponentList.Add(entry.Value);
            }

            // Remove non-referenced
            List<PlayerController> removeOpponent = new List<PlayerController>();
            // Cached positions of opponents no one aims at any more are collected first and
            // removed afterwards, because a dictionary can't be changed while it is being
            // enumerated.
            foreach (KeyValuePair<PlayerController, Vector3> entry in _battleTargetPos)
            {
                PlayerController key = entry.Key;

                if (!opponentList.Contains(key))
                    removeOpponent.Add(key);
            }

            foreach (PlayerController key in removeOpponent)
            {
                _battleTargetPos.Remove(key);
                _battleTargetCountup.Remove(key);
            }

            // Update or add target position
            foreach (PlayerController opp in opponentList)
            {
                // For known opponents the countup grows by one tick only on full passes. Once
                // IsRecalculateNeeded sees 0.5 seconds and a new MoveTarget, the position is
                // refreshed and every member aimed at that opponent is rerouted.
                if (_battleTargetPos.ContainsKey(opp))
                {
                    // Check target position
                    _battleTargetCountup[opp] += ConstMatch.SecondsPerTick;

                    if (IsRecalculateNeeded(_battleTargetCountup[opp], _battleTargetPos[opp], opp.MoveTarget))
                    {
                        _battleTargetPos[opp] = opp.MoveTarget;
                        _battleTargetCountup[opp] = 0f;

                        foreach (PlayerController player in playerList)
                        {
                            // Only members with a _battleTarget entry are checked. Members
                            // skipped above for no focus or for reloading can lack one.
                            if (_battleTarget.ContainsKey(player) && _battleTarget[player] == opp)
                                playerCalculated.Add(player);
                        }
                    }
                }
                else
                {
                    // A newly aimed-at opponent only has its position recorded here; every member
                    // given a new target during this pass is already in playerCalculated.
                    _battleTargetPos[opp] = opp.MoveTarget;
                    _battleTargetCountup[opp] = 0f;
                }
            }

            // All player are moving to calculated route
            if (playerCalculated.Count > 0)
            {
                // Only members whose target or target position changed get new routes.
                CalculateBattleRoute(playerCalculated);
            }
        }

        private void UpdateCamp()
        {
            RefreshBattleTagZone();

            // Camp shares this counter with Battle and StartCamp doesn't reset it, so the first
            // full Camp pass can come one or two calls after entering Camp.
            if (_battleUpdateCycle++ % 3 != 0)
                return;

            // Task to End Battle if no more opponent
            if (Group.Team.BattleTagKey.Count == 0)
            {
                // With no tagged opponents left at all the battle ends; an opponent inside the
                // defend zone brings back Battle, which rebuilds all per-member state.
                EndBattle();
                return;
            }
            // Task to StartBattle if new SpotTarget on defense area
            if (BattleZone.Count > 0)
            {
                StartBattle();
                return;
            }

            // Check battle list
            if (BattleTag.Count == 0)
                BattleTag = Group.Team.BattleTagKey;

            // When no tagged opponent is in sight, BattleTag takes the team's whole tag list,
            // which was just checked to be non-empty, so BattleTag[0] exists.
            if (!BattleTag.Contains(_mainTarget))
                _mainTarget = BattleTag[0];

            // Check player in camp task
            foreach (PlayerController player in Group.PlayerList)
            {
                if (player.FocusBattle == null)
                    continue;

                // A ReTargetCheck result sets a new target and queues a camp task against it after
                // a random delay of 0 to 0.5 seconds; members with no result get no new task.
                PlayerController opp = player.FocusBattle.ReTargetCheck();

                if (opp != null)
                {
                    _battleTarget[player] = opp;

                    // Recalculate with offset random
                    float randomDelay = UtilRandom.Range(0, 0.5f);
                    player.AddTask(new PlayerTaskBattleCamp(opp), randomDelay);
                }
            }
        }
        #endregion

        #region Chase Core
        private float GetChaseRouteDistance()
        {
            return GetChaseRouteDistance(_mainTarget);
        }

        /// <summary>
        /// Uses the MoveTarget of both the leader and the target, not their MovePosition, and
        /// returns the summed length of the navmesh corner path.
        /// </summary>
        private float GetChaseRouteDistance(PlayerController target)
        {
            Vector3[] corners = UtilMatch.NavMeshGetCorners(Group.GetLeader().MoveTarget, target.MoveTarget);
            return UtilMatch.GetRouteDistance(corners);
        }

        private void StartChase()
        {
            // CalculateChaseRoute records the route base before the team moves.
            _mode = Mode.Chase;
            CalculateChaseRoute();
        }
        #endregion

        #region Battle Core
        private void StartBattle()
        {
            // Entering Battle discards all per-member and per-opponent state and rebuilds it for
            // the current group.
            _mode = Mode.Battle;
            _battleUpdateCycle = 0;

            _battleTarget = new Dictionary<PlayerController, PlayerController>();
            _battleRandomAttract = new Dictionary<PlayerController, float>();
            _battleTargetPos = new Dictionary<PlayerController, Vector3>();
            _battleTargetCountup = new Dictionary<PlayerController, float>();
            _battleIdealPosition = new Dictionary<PlayerController, Vector3>();

            // First attraction: a roll between -30 and 30 is pushed 60 further from zero, so -10
            // becomes -70 and 12 becomes 72, giving magnitudes of 60 to 90.
            float firstAttract = UtilRandom.Range(-30, 30);
            if (firstAttract < 0)
                firstAttract -= 60;
            else
                firstAttract += 60;

            List<float> randomAttractList = new List<float>();
            randomAttractList.Add(firstAttract);
            // Each further value takes the opposite sign of the one before, with a magnitude of 30
            // to 60: after 72 comes a value between -60 and -30, then one between 30 and 60, and
            // so on.
            for (int i = 1; i < Group.PlayerList.Count; i++)
            {
                float randomAttract;
                if (randomAttractList[i - 1] > 0) // Next add random as negetive
                    randomAttract = UtilRandom.Range(-60, -30);
                else
                    randomAttract = UtilRandom.Range(30, 60);

                randomAttractList.Add(randomAttract);
            }

            // Values are dealt to members in random order, and each value drawn is removed, so no
            // two members share one; the last member takes the value left over. With an empty
            // group, the single value goes unused.
            foreach (PlayerController player in Group.PlayerList)
            {
                float randAttract;
                if (randomAttractList.Count > 1)
                {
                    int randKey = UtilRandom.Range(0, randomAttractList.Count);
                    randAttract = randomAttractList[randKey];
                    randomAttractList.RemoveAt(randKey);
                }
                else
                {
                    randAttract = randomAttractList[0];
                }

                InitializePlayerBattle(player, randAttract);
            }

            // Opponent positions are cached only after every member has a target. Routing every
            // member then needs each target to have a cached position.
            UpdateTargetPos();
            RefreshBattleTagZone();

            CalculateBattleRoute(Group.PlayerList);
        }
        #endregion

        #region Camp Core
        private void StartCamp()
        {
            _mode = Mode.Camp;

            // Working copies: spots and members are removed from these as they are taken.
            List<SpotCamp> campList = new List<SpotCamp>(Group.GetBombCampSpots());
            List<PlayerController> playerList = new List<PlayerController>(Group.PlayerList);

            foreach (PlayerController player in Group.PlayerList)
            {
                // Dead members get no camp.
                if (player.Model.IsDead())
                {
                    playerList.Remove(player);
                    continue;
                }

                // A member already holding a CampTarget keeps that spot, and the spot leaves the
                // pool so no one else is given it.
                SpotCamp camp = player.MoveController.CampTarget;
                if (camp != null)
                {
                    campList.Remove(camp);
                    playerList.Remove(player);

                    player.AddTask(new PlayerTaskBattleCamp(GetCampTarget(player), camp, this));
                }
            }

            _campSelection = new Dictionary<PlayerController, SpotCamp>();
            // The remaining members take, in list order, the free spot nearest in XZ to their
            // MoveTarget; each spot taken leaves the pool, so earlier members get first pick.
            foreach (PlayerController player in playerList)
            {
                // Assign camp spot
                SpotCamp selectedCamp = UtilGeneral.GetMin<SpotCamp>(campList, camp => 
                    UtilMatch.GetXZDistance(player.MoveTarget, camp.transform.position)
                );

                _campSelection[player] = selectedCamp;
                campList.Remove(selectedCamp);

                // Add task
                float randomDelay = UtilRandom.Range(0, 0.5f);
                // These tasks start after a random delay of 0 to 0.5 seconds, while members
                // keeping their own spot start at once.
                player.AddTask(new PlayerTaskBattleCamp(GetCampTarget(player), selectedCamp, this), randomDelay);
            }
        }

        /// <summary>
        /// A member that joined after Battle started has no _battleTarget entry and camps on the
        /// main target.
        /// </summary>
        private PlayerController GetCampTarget(PlayerController player)
        {
            PlayerController target;
            return _battleTarget.TryGetValue(player, out target) ? target : _mainTarget;
        }
        #endregion

        #region Shared Battle-Camp Core
        private void InitializePlayerBattle(PlayerController player)
        {
            // Same rule as the first value in StartBattle: a roll of -25 becomes -85, and a roll
            // of 5 becomes 65.
            float randomAttract = UtilRandom.Range(-30, 30);
            if (randomAttract < 0)
                randomAttract -= 60;
            else
                randomAttract += 60;

            InitializePlayerBattle(player, randomAttract);
        }

        private void InitializePlayerBattle(PlayerController player, float randShift)
        {
            // Puts the member in battle, aims it at the main target and seeds its ideal with where
            // it stands now, so repulsion uses that spot until the member's first route.
            player.StartBattle();
            _battleTarget[player] = _mainTarget;
            _battleRandomAttract[player] = randShift;
            _battleIdealPosition[player] = player.MovePosition;
        }

        private void RemovePlayerBattle(PlayerController player)
        {
            // Only per-member entries are removed; the opponent's cached position is pruned by
            // UpdateBattle once no member aims at it.
            _battleTarget.Remove(player);
            _battleRandomAttract.Remove(player);
            _battleIdealPosition.Remove(player);
        }

        private void UpdateTargetPos()
        {
            // Rebuilds the per-opponent cache from scratch: one entry per distinct opponent in
            // _battleTarget, with its countup at zero. An opponent aimed at by several members is
            // added once.
            _battleTargetPos.Clear();
            _battleTargetCountup.Clear();

            foreach (KeyValuePair<PlayerController, PlayerController> entry in _battleTarget)
            {
                PlayerController opp = entry.Value;

                if (_battleTargetPos.ContainsKey(opp))
                    continue;

                _battleTargetPos.Add(opp, opp.MoveTarget);
                _battleTargetCountup.Add(opp, 0f);
            }
        }

        private void CalculateChaseRoute()
        {
            // Recording the base and zeroing the drift time before the move gives UpdateChase a
            // fresh reference point.
            _chaseTargetPosBase = _mainTarget.MoveTarget;
            _chaseTargetPosCountup = 0f;

            TeamMoveDetail(_mainTarget.MoveTarget);
        }

        /// <summary>
        /// Finds a teammate's current ideal in one of three ways. Members in this calculation use
        /// this pass's value. Other members of this group use their stored ideal or their
        /// MoveTarget. Members of other groups use their group's GetBattlePosition. It returns
        /// false for a dead member of another group, or one whose group is not in battle mode, so
        /// callers skip that member.
        /// </summary>
        private bool GetCurrentIdeal(PlayerController player, ICollection<PlayerController> calculatedPlayer, Dictionary<PlayerController, Vector3> currentIdealDict, out Vector3 idealPosition)
        {
            if (calculatedPlayer.Contains(player))
            {
                idealPosition = currentIdealDict[player];
            }
            else if (Group.PlayerList.Contains(player))
            {
                idealPosition = _battleIdealPosition.ContainsKey(player) ? _battleIdealPosition[player] : player.MoveTarget;
            }
            else
            {
                if (player.Model.IsDead() || !player.Group.IsBattleMode())
                {
                    idealPosition = Vector3.zero;
                    return false;
                }
                idealPosition = player.Group.GetBattlePosition(player);
            }

            return true;
        }

        /// <summary>
        /// Routes the given members in four passes: a base ideal per member, a push from teammates
        /// plus a pull toward the opponent, pairwise separation across the whole team, then
        /// dispatch. Every member passed in needs entries in _battleTarget and
        /// _battleRandomAttract, and its opponent needs an entry in _battleTargetPos.
        /// </summary>
        private void CalculateBattleRoute(ICollection<PlayerController> calculatedPlayer)
        {
            Dictionary<PlayerController, bool> isCamping = new Dictionary<PlayerController, bool>();

            // Calculate best target position for each player
            Dictionary<PlayerController, Vector3> idealBase = new Dictionary<PlayerController, Vector3>();
            foreach (PlayerController player in calculatedPlayer)
            {
                PlayerController opp = _battleTarget[player];
                Vector3 ideal = Vector3.zero;

                // Cancel if player is camping and near target
                float maxDist = player.MaxShootDistance;

                // A camping member that sees its opponent within MaxShootDistance keeps its spot:
                // its ideal is its current position, and no later pass moves it or gives it a
                // task.
                if (player.IsCamping && player.IsInSight(opp, false) && UtilMatch.GetXZDistance(player.MovePosition, opp.MovePosition) < maxDist)
                {
                    isCamping[player] = true;
                    ideal = player.MovePosition; // ignore
                }
                else
                {
                    isCamping[player] = false;

                    Vector3 oppPos = _battleTargetPos[opp];
                    Vector3[] pathCorners = UtilMatch.NavMeshGetCorners(player.MoveTarget, oppPos);

                    bool reachTarget = true;

                    PlayerModel.PlayerWeapon weapon = player.Model.CurrentWeapon;
                    // The firing band runs from Short+0.5 to Best-0.5 in XZ. With Short 2 and Best
                    // 10, a corner 6 away with sight qualifies, while one 1 or 12 away doesn't.
                    // Later qualifying corners overwrite earlier ones, so the last one along the
                    // path wins; the path's end is excluded.
                    float shortest = weapon.Range.Short + 0.5f;
                    float longest = weapon.Range.Best - 0.5f;
                    for (int i = 0; i < pathCorners.Length - 1; i++)
                    {
                        Vector3 corner = pathCorners[i];
                        float dist = UtilMatch.GetXZDistance(corner, oppPos);
                        if (shortest < dist && dist < longest && UtilMatch.CheckSight(corner, oppPos))
                        {
                            // Move closest to target while still maintaining line of fire (SpotLine)
                            reachTarget = false;
                            ideal = corner;
                        }
                    }

                    // When no corner qualifies, the ideal is the opponent's position moved
                    // ShootDistance toward the path's second-to-last corner, so the member stops
                    // short of the opponent on its own approach side.
                    if (reachTarget)
                    {
                        // Aim to stop in front of target
                        float shootDistance = player.ShootDistance;
                        Vector3 targetPosition = pathCorners[pathCorners.Length - 1];

                        // Get behind unit to force direction
                        Vector3 targetBehind = pathCorners[pathCorners.Length - 2];

                        // Get move vector 
                        Vector3 pathVector = targetBehind - targetPosition;
                        pathVector.y = 0f;
                        // If the last two corners coincide in XZ there is no direction, so a
                        // random one is used.
                        if (pathVector == Vector3.zero)
                            pathVector = UtilMatch.GetRandomDirVector();

                        // Calculate intecept position
                        Vector3 moveVector = pathVector.normalized * shootDistance;
                        ideal = oppPos;
                        UtilMatch.NavMeshMovePoint(ref ideal, moveVector);
                        UtilMatch.LimitIdealPosition(ref ideal, player, oppPos);
                    }
                }

                idealBase[player] = ideal;
            }


            // Calculate repulsive force on player to spread out or gather into intended position
            Dictionary<PlayerController, Vector3> idealAdjusted = new Dictionary<PlayerController, Vector3>();
            foreach (PlayerController player in calculatedPlayer)
            {
                Vector3 ideal = idealBase[player];

                if (!isCamping.ContainsKey(player) || !isCamping[player])
                {
                    PlayerController opp = _battleTarget[player];
                    Vector3 oppPos = _battleTargetPos[opp];
                    Vector3 repulsiveForce = Vector3.zero;

                    // With strength 0.9, each teammate pushes at most 1.35 and only within 4.5;
                    // comparing squared lengths against 20.25 skips the square root for distant
                    // teammates.
                    float strength = 0.9f;
                    float minStep = 1.5f * strength;
                    float maxStep = 5f * strength;
                    float sqrDistance = maxStep * maxStep;

                    // Repulsive to other teammate
                    foreach (PlayerController teammate in Group.Team.PlayerList)
                    {
                        if (teammate == player)
                            continue;

                        Vector3 ideal2;
                        // Teammates come from the whole team, not just this group, and members in
                        // this calculation are compared at their base ideals from the first pass.
                        if (!GetCurrentIdeal(teammate, calculatedPlayer, idealBase, out ideal2))
                            continue;

                        // If same ideal position, forciblly move away without considering distance
                        if (ideal == ideal2)
                        {
                            // An identical ideal gives no direction, so a random push of the full
                            // 1.35 is used.
                            Vector3 randomDir = UtilMatch.GetRandomDirVector();
                            Vector3 repulsion = randomDir.normalized * minStep;
                            repulsiveForce += repulsion;
                            continue;
                        }

                        Vector3 distanceVector = ideal - ideal2;
                        distanceVector.y = 0f;
                        if (distanceVector.sqrMagnitude >= sqrDistance)
                            continue;

                        float distance = distanceVector.magnitude;

                        // Weaker as it reaches maximum distance
                        float strFactor = (maxStep - distance) / maxStep;
                        // Linear falloff: a teammate 1.5 away gives (4.5-1.5)/4.5, about 0.67 of
                        // 1.35, which is roughly 0.9; a teammate 4.5 or more away gives nothing.
                        Vector3 moveStep = distanceVector.normalized * strFactor * minStep;

                        repulsiveForce += moveStep;
                    }

                    // Attractive to opponent (weaker if closer)
                    float randShift = _battleRandomAttract[player];
                    Vector3 attractVector = oppPos - ideal;
                    attractVector.y = 0f;
                    // The pull toward the opponent is 1.8, halved to 0.9 for knife users already
                    // within 5 in XZ (squared 25); it is then turned by the member's attraction
                    // value before being added.
                    Vector3 attract = attractVector.normalized * strength * 2f;
                    if (player.Model.CurrentWeapon.IsKnife && attractVector.sqrMagnitude < 25)
                        attract *= 0.5f;
                    UtilMatch.RotateVector(ref attract, randShift);
                    repulsiveForce += attract;


                    // Apply the change
                    if (repulsiveForce != Vector3.zero)
                    {
                        // The combined push is applied on the navmesh and limited relative to the
                        // opponent only when it is non-zero.
                        UtilMatch.NavMeshMovePoint(ref ideal, repulsiveForce);
                        UtilMatch.LimitIdealPosition(ref ideal, player, oppPos);
                    }
                }

                idealAdjusted[player] = ideal;
            }

            // Repeat again for teammate to teammate repulsion
            float spawnDist = 1.3499999f;
            // Pairs closer than 1.35 in XZ are pushed apart to that gap; 1.35 squared is about
            // 1.82.
            float sqrTeammateDistance = spawnDist * spawnDist; // need square form
            // Each unordered pair of team members is visited once, since j starts at i+1. Members
            // outside this calculation, or camping, are never moved, but they still count as
            // obstacles.
            for (int i = 0; i < Group.Team.PlayerList.Count; i++)
            {
                PlayerController defender = Group.Team.PlayerList[i];
                bool calculatedP = calculatedPlayer.Contains(defender);

                Vector3 ideal;
                if (!GetCurrentIdeal(defender, calculatedPlayer, idealAdjusted, out ideal))
                    continue;

                for (int j = i + 1; j < Group.Team.PlayerList.Count; j++)
                {
                    PlayerController defender2 = Group.Team.PlayerList[j];
                    bool calculatedP2 = calculatedPlayer.Contains(defender2);

                    Vector3 ideal2;
                    if (!GetCurrentIdeal(defender2, calculatedPlayer, idealAdjusted, out ideal2))
                        continue;

                    bool applyP2 = calculatedP2 && !defender2.IsCamping;
                    bool applyP = calculatedP && !defender.IsCamping;

                    if (applyP2)
                    {
                        PlayerController opp = _battleTarget[defender2];
                        Vector3 oppPos = _battleTargetPos[opp];

                        Vector3 distanceVector = ideal2 - ideal;
                        distanceVector.y = 0f;

                        if (distanceVector.sqrMagnitude < sqrTeammateDistance)
                        {
                            if (distanceVector == Vector3.zero)
                            {
                                distanceVector = UtilMatch.GetRandomDirVector();
                            }
                            float distance = distanceVector.magnitude;
                            float spawnStep = spawnDist - distance;
                            Vector3 moveStep = distanceVector.normalized * spawnStep;

                            UtilMatch.NavMeshMovePoint(ref ideal2, moveStep);
                            UtilMatch.LimitIdealPosition(ref ideal2, defender2, oppPos);

                            idealAdjusted[defender2] = ideal2;
                        }
                        else
                        {
                            // The pair is already far enough apart, and distance is symmetric, so
                            // the check for defender is skipped.
                            applyP = false;
                        }
                    }

                    if (applyP)
                    {
                        PlayerController leadTo = _battleTarget[defender];
                        Vector3 leadToPos = _battleTargetPos[leadTo];

                        Vector3 distanceVector = ideal - ideal2;
                        distanceVector.y = 0f;
                        // defender moves only if it is still too close after defender2's turn, for
                        // example when defender2 was not eligible to move.
                        if (distanceVector.sqrMagnitude < sqrTeammateDistance)
                        {
                            if (distanceVector == Vector3.zero)
                            {
                                distanceVector = UtilMatch.GetRandomDirVector();
                            }
                            float distance = distanceVector.magnitude;
                            float spawnStep = spawnDist - distance;
                            Vector3 moveStep = distanceVector.normalized * spawnStep;

                            UtilMatch.NavMeshMovePoint(ref ideal, moveStep);
                            UtilMatch.LimitIdealPosition(ref ideal, defender, leadToPos);

                            // The local ideal carries this move into the later pairs for the same
                            // defender.
                            idealAdjusted[defender] = ideal;
                        }
                    }
                }
            }

            // Update and send player to next ideal position
            foreach (PlayerController player in calculatedPlayer)
            {
                PlayerController opp = _battleTarget[player];
                Vector3 oppPos = _battleTargetPos[opp];
                Vector3 ideal = idealAdjusted[player];

                // IF isn't camping
                if (!isCamping.ContainsKey(player) || !isCamping[player])
                {
                    // Move to ideal position
                    float randomDelay = UtilRandom.Range(0, 0.5f);
                    // Non-camping members get a battle-target task after a random delay of 0 to
                    // 0.5 seconds, which staggers their starts.
                    player.AddTask(new PlayerTaskBattleTarget(opp, ideal, oppPos, this), randomDelay);
                }

                // Every calculated member's ideal is stored; camping members store their current
                // spot.
                _battleIdealPosition[player] = ideal;
            }
        }
        #endregion

        #region Sensing Core

        private bool OnSenseBattle(PlayerController spotter, PlayerController opponent, bool triggerTrait)
        {
            // The ambush reaction fires only when the trait is triggered and the spotter is not
            // already in the opposing team's tag list; returning true lets sensing go on.
            if (triggerTrait && !spotter.Team.OppTeam.BattleTagKey.Contains(spotter))
                spotter.ReactController.AmbushReact(opponent);

            return true; // continue check
        }

        #endregion

        #region Manual Core
        /// <summary>
        /// Pausing and resuming do nothing in this logic.
        /// </summary>
        protected override void CorePause()
        {
        }

        protected override void CoreResume(bool chaseOnly)
        {
        }
        #endregion
    }
}
