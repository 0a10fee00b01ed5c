using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
    // player focus to perform battle between 2 player
    public class PlayerFocusBattle : PlayerFocusBase
    {
        // private enum
        // battle state
        private enum BattleState
        {
            /// <summary>
            /// NormalShoot and CampShoot together form the normal sequence; ReloadReroute and the
            /// reload calls only act from these two states.
            /// </summary>
            NormalShoot = 0, // prefix battle with normal target shoot
            CampShoot, // shoot the target while in camping state
            ReloadReroute, // stay near the target while reloading
            BattleCamp // camp near specified target, allow player from battle task to camp at new battle target
        }

        // private var
        // battle state
        private BattleState _state;
        // battle target
        private PlayerController _target;
        // ideal point
        private Vector3 _ideal;
        // battle controller logic
        private LogicBattleController _logic;
        // target passed ideal pos
        private bool _idealReached;

        // knife flag
        private bool _knifeTrigger;
        /// <summary>
        /// Set together with _knifeTrigger on the one knife roll; it stays true after a knife swap
        /// so grenades and a later cancel can see the pending knife.
        /// </summary>
        private bool _knifeDecision;

        // jump and strafe schedule
        private float _battleJumpDelay;
        /// <summary>
        /// All schedule fields are countdowns in seconds, decremented by a fixed 0.03 per
        /// MatchUpdate; a value at or below zero means the action may fire.
        /// </summary>
        private float _battleStrafeDelay;

        // battle crouch decision
        private float _battleCrouchDelay;
        /// <summary>
        /// Above zero while a battle crouch is held; reaching zero in ProcessTiming releases the
        /// crouch.
        /// </summary>
        private float _battleCrouchDuration;

        //grenades decision
        private float _battleGrenadeDelay;

        // reload complete flag
        private bool _reloadEnd;

        // constructor
        public PlayerFocusBattle(PlayerController player, LogicBattleController logic)
        {
            _state = BattleState.NormalShoot;
            _logic = logic;

            _knifeTrigger = false;
            _knifeDecision = false;
            _reloadEnd = false;

            // Staggered first delays so bots that enter battle on the same update do not jump,
            // strafe, crouch or throw in sync.
            _battleGrenadeDelay = UtilRandom.Range(0.2f, 0.7f);
            _battleJumpDelay = UtilRandom.Range(0.5f, 0.7f);
            _battleStrafeDelay = UtilRandom.Range(1f, 2f);
            _battleCrouchDelay = UtilRandom.Range(0.5f, 1f);
            _battleCrouchDuration = 0f;

            Player = player;
        }

        #region Property
        // property
        // get current state if during reload reroute
        public bool IsReloadReroute
        {
            get {return _state == BattleState.ReloadReroute; }
        }

        // get current state if normal battle sequence
        public bool IsNormalSequence
        {
            get { return _state == BattleState.NormalShoot || _state == BattleState.CampShoot; }
        }
        #endregion Property

        #region General
        // battle target : shoot and basic battle routine
        public void BattleTarget(PlayerController target, Vector3 ideal)
        {
            // A new battle target ends battle camping; CheckKeepCamp then picks between
            // NormalShoot and CampShoot.
            if (_state == BattleState.BattleCamp)
            {
                _state = BattleState.NormalShoot;
            }
            _target = target;
            _ideal = ideal;
            _idealReached = false;
            // Must run after _target is assigned, because the sight and distance test uses the new
            // target.
            CheckKeepCamp();
        }
        // battle camp: action camp near target controlled from task
        public void BattleCamp(PlayerController target)
        {
            // Leaves the normal sequence, so CheckKeepCamp, ReloadReroute and the crouch logic
            // ignore this player until BattleTarget is called again.
            _state = BattleState.BattleCamp;
            _target = target;
            _idealReached = false;
        }

        // battle camp: check the keep camp condition from other action
        private void CheckKeepCamp()
        {
            // keep camp require condition
            // 1. normal battle sequence layer
            // 2. target is in sight
            // 3. distance to target not greater than shoot range
            if (IsNormalSequence)
            {
                float range = Player.MaxShootDistance;
                // Uses the loose sight test and the XZ distance; failing any condition drops back
                // to NormalShoot, which moves toward the ideal point.
                if (Player.IsCamping && Player.IsInSight(_target, false) && UtilMatch.GetXZDistance(Player.MovePosition, _target.MovePosition) < range)
                {
                    _state = BattleState.CampShoot;
                }
                else
                {
                    _state = BattleState.NormalShoot;
                }
            }
        }

        #endregion General

        #region MatchUpdate
        public override void MatchUpdate()
        {
            // Timers tick before the state handlers so a countdown reaching zero this update is
            // usable in the same update.
            ProcessTiming();

            switch (_state)
            {
                case BattleState.NormalShoot: ProcessBattle(); break;
                case BattleState.CampShoot: ProcessCamp(); break;
                case BattleState.ReloadReroute: ProcessReloadReroute(); break;
                case BattleState.BattleCamp: ProcessBattleCamp(); break;
            }
        }
        #endregion MatchUpdate

        #region Action
        /// <summary>
        /// Only starts from the normal sequence, so a second call while already rerouting or
        /// camping does nothing.
        /// </summary>
        public void ReloadReroute()
        {
            // check for state prior to execution
            if (IsNormalSequence)
            {
                // put in reload reroute state
                _state = BattleState.ReloadReroute;

                // start the route reroute
                PlayerController player = Player;
                // Captured before the search; the retreat direction below uses target.MoveTarget,
                // not the target's current position.
                PlayerController target = _target;

                // current target at target area
                Vector3 targetPos = player.MoveTarget;

                // look for safe area near the player
                bool needMove = false;
                Vector3 destPos = Vector3.zero;

                // search for suitable area to return
                SortedList<float, Vector3> playerAreaDist = new SortedList<float, Vector3>();
                // SortedList is keyed by squared distance, so iteration visits areas nearest to
                // targetPos first; two areas at exactly the same squared distance make Add throw.
                foreach(MatchArea area in MatchController.Instance.Map.AreaList)
                {
                    Vector3 pos = area.MainWaypoint.transform.position;
                    // process the distance
                    float sqrDist = (targetPos - pos).sqrMagnitude;
                    // need to have distance atleast 10m from the target
                    if (sqrDist > 100f) // distance square : 10m square = 100
                    {
                        // Squared distance is compared to 100 to avoid a square root; 100 equals
                        // 10m squared.
                        playerAreaDist.Add(sqrDist, pos);
                    }
                }
                // Takes the nearest area that is not in front of the player; if every area is in
                // front, needMove stays false and the fallback below runs.
                foreach (KeyValuePair<float, Vector3> pair in playerAreaDist)
                {
                    // there no point that in front of the player
                    if (!UtilMatch.IsInFront(player, pair.Value))
                    {
                        needMove = true;
                        destPos = pair.Value;
                        break;
                    }
                }

                // get navmesh route
                Vector3[] route = null;

                // move as close as possible to target area
                if (needMove)
                {
                    // Any jump link on the route cancels it, presumably because a reroute during
                    // reload should stay on walkable ground.
                    route = UtilMatch.NavMeshGetCorners(player.MovePosition, destPos);

                    // check jump link
                    for (int i = 0; i < route.Length - 1; i++)
                    {
                        Vector3 posA = route[i];
                        Vector3 posB = route[i + 1];
                        if (UtilMatch.IsJumpLink(posA, posB))
                        {
                            // cancel
                            route = null;
                            break;
                        }
                    }
                }
                
                // if can't move closer, move 20m away from the target
                if (route == null)
                {
                    // Direction from the target's move target to this player's move target,
                    // flattened and scaled to 20m; e.g. a 4m offset becomes a 20m push in the same
                    // direction.
                    Vector3 dirToPlayer = targetPos - target.MoveTarget;
                    dirToPlayer.y = 0;
                    dirToPlayer = dirToPlayer.normalized * 20f;
                    // move point away from target by 20m
                    UtilMatch.NavMeshMovePoint(ref targetPos, dirToPlayer);
                    
                    route = UtilMatch.NavMeshGetCorners(player.MovePosition, targetPos);
                }

                // set normal speed
                player.SetBaseSpeed(1f);
                // Speed is reset to 1 because ProcessBattle may have left it at 0.4 or 0.
                player.MoveController.MoveRoute(route, 0f, PlayerMoveController.MovementSubState.MoveReroute);
            }
        }
        // double check target on reload start
        public void ReloadExecute()
        {
            // reload complete flag
            if (_state == BattleState.ReloadReroute)
            {
                // Picked up once by ReTargetCheck, which returns the locked target so the caller
                // re-confirms it after reloading.
                _reloadEnd = true;
                _state = BattleState.NormalShoot;
            }
        }
        // when reloading, player not allowed to change the target
        public PlayerController ReTargetCheck()
        {
            // reloading state, ignore all because target locked
            if (_state == BattleState.ReloadReroute)
            {
                // Null means keep the current target; during reload the target is locked.
                return null;
            }

            // reference
            PlayerController player = Player;
            PlayerController target = _target;
            List<PlayerController> battleTag = _logic.BattleTag;// all battle role player

            // check retarget condition
            if (_state != BattleState.CampShoot)
            {
                // re calculate target on these following condition:
                // 1. ideal reached
                // 2. player not see target
                if (_idealReached || !player.IsInSight(target))
                {
                    // search for highest threat player
                    PlayerController player2 = player.ThreatControl.GetHighestThreat(battleTag);
                    // retarget if a threat (threat will not include self)
                    if (player2 != null && player2 != target)
                    {
                        // Retarget only when ideal reached or target out of sight, and
                        // never while camp shooting.
                        return player2;
                    }
                }
            }

            // check reload target
            if (_reloadEnd)
            {
                // Consumed here so the reload target is reported only once.
                _reloadEnd = false;
                return target;
            }
            return null;
        }

        #endregion Action

        #region Process
        // process timer for all schedule
        private void ProcessTiming()
        {
            TickCountdown(ref _battleJumpDelay);
            TickCountdown(ref _battleStrafeDelay);
            TickCountdown(ref _battleCrouchDelay);
            TickCountdown(ref _battleGrenadeDelay);

            if (_battleCrouchDuration > 0)
            {
                // Same 0.03 step as TickCountdown; the crouch is released exactly on the update
                // that crosses zero.
                _battleCrouchDuration -= ConstMatch.SecondsPerTick;
                if (_battleCrouchDuration <= 0)
                {
                    Player.MoveController.ReleaseBattleCrouch();
                }
            }
        }
        // tick to the countdown callback
        private void TickCountdown(ref float timeVar)
        {
            // Stops at the first value at or below zero; the value may end slightly negative.
            if (timeVar > 0) timeVar -= ConstMatch.SecondsPerTick;
        }

        // process battle camp ability
        private void ProcessCamp()
        {
            PlayerController player = Player;
            PlayerController target = _target;

            if (player.IsInSight(target, false))
            {
                player.ShootTo(target);
            }
            else
            {
                player.StopAct();
            }
        }

        // process normal battle behaviour
        private void ProcessBattle()
        {
            PlayerController player = Player;
            PlayerController target = _target;
            List<PlayerController> battleTag = _logic.BattleTag;

            // battle safety queries
            float dist = UtilMatch.GetXZDistance(player.MovePosition, target.MovePosition);
            float maxRangeMain = player.MaxShootDistance;

            bool inRange = dist <= maxRangeMain;
            bool sightStrict = player.IsInSight(target, true);
            bool sightNormal = sightStrict || player.IsInSight(target, false);
            bool cSafeAction = inRange && sightNormal;

            // get weapon range of current weapon
            PlayerModel.PlayerWeapon curWeapon = player.Model.CurrentWeapon;
            // Named long range but built from the short range plus 0.5; the sidearm test below
            // switches when the target is more than 7m inside it.
            float curWeaponLongRange = curWeapon.Range.Short + 0.5f;

            // reached ideal condition
            if ((!_idealReached) && UtilMatch.GetXZDistance(player.MovePosition, _ideal) < 0.5f)
            {
                // Latches once; it only resets through BattleTarget or BattleCamp.
                _idealReached = true;
            }

            // movement coef
            float speedCoef = 1f;

            // if in sight, battle action
            if (sightNormal)
            {
                // === FLAGS ===
                // decision flag
                bool useKnife = false;
                bool readySide = false;
                // sub act weapon
                PlayerModel.WeaponType sidearm = PlayerModel.WeaponType.None;

                // requirement : 
                // 1. usual player target in strict sight
                // 2. less than 10
                if (sightStrict &&
                    !_knifeTrigger &&
                    dist < 10f && 
                    !target.IsInSight(player, true))
                {
                    // player decision for knife, only set flag if near enough
                    useKnife = true;

                    // set flag at prior to decision
                    _knifeTrigger = true;
                    // Knife is rolled at most once per focus, since _knifeTrigger is never cleared
                    // in this class.
                    _knifeDecision = false;

                    // check that no player battle player from behind
                    foreach (PlayerController player2 in battleTag)
                    {
                        // this target player can ignore
                        if (player2 == target) continue;
                        // other player in sight, cancel swap weapon
                        if (player2.IsInSight(player))
                        {
                            // ignore condition
                            useKnife = false;
                            // Any other battle player seeing this one vetoes the knife, so the
                            // swap only happens when only the target is in play.
                            break;
                        }
                    }
                    // chance knife condition
                    if (useKnife)
                    {
                        bool forceKnife =
                            player.Ability.IsBuffActive(ConstTrait.Buff.ForceKnife);
                        // check trait condition
                        float chanceKnife = player.Ability.ChanceKnife * player.TacticValue.ModKnifeTrigger;
                        // The ForceKnife buff skips the roll; otherwise chance is ability times
                        // the tactic modifier, e.g. 0.5 × 0.8 gives a 40% knife chance.
                        bool decision = forceKnife || UtilRandom.Range(0f, 1f) < chanceKnife;
                        // store the decision
                        _knifeDecision = decision;
                        useKnife = decision;
                    }
                }
                // knife decision cancel. only when enemy not decided to use knife
                // while in very close distance
                if (!useKnife && _knifeDecision && dist > 5)
                {
                    // check for safety
                    foreach (PlayerController player2 in _logic.BattleTag)
                    {
                        // check player 
                        if (player2.IsInSight(player))
                        {
                            // cancel knife decision
                            _knifeDecision = false;
                            // call reload as substitute
                            player.ActionController.SubActChangeWeapon(PlayerModel.WeaponType.Available);
                            // A cancelled knife swaps back to an available weapon and retreats as
                            // if reloading; ReloadReroute only acts from the normal sequence.
                            ReloadReroute();
                            Debug.Log("Cancel Knife [" + player.Viewer.name + "]", player.Viewer);
                            break;
                        }
                    }
                }

                // too close for main weapon, switch to secondary, or knife if no secondary
                if (player.ActionController.ActState == PlayerActionController.ActionState.Aim && 
                    player.ActionController.SubActState == PlayerActionController.SubActionState.None && 
                    player.Model.CurrentWeapon == player.Model.MainWeapon)
                {
                    // check close condition
                    if (sightStrict && dist < curWeaponLongRange && 
                        curWeaponLongRange - dist > 7f)
                    {
                        // Needs aiming, no sub action in progress, and the main weapon drawn, so
                        // the swap is not repeated while already switching.
                        if (player.Model.IsWeaponAvailable(PlayerModel.WeaponType.Secondary))
                        {
                            sidearm = PlayerModel.WeaponType.Secondary;
                        }
                        else
                        {
                            sidearm = PlayerModel.WeaponType.Knife;
                        }
                        readySide = true;
                    }
                }

                // try to throw grenade
                bool tryGrenade = false;
                {
                    // Grenades are allowed only between 10m and 20m, against the current shoot
                    // target, and not while a knife approach is decided.
                    if (_battleGrenadeDelay <= 0 && 
                        (!_knifeTrigger || !_knifeDecision) &&
                        player.Model.HaveHE() && 
                        player.ActionController.ShootTarget == target && 
                        10f < dist && dist < 20f)
                    {
                        // set timing first
                        tryGrenade = UtilRandom.Range(0f, 1f) < player.Ability.ChanceHE;
                        // A failed roll still waits 2 seconds before retrying; a successful throw
                        // waits 5.
                        _battleGrenadeDelay = 2f;
                    }
                }
                // apply grenade throw
                if (tryGrenade)
                {
                    player.ThrowHE();
                    // set the grenade delay
                    _battleGrenadeDelay = 5f;
                }
                // process normal battle
                else 
                {
                    // Knife, sidearm, jump and strafe are exclusive per update, tried in that
                    // priority order.
                    player.ShootTo(target);

                    // == action steering
                    // knife decision can trigger buffed knife attack
                    if (useKnife)
                    {
                        player.ActionController.SubActChangeWeapon(PlayerModel.WeaponType.Knife);
                        player.ActionController.ShootBackstabBuff = true;
                        Debug.Log("Change Knife [" + player.Viewer.name + "]", player.Viewer);
                    }
                    // change to sidearm
                    else if (readySide)
                    {
                        player.ActionController.SubActChangeWeapon(sidearm);
                        Debug.Log("Sub Arm [" + player.Viewer.name + "]", player.Viewer);
                    }
                    // combat jump
                    else if (_battleJumpDelay <= 0)
                    {
                        // The jump timer resets whether or not the roll succeeds, so the chance is
                        // rolled about once per 1 to 1.2 seconds.
                        _battleJumpDelay = UtilRandom.Range(1f, 1.2f);
                        if (UtilRandom.Range(0f, 1f) < player.Ability.ChanceBattleJump)
                        {
                            player.MoveController.TriggerBattleJump();
                        }
                    }
                    // combat strafe
                    else if (!player.IsBattleCrouch && _battleStrafeDelay <= 0)
                    {
                        // Strafe is skipped while battle crouching.
                        _battleStrafeDelay = UtilRandom.Range(1.3f, 1.6f);
                        if (UtilRandom.Range(0f, 1f) < player.Ability.ChanceBattleStrafe)
                        {
                            player.MoveController.TriggerBattleStrafe();
                        }
                    }

                    // in range positioning
                    if (inRange)
                    {
                        // on range slow down movement
                        speedCoef = 0.4f;
                        // battle crouch decision
                        // trigger only for local battle state and player in move
                        bool canCrouch = player.MoveController.MoveState == PlayerMoveController.MovementState.Move || player.IsBattleJump;
                        
                        // _state is always NormalShoot here unless the knife cancel above switched
                        // it to ReloadReroute in this same update.
                        if (canCrouch && _state != BattleState.ReloadReroute)
                        {
                            // battle crouch delay
                            if (_battleCrouchDelay <= 0)
                            {
                                // start the battle crouch schedule
                                _battleCrouchDelay = 2.5f;
                                // chance battle crouch
                                if (UtilRandom.Range(0f, 1f) < player.Ability.ChanceBattleCrouch)
                                {
                                    // Crouch lasts 0.5 to 2 seconds; the 2.5 second delay set
                                    // above means crouches never overlap.
                                    _battleCrouchDuration = UtilRandom.Range(0.5f, 2f);
                                    player.MoveController.TriggerBattleCrouch();
                                }
                            }
                        }
                    }
                    // release battle crouch when out of range
                    else if (_battleCrouchDuration > 0)
                    {
                        // Clearing the duration stops ProcessTiming from releasing the crouch a
                        // second time.
                        _battleCrouchDuration = 0;
                        player.MoveController.ReleaseBattleCrouch();
                    }
                }
            }
            // if target is lost, but still aiming, drop aim
            else if (player.ActionController.ActState == PlayerActionController.ActionState.Aim) 
            {
                player.StopAct();
            }

            // lame force, to prevent ai follow the path while shooting
            if (cSafeAction && _idealReached)
            {
                // Overrides the 0.4 slow-down: once the ideal point is reached and the target can
                // be shot, the player stops on its route.
                speedCoef = 0f;
            }
            
            // set speed
            player.SetBaseSpeed(speedCoef);
        }

        // process for reloading movement
        private void ProcessReloadReroute()
        {
            // skip while reloading
            if (Player.ActionController.IsReloading)
            {
                // Waits for the reload to finish; ReloadExecute then returns the state to
                // NormalShoot.
                return;
            }

            // reference to player
            PlayerController player = Player;
            PlayerController target = _target;

            // distance check reference
            float curWeaponLongRange = player.Model.CurrentWeapon.Range.Long - 0.5f;
            // Distance is measured on XZ, ignoring height; the threshold is the weapon's long
            // range minus 0.5.
            float dist = UtilMatch.GetXZDistance(player.MovePosition, target.MovePosition);

            // shoot the player
            player.ShootTo(target);

            // process conditions
            if (target.Model.IsDead() || // if target dead
                !player.IsInSight(target) || // if not see target
                dist > curWeaponLongRange) // if distance reached threshold
            {
                // Reload is forced as soon as the target dies, leaves sight, or falls out of long
                // range.
                player.ActionController.SubActForceReload();
                return;
            }
        }

        // process battle camp condition
        private void ProcessBattleCamp()
        {
            PlayerController player = Player;
            PlayerController target = _target;

            // shoot if visible
            if (player.IsInSight(target, false))
            {
                player.ShootTo(target);
            }
            else
            {
                player.StopAct();
            }
        }
        #endregion Process
    }
}
