/*
 * Player units in a match are driven through a controller that owns per-unit sub-controllers for
 * movement, facing, reaction and action, and forwards most calls to them while keeping the view
 * object in step. The expected order is the constructor, then PrepareGame (resets sub-controllers,
 * picks the costume, counts weapons, creates the task list), then StartGame (builds attributes,
 * ability, traits and the weapon model), then repeated MatchUpdate calls. Each MatchUpdate runs at
 * most one due scheduled task, the current focus, then the sub-controllers according to start
 * delay and death state. A facing sub-controller turns the unit's yaw and pitch toward targets
 * chosen by mode, at a capped rate per update, and a small component reports footstep trigger
 * hits.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
    // visual control for player unit
    public class PlayerController
    {
        // member -> in-battle visual object
        [System.NonSerialized]
        public MatchController Match;
        /// <summary>
        /// Set only by the constructor here and read by many members below, so it must be non-null
        /// before any of them run.
        /// </summary>
        [System.NonSerialized]
        public TeamController Team;
        [System.NonSerialized]
        public GroupController Group;
        [System.NonSerialized]
        public PlayerViewer Viewer;

        [System.NonSerialized]
        public DataPlayerStats Stats;
        [System.NonSerialized]
        public MatchBillboardPlayer Billboard;
        [System.NonSerialized]
        public MatchPlayerStats Info;

        /// <summary>
        /// Chosen in PrepareGame and read later by StartGame (attribute bonus, model load) and
        /// SetEndData, so PrepareGame has to come first.
        /// </summary>
        private GameMatchCostumeData _costumeData;
        /// <summary>
        /// Seconds left before movement is allowed; set in StartGame and counted down to exactly
        /// zero in MatchUpdate, which tests it with != 0.
        /// </summary>
        private float _startDelay;

        /// <summary>
        /// Stores the references, creates every sub-controller and the model, and only then calls
        /// Viewer.Initialize with the finished controller. Match can be replaced later, because
        /// PrepareGame reassigns it from MatchController.Instance.
        /// </summary>
        public PlayerController(MatchController match, TeamController team, PlayerViewer view)
        {
            // member pass
            Match = match;
            Team = team;
            Viewer = view;
            Group = null;

            // object initialization
            MoveController = new PlayerMoveController(this);
            FaceController = new PlayerFacingController(this);
            ReactController = new PlayerReactController(this);
            ActionController = new PlayerActionController(this);
            Model = new PlayerModel();
            ThreatControl = new MatchPlayerThreat(this);

            // battle view initialization
            Viewer.Initialize(this);
        }

        /// <summary>
        /// The sub-controllers below are created once in the constructor and are never replaced
        /// afterwards in this class.
        /// </summary>
        public PlayerMoveController MoveController { get; private set; }
        public PlayerFacingController FaceController { get; private set; }
        public PlayerReactController ReactController { get; private set; }
        public PlayerActionController ActionController { get; private set; }
        public PlayerModel Model { get; private set; }
        public MatchPlayerThreat ThreatControl { get; private set; }
        /// <summary>
        /// Attr, Ability and Trait stay null until StartGame runs; anything reading them earlier,
        /// including SpreadSound on an opponent's Ability or MatchUpdate calling Trait, would throw
        /// a NullReferenceException.
        /// </summary>
        public PlayerAttribute Attr { get; private set; }
        public PlayerAbility Ability { get; private set; }
        public PlayerTraitGroup Trait { get; private set; }
        public bool CostumeGender { get; private set; }
        public PlayerFocusBattle FocusBattle { get; private set; }

        public PlayerSound Sound { get { return  Viewer.PlayerSound; } }
        public Vector3 MovePosition { get { return MoveController.MovePosition; } }
        public Vector3 MoveTarget { get { return MoveController.MoveTarget; } }
        public MatchArea MoveArea { get { return MoveController.MoveArea; } }
        public float FaceDir { get { return FaceController.FacingYDir; } }
        public bool IsCamping { get { return MoveController.IsCamping; } }
        public MatchTacticValue TacticValue { get { return Team.TacticValue; } }
        /// <summary>
        /// The long range minus half a unit. Example: Long 30 gives 29.5.
        /// </summary>
        public float MaxShootDistance
        {
            get
            {
                PlayerModel.PlayerWeapon wep = Model.CurrentWeapon;
                return wep.Range.Long - 0.5f;
            }
        }
        /// <summary>
        /// The smaller of 2 and half the short range. Example: Short 10 gives min(2, 5) = 2; Short
        /// 3 gives 1.5.
        /// </summary>
        public float MinShootDistance
        {
            get
            {
                PlayerModel.PlayerWeapon wep = Model.CurrentWeapon;
                return Mathf.Min(2, wep.Range.Short / 2f);
            }
        }
        /// <summary>
        /// Starts at the midpoint of the short and best ranges and moves it by the tactic modifier
        /// scaled by their gap. Example: Best 20, Short 10, ModShootDistance 0.5 gives base 15 plus
        /// 0.5 × 10 = 5, so 20; with Long 30 the clamp [2, 29.5] leaves it at 20.
        /// </summary>
        public float ShootDistance
        {
            get
            {
                PlayerModel.PlayerWeapon wep = Model.CurrentWeapon;
                float best = wep.Range.Best;
                float shortrange = wep.Range.Short;
                float baseDist = (best + shortrange) / 2;
                float modDist = TacticValue.ModShootDistance * (best - shortrange);
                float totalDist = baseDist + modDist;
                return Mathf.Clamp(totalDist, MinShootDistance, MaxShootDistance);
            }
        }
        /// <summary>
        /// True while planting or defusing; UpdateFacing returns early in this state, so the unit
        /// does not turn.
        /// </summary>
        public bool IsPositionLocked {  get { return this.ActionController.ActState == PlayerActionController.ActionState.Bomb || this.ActionController.ActState == PlayerActionController.ActionState.Defuse; } }
        public bool IsBattleJump { get { return MoveController.MoveSubStates.Contains(PlayerMoveController.MovementSubState.BattleJump); } }
        public bool IsBattleCrouch { get { return MoveController.MoveSubStates.Contains(PlayerMoveController.MovementSubState.BattleCrouch); } }
        public bool IsStrafing { get { return MoveController.MoveState == PlayerMoveController.MovementState.Strafe; } }
        public Transform ForwardCamera { get { return Viewer.PlayerSlot.ForwardCamera; } }

        /// <summary>
        /// Freezes the animator by setting its speed to zero; Resume restores it to 1.33 rather
        /// than 1.
        /// </summary>
        public void Pause()
        {
            Viewer.PlayerSlot.AnimController.speed = 0;
        }
        public void Resume()
        {
            Viewer.PlayerSlot.AnimController.speed = 1.33f;
        }

        /// <summary>
        /// Attaches the match camera only while the match is running and only when this unit's team
        /// index equals the PlayerIndex stored in DataMatchStat; otherwise it does nothing.
        /// </summary>
        public void AttachCamera()
        {
            if (MatchController.Instance.State == MatchController.GameState.Running && this.Team.TeamIndex == DataMatchStat.GetInstance().PlayerIndex)
                BaseExtendScreen<MatchScreen>.GetInstance().Cam.AttachCamera(this);
        }

        // handle sight check
        public bool IsInSight(PlayerController target, bool restrictVision) { return this.ReactController.IsInSight(target, restrictVision); }
        /// <summary>
        /// All four overloads delegate the sight test to the reaction controller.
        /// </summary>
        public bool IsInSight(PlayerController target, float visionWidth) { return this.ReactController.IsInSight(target, visionWidth); }
        public bool IsInSight(PlayerController target) { return this.ReactController.IsInSight(target); }
        public bool IsInSight(Vector3 position) { return this.ReactController.IsInSight(position); }
        /// <summary>
        /// Uses ground-plane (XZ) distance and strict bounds, so a target exactly at the short or
        /// best range counts as out of range.
        /// </summary>
        public bool IsInRange(PlayerController target)
        {
            PlayerModel.PlayerWeapon wep = Model.CurrentWeapon;
            float dist = UtilMatch.GetXZDistance(this.MovePosition, target.MovePosition);
            return wep.Range.Short < dist && dist < wep.Range.Best;
        }

        /// <summary>
        /// Sets both the logical move position and the view transform at once, so they do not
        /// diverge; the move methods below only hand a destination to the move controller.
        /// </summary>
        public void WarpTo(Vector3 targetPos)
        {
            MoveController.MovePosition = targetPos;
            Viewer.transform.position = targetPos;
        }
        /// <summary>
        /// Each move command pairs a move-controller call with a facing reset, so the unit faces
        /// along its new path; camp moves also pass the camp direction.
        /// </summary>
        public void MoveTo(Vector3 targetPos)
        {
            MoveController.MoveTo(targetPos);
            FaceController.SetDefaultFacing();
        }
        public void MoveRoute(IEnumerable<Vector3> route, float targetDist)
        {
            MoveController.MoveRoute(route, targetDist);
            FaceController.SetDefaultFacing();
        }
        public void StopMove() { MoveController.StopMove(); }
        public void StopAct() { ActionController.ActStop(); }

        public void MoveCamp(SpotCamp camp, float routeSpeed)
        {
            MoveController.MoveCamp(camp, routeSpeed);
            FaceController.SetCampFacing(camp.CampDirection, 0);
        }
        public void MoveAsLead(List<Vector3> teamRoute, float targetDist, float routeSpeed)
        {
            MoveController.MoveAsLead(teamRoute, targetDist, routeSpeed);
            FaceController.SetDefaultFacing();
        }
        public void MoveAsFollower(List<Vector3> teamRoute, float targetDist, PlayerController leader, float routeSpeed, float facingAdjustment)
        {
            MoveController.MoveAsFollower(teamRoute, targetDist, leader, routeSpeed);
            FaceController.SetDefaultFacing(facingAdjustment);
        }
        public void SetBaseSpeed(float baseSpeedMod)
        {
            MoveController.SetBaseSpeed(baseSpeedMod);
        }

        /// <summary>
        /// The hit is handled entirely by the reaction controller.
        /// </summary>
        public void BulletHit(PlayerController shooter, PlayerModel.PlayerWeapon weapon, bool isHeadshot, bool isBackstab)
        {
            ReactController.BulletHit(shooter, weapon, isHeadshot, isBackstab);
        }
        public bool SoundDetect(PlayerController source)
        {
            return ReactController.SoundDetect(source);
        }

        /// <summary>
        /// Starts the shoot action and switches facing to aim mode; SetAimFacing clears the shoot
        /// lock only when the mode actually changes.
        /// </summary>
        public void ShootTo(PlayerController target)
        {
            ActionController.ActShoot(target);
            FaceController.SetAimFacing();
        }
        /// <summary>
        /// Throws the explosive returned by Model.GetHE and turns the unit to aim in the same way
        /// as shooting.
        /// </summary>
        public void ThrowHE() 
        {
            ActionController.SubActThrowExplosive(Model.GetHE());
            FaceController.SetAimFacing();
        }

        /// <summary>
        /// Alerts living opponents within hearing range of this unit. The loop stops at the first
        /// opponent whose SoundDetect returns true, so later opponents in the list are not checked
        /// on that call.
        /// </summary>
        public void SpreadSound(float soundDist, PlayerReactController.SoundType soundType)
        {
            foreach(var opp in this.Team.OppTeam.PlayerList)
            {
                if (opp.Model.IsDead())
                    continue;
                float modDist = 0;
                // Footsteps are not heard by camping opponents, and others get their
                // footstep-hearing ability added to the range. Example: soundDist 10 and
                // DistHearFootstep 3 reach opponents up to 13 units away on the XZ plane.
                if(soundType == PlayerReactController.SoundType.Footstep)
                {
                    if (opp.MoveController.IsCamping)
                        continue;
                    modDist += opp.Ability.DistHearFootstep;
                }
                float oppDist = UtilMatch.GetXZDistance(MovePosition, opp.MovePosition);
                // Other sound types use soundDist alone, because modDist stays 0 for them.
                if (oppDist <= soundDist + modDist)
                {
                    if (opp.SoundDetect(this))
                        break;
                }
            }
        }

        /// <summary>
        /// weaponCounter is shared by the caller and is incremented here, so calling this twice for
        /// the same player counts its weapons twice.
        /// </summary>
        public void PrepareGame(DataPlayerStats stats, Transform startPos, Dictionary<string, int> weaponCounter, bool haveBomb)
        {
            /*
             * NOTE: player controller prepare game flow
             * 
             * 1. reset all subset controller and state
             * 2. load costume to match object pool
             * 3. load weapon info to weaponcounter
             * 4. create battle task list
             * 5. warp to start position and prepare animator
             */

            Match = MatchController.Instance;
            // Stats must be set before the costume and weapon steps below, which read PlayerData
            // and PlayerMatch from it.
            Stats = stats;

            // reset all subset controller and state
            MoveController.PrepareGame();
            // All five resets run before anything else reads sub-controller state for the new
            // game.
            FaceController.PrepareGame(); 
            ReactController.PrepareGame();
            ActionController.PrepareGame();
            Viewer.PrepareGame();

            // load costume to match object pool
            TeamController.SideType side = Team.TeamType;
            MatchPool pool = MatchController.Instance.AssetPool;
            var matchData = Stats.PlayerData.MatchData;
            // Counter-terrorists use the CT costume ID from the player's match data; any other
            // side uses the Tero ID.
            string costumeID = side == TeamController.SideType.CounterTerrorist ? matchData.Costume.CT : matchData.Costume.Tero;
            // With no stored costume, a fallback ID is chosen by rarity class ("Gold", "Platinum"
            // or anything else) and by side, and Gender is set to true in every branch. A stored
            // ID is looked up in the costume collection instead.
            if (string.IsNullOrEmpty(costumeID))
            {
                _costumeData = new GameMatchCostumeData();
                switch (Stats.PlayerData.RarityClass)
                {
                    case "Gold":
                        if (side != TeamController.SideType.CounterTerrorist)
                            costumeID = "CMT0024";
                        else
                            costumeID = "CMC0024";
                        _costumeData.CostumeID = costumeID;
                        _costumeData.Gender = true;
                        break;
                    case "Platinum":
                        if (side != TeamController.SideType.CounterTerrorist)
                            costumeID = "CMT0025";
                        else
                            costumeID = "CMC0025";
                        _costumeData.CostumeID = costumeID;
                        _costumeData.Gender = true;
                        break;
                    default:
                        if (side != TeamController.SideType.CounterTerrorist)
                            costumeID = "CMT0001";
                        else
                            costumeID = "CMC0001";
                        _costumeData.CostumeID = costumeID;
                        _costumeData.Gender = true;
                        break;
                }
            }
            else
            {
                var collect = CollectionMatchCostumes.GetInstance();
                _costumeData = collect.GetData(costumeID);
            }
            // Whichever branch ran, the chosen ID is preloaded into the match pool and its gender
            // is exposed through CostumeGender.
            CostumeGender = _costumeData.Gender;
            pool.PrepareCostume(costumeID);
             
            // load weapon info to weaponcounter
            List<GameWeaponBase> weapons = Stats.PlayerMatch.WeaponSet;
            // Null slots are skipped, so only equipped weapons are counted.
            foreach(GameWeaponBase weapon in weapons)
            {
                if (weapon == null)
                    continue;
                UtilGeneral.AddCounter(weapon.WeaponID, weaponCounter);                
            }
            // Index 2 is read without a bounds check, so WeaponSet must hold at least three
            // entries; when that slot is empty the default knife is counted in its place.
            if(weapons[2] == null)
                UtilGeneral.AddCounter(ConstWeapon.DefaultKnife, weaponCounter);

            // create battle task list
            _taskList = new SortedList<int, PlayerTaskBase>();

            // warp to start position and prepare animator
            WarpTo(startPos.position);
            // The task list is created before this point, so MatchUpdate can process tasks as soon
            // as PrepareGame returns.
            this.Model.HaveBomb = haveBomb;

            this.Sound.Initialize(this);
        }
        /// <summary>
        /// Needs PrepareGame to have run first, since it reads Stats and _costumeData.
        /// </summary>
        public void StartGame()
        {
            // loading attribute
            float stamScale = 0.7f + 0.3f * Mathf.Clamp01(Stats.PlayerData.Stamina / 100f);
            // Stamina is clamped to 0–100 and mapped to a factor from 0.7 to 1.0. Example: stamina
            // 50 gives 0.7 + 0.3 × 0.5 = 0.85; stamina 150 gives 1.0.
            Attr = new PlayerAttribute(Stats.PlayerData.CurrentAttr);
            // Only the player's own attributes are scaled; tactic, furniture, costume and apparel
            // bonuses are added after scaling and are not reduced by low stamina.
            Attr *= stamScale;
            Attr += TacticValue.TotalAttribute;
            Attr += Team.FurnitureAttr;
            // A costume with an empty AttrType adds no bonus.
            if(!string.IsNullOrEmpty(_costumeData.AttrType))
                Attr[_costumeData.AttrType] += _costumeData.AttrValue;
            // Each of the four apparel slots may add one attribute bonus; empty slots are ignored
            // inside ProcessApparel.
            var ghCostume = Stats.PlayerData.PellaNo.Costume;
            ProcessApparel(Attr, ghCostume.Head);
            ProcessApparel(Attr, ghCostume.Shirt);
            ProcessApparel(Attr, ghCostume.Short);
            ProcessApparel(Attr, ghCostume.Shoes);

            // loading ability
            Ability = new PlayerAbility(Attr);
            // loading trait
            Trait = new PlayerTraitGroup(this, Stats.PlayerData.Traits);
            // loading model & weapon
            List<GameWeaponBase> weps = Stats.PlayerMatch.WeaponSet;
            // Ability has to exist before this point because the armor value passed to
            // Model.LoadModel is the ability's base armor, truncated to int, plus the tactic armor
            // total.
            Viewer.LoadModel(_costumeData);
            Model.LoadModel(weps, Stats.PlayerData.FavoriteWeapon, (int)Ability.ValueBaseArmor + TacticValue.TotalArmor, TacticValue.InfiniteAmmo);
            Viewer.ChangeWeapon();
            Viewer.PlayReload();
            // The unit cannot move until the current weapon's reload time plus the ability's
            // round-start time has passed. Example: reload 2.5 and start time 0.5 hold movement
            // for 3 seconds.
            _startDelay = Model.CurrentWeapon.ReloadTime + Ability.TimeStartRound;
        }

        /// <summary>
        /// Adds the apparel's attribute bonus to attr in place; an empty costume ID or an empty
        /// AttrType leaves attr unchanged.
        /// </summary>
        private void ProcessApparel(PlayerAttribute attr, string costumeID)
        {
            if (string.IsNullOrEmpty(costumeID))
                return;
            GamePellanoCostumeData ghCostumeData = BaseCollectionSystem<CollectionPellanoCostumes, GamePellanoCostumeData>.GetInstance().GetData(costumeID);
            if (!string.IsNullOrEmpty(ghCostumeData.AttrType))
                attr[ghCostumeData.AttrType] += ghCostumeData.AttrValue;
        }

        // battle state
        public void StartBattle() { ThreatControl.StartBattle(); }
        /// <summary>
        /// The model switches first so that the viewer shows the newly selected weapon.
        /// </summary>
        public void ChangeWeapon(PlayerModel.WeaponType type)
        {
            Model.ChangeWeapon(type);
            Viewer.ChangeWeapon();
        }

        // record result
        public void SetEndData()
        {
            // Builds the candidate weapons (main and secondary when present, knife always) and
            // records one at random as the result weapon, along with the costume used.
            var kv = new List<string>();
            if (Model.MainWeapon != null)
            {
                var mw = Model.MainWeapon;
                kv.Add(mw.WeaponID);
            }
            if (Model.SecondaryWeapon != null)
            {
                var mw = Model.SecondaryWeapon;
                kv.Add(mw.WeaponID);
            }
            kv.Add(Model.KnifeWeapon.WeaponID);
            Stats.ResultCostume = _costumeData;
            Stats.ResultWeaponID = kv[UtilRandom.Range(0, kv.Count)];
        }

        /// <summary>
        /// Runs at most one task per update: the earliest-keyed one, and only once its turn has
        /// been reached.
        /// </summary>
        private void ProcessTask()
        {
            if (_taskList.Count > 0 && _taskList.Keys[0] <= Match.TurnCount)
            {
                var task = _taskList.Values[0];
                task.ExecuteTask();
                // Count is checked again because ExecuteTask may empty the list, for example
                // through ClearTask, and RemoveAt(0) on an empty list would throw.
                if (_taskList.Count > 0)
                    _taskList.RemoveAt(0);
            }
        }
        /// <summary>
        /// The stored delay is added to the next AddTask call and then consumed, unless that call
        /// passes resetNextDelay = false.
        /// </summary>
        public void DelayNextTask(float secondDelay)
        {
            _nextTaskDelay = secondDelay;
        }
        /// <summary>
        /// The shorter overloads use no delay and always consume any pending delay from
        /// DelayNextTask.
        /// </summary>
        public void AddTask(PlayerTaskBase task)
        {
            AddTask(task, 0);
        }
        public void AddTask(PlayerTaskBase task, float secondDelay)
        {
            AddTask(task, secondDelay, true);
        }
        /// <summary>
        /// Converts seconds to whole turns by rounding up, then schedules the task at the first
        /// free turn. Example: if DELTA_TIME were 0.1, a delay of 0.25 s gives Ceil(2.5) = 3 turns
        /// after the current TurnCount.
        /// </summary>
        public void AddTask(PlayerTaskBase task, float secondDelay, bool resetNextDelay)
        {
            task.Init(this);

            // A pending delay of zero or less is ignored and left as it is.
            if (_nextTaskDelay > 0)
            {
                secondDelay += _nextTaskDelay;
                if(resetNextDelay)
                    _nextTaskDelay = 0;
            }

            int duration = Mathf.CeilToInt(secondDelay / MatchController.DELTA_TIME);
            int turn = Match.TurnCount + duration;
            // Keys must be unique in a SortedList, so a taken turn pushes the new task one turn
            // later until a free key is found.
            while (_taskList.ContainsKey(turn))
                turn++;
            // Every task scheduled after the new task's turn is dropped, so the new task becomes
            // the last one queued.
            for(int i = 0; i < _taskList.Count; i++)
            {
                if(_taskList.Keys[i] > turn)
                {
                    // The index steps back after each removal so the entry that shifts into the
                    // freed slot is still checked.
                    _taskList.RemoveAt(i--);
                }
            }

            _taskList.Add(turn, task);
        }
        /// <summary>
        /// Drops every pending task, including any pending ones when called from inside a running
        /// task.
        /// </summary>
        public void ClearTask()
        {
            _taskList.Clear();
        }

        /// <summary>
        /// Init runs before the focus is stored; FocusBattle is set only for battle focuses and
        /// otherwise keeps its earlier value.
        /// </summary>
        public void SetFocus(PlayerFocusBase focus)
        {
            focus.Init(this);
            _focus = focus;
            if (focus is PlayerFocusBattle)
                FocusBattle = focus as PlayerFocusBattle;
        }
        /// <summary>
        /// Clears both the generic focus and the battle-specific focus reference.
        /// </summary>
        public void ClearFocus()
        {
            _focus = null;
            FocusBattle = null;
        }

        /// <summary>
        /// Tasks run before the focus update, so a task can change or clear the focus before it
        /// updates this turn.
        /// </summary>
        public void MatchUpdate()
        {
            ProcessTask();
            if (_focus != null)
                _focus.MatchUpdate();

            // During the start delay the move controller is skipped, so the unit can turn, react
            // and act but not move; the clamp makes the delay land on exactly zero.
            if(_startDelay != 0)    // start from delay condition
            {
                _startDelay -= MatchController.DELTA_TIME;
                if (_startDelay < 0)
                    _startDelay = 0;
                FaceController.MatchUpdate();
                ReactController.MatchUpdate();
                ActionController.MatchUpdate();
            }
            else if (!Model.IsDead()) // still alive
            {
                // A living unit updates all four sub-controllers, movement first, so facing reads
                // this turn's position.
                MoveController.MatchUpdate();
                FaceController.MatchUpdate();
                ReactController.MatchUpdate();
                ActionController.MatchUpdate();
            }
            else if(MoveController.MoveState == PlayerMoveController.MovementState.Jump || MoveController.MoveState == PlayerMoveController.MovementState.DeadImpact)
            {
                // A dead unit keeps moving only while in the Jump or DeadImpact movement state, so
                // those motions can finish.
                MoveController.MatchUpdate();
            }
            // Traits update in every branch, whether the unit is delayed, alive or dead.
            Trait.MatchUpdate();
        }


        /// <summary>
        /// Keyed by the match turn on which each task is due, so index 0 is always the next task to
        /// run.
        /// </summary>
        private SortedList<int, PlayerTaskBase> _taskList;
        private PlayerFocusBase _focus;
        private float _nextTaskDelay;
    }

    // facing control
    public class PlayerFacingController : PlayerSubController
    {
        /// <summary>
        /// DefaultFacing follows the path, AimFacing follows the aim angles, CampFacing turns
        /// toward a camp direction on arrival, and CampSecurity has no case in UpdateFacing, so it
        /// only finishes the current turn toward the target.
        /// </summary>
        public enum FacingMode
        {
            DefaultFacing, AimFacing, CampFacing, CampSecurity
        }

        /// <summary>
        /// Yaw values below are in degrees and pass through AdjustDegreeValue whenever they are
        /// set.
        /// </summary>
        public FacingMode Mode;
        public float FacingYDir;
        public float FacingZDir;
        public float FacingYTarget;
        public float FacingZTarget;
        /// <summary>
        /// Maximum yaw change per second; every setter here uses 16 × 40 = 640 unless SetFacing
        /// gets another value.
        /// </summary>
        public float FacingTurnRate;
        public float FacingYDefaultTarget;
        /// <summary>
        /// Added to the yaw target only in DefaultFacing while a hotspot is set.
        /// </summary>
        public float FacingYAdjustment;
        public Hotspot FacingHotspot;
        /// <summary>
        /// Camp direction that CampFacing turns to once the unit is near or at its camp spot.
        /// </summary>
        public float FacingYCampTarget;
        /// <summary>
        /// Sign of the last yaw step: 1 or -1 while turning, 0 once the yaw has reached its target.
        /// </summary>
        public int FacingCampTurning;
        /// <summary>
        /// True only in AimFacing when both yaw and pitch are within the lock angle of their aim
        /// targets.
        /// </summary>
        public bool FacingShootLock;

        public PlayerFacingController(PlayerController player) : base(player) { }

        /// <summary>
        /// Reads the mode through Player.FaceController, which is this same instance.
        /// </summary>
        public bool IsCampFacing { get { return Player.FaceController.Mode == FacingMode.CampFacing || Player.FaceController.Mode == FacingMode.CampSecurity; } }

        /// <summary>
        /// Puts every field back to zero, null or false and the mode back to DefaultFacing at game
        /// start.
        /// </summary>
        public void PrepareGame()
        {
            Mode = FacingMode.DefaultFacing;
            FacingYDir = 0;
            FacingZDir = 0;
            FacingYTarget = 0;
            FacingZTarget = 0;
            FacingTurnRate = 0;
            FacingYDefaultTarget = 0;
            FacingYAdjustment = 0;
            FacingHotspot = null;
            FacingYCampTarget = 0;
            FacingCampTurning = 0;
            FacingShootLock = false;
        }
        public override void MatchUpdate()
        {
            UpdateFacing();
        }

        public void SetDefaultFacing() { SetDefaultFacing(0); }
        /// <summary>
        /// Aims along the current move vector and remembers that heading as the default target for
        /// UpdateFacing. Clearing the hotspot means the adjustment has no effect until a hotspot is
        /// assigned again.
        /// </summary>
        public void SetDefaultFacing(float facingAdjustment)
        {
            FacingYTarget = UtilMatch.GetDegreeFromVector(Player.MoveController.GetMoveVector(false));
            UtilMatch.AdjustDegreeValue(ref FacingYTarget);
            Mode = FacingMode.DefaultFacing;
            FacingYDefaultTarget = FacingYTarget;
            FacingYAdjustment = facingAdjustment;
            FacingTurnRate = 16 * 40;
            FacingHotspot = null;
        }
        /// <summary>
        /// maxDegree is not used here; the camp direction is stored, and UpdateFacing turns to it
        /// later, once the unit is close enough.
        /// </summary>
        public void SetCampFacing(float campFacingdir, float maxDegree)
        {
            FacingYTarget = UtilMatch.GetDegreeFromVector(Player.MoveController.GetMoveVector(false));
            UtilMatch.AdjustDegreeValue(ref FacingYTarget);
            Mode = FacingMode.CampFacing;
            FacingYCampTarget = campFacingdir;
            FacingCampTurning = 0;
            FacingTurnRate = 16 * 40;
        }
        /// <summary>
        /// Re-entering aim mode while already in it keeps the current shoot lock state.
        /// </summary>
        public void SetAimFacing()
        {
            if (Mode != FacingMode.AimFacing)
            {
                Mode = FacingMode.AimFacing;
                FacingShootLock = false;
            }
        }
        private void SetFacing(float degree) { SetFacing(degree, 16 * 40); }
        /// <summary>
        /// Only sets the target; UpdateFacing later turns FacingYDir toward it at the given rate.
        /// </summary>
        public void SetFacing(float degree, float turnRate)
        {
            FacingYTarget = degree;
            FacingTurnRate = turnRate;
            if (Mode == FacingMode.DefaultFacing && FacingHotspot != null)
                FacingYTarget += FacingYAdjustment;

            UtilMatch.AdjustDegreeValue(ref FacingYTarget);
        }
        /// <summary>
        /// Aim-only setter: pitch is clamped to ±45 degrees. Example: zDegree -60 becomes -45; the
        /// yaw is wrapped as usual.
        /// </summary>
        private void SetFacingYZ(float yDegree, float zDegree)
        {
            FacingYTarget = yDegree;
            FacingTurnRate = 16 * 40;

            UtilMatch.AdjustDegreeValue(ref FacingYTarget);
            FacingZTarget = Mathf.Clamp(zDegree, -45, 45);
        }

        public bool IsFacingShootLocked() { return FacingShootLock; }

        /// <summary>
        /// Picks a yaw target from the mode, then steps yaw and pitch toward their targets by at
        /// most DELTA_TIME × rate.
        /// </summary>
        private void UpdateFacing()
        {
            if (Player.IsPositionLocked)
                return;

            PlayerMoveController.MovementState state = Player.MoveController.MoveState;
            switch (Mode)
            {
                case FacingMode.DefaultFacing:
                    bool adjusted = false;
                    float faceDegree;

                    // A hotspot takes priority over path-based facing.
                    if (FacingHotspot != null) // facing towards hotspot
                    {
                        faceDegree = UtilMatch.GetDegreeFromVector(FacingHotspot.transform.position - Player.MovePosition);
                        SetFacing(faceDegree);
                        adjusted = true;
                    }
                    else if (state == PlayerMoveController.MovementState.Move && !Player.MoveController.IsLastCorner())  // achieved turning early
                        adjusted = MoveFacingAdjustment();

                    // With no hotspot and no turn taken near a corner, the unit keeps facing the
                    // stored default heading.
                    if (!adjusted)  // default fronting
                        SetFacing(FacingYDefaultTarget);
                    break;

                case FacingMode.CampFacing:
                    float facingDist;
                    switch (state)
                    {
                        case PlayerMoveController.MovementState.Move:
                            if (Player.MoveController.IsLastCorner())
                            {
                                // On the last path leg, the unit turns to the camp direction once
                                // it is within 3 units of the end; earlier legs use the normal
                                // corner turn.
                                facingDist = Player.MoveController.GetNextCornerDist();
                                if (facingDist < 3)
                                    SetFacing(FacingYCampTarget);
                            }
                            else
                                MoveFacingAdjustment();
                            break;
                        case PlayerMoveController.MovementState.Camp:
                            SetFacing(FacingYCampTarget);
                            // After arriving, the mode leaves CampFacing, so this branch runs only
                            // once.
                            Mode = FacingMode.CampSecurity;
                            break;
                    }
                    break;

                case FacingMode.AimFacing:
                    if (Player.ActionController.ActState == PlayerActionController.ActionState.Aim)
                    {
                        float yDegree, zDegree;
                        Player.ActionController.GetAimDegree(out yDegree, out zDegree);
                        SetFacingYZ(yDegree, zDegree);

                        // The lock test compares targets with the yaw and pitch from before this
                        // update's step, so it lags one update behind the turn.
                        float yDiff = Mathf.Abs(UtilMatch.GetDegreeDiff(FacingYTarget, FacingYDir));
                        float zDiff = Mathf.Abs(FacingZTarget - FacingZDir);
                        // Knives lock within 30 degrees and other weapons within 10. Example: yaw
                        // off by 20 locks a knife but not a rifle.
                        float lockDegree = 10;
                        if (Player.Model.CurrentWeapon.IsKnife)
                            lockDegree = 30;
                        FacingShootLock = yDiff < lockDegree && zDiff < lockDegree;
                    }
                    else
                    {
                        // While not aiming, the unit still turns early at corners, and the shoot
                        // lock is released.
                        if (state == PlayerMoveController.MovementState.Move && !Player.MoveController.IsLastCorner())
                            MoveFacingAdjustment();
                        FacingShootLock = false;
                    }
                    break;
            }

            // Outside aim mode the pitch target returns to level.
            if (Mode != FacingMode.AimFacing)
            {
                FacingZTarget = 0;
            }

            // apply facing Y
            if (FacingYTarget != FacingYDir)
            {
                // Moves by the signed shortest difference, capped at the per-update step. Example:
                // rate 640 with DELTA_TIME 0.05 allows 32 degrees, so a 90-degree turn takes three
                // updates (32, 32, 26).
                float ydelta = MatchController.DELTA_TIME * FacingTurnRate;
                float yhold = UtilMatch.GetDegreeDiff(FacingYDir, FacingYTarget);
                float yfact = Mathf.Clamp(yhold, -ydelta, ydelta);
                FacingYDir += yfact;
                UtilMatch.AdjustDegreeValue(ref FacingYDir);
                if (yfact > 0) FacingCampTurning = 1; else FacingCampTurning = -1;
            }
            else
                FacingCampTurning = 0;

            // apply facing Z
            if (FacingZTarget != FacingZDir)
            {
                // Pitch uses the fixed 640 rate and plain subtraction without wrapping, since its
                // target is kept within ±45.
                float zdelta = MatchController.DELTA_TIME * 16 * 40;
                float zhold = FacingZTarget - FacingZDir;
                float zfact = Mathf.Clamp(zhold, -zdelta, zdelta);
                FacingZDir += zfact;
            }
        }

        /// <summary>
        /// Within 1.5 units of the next corner (distance above zero), the unit faces along
        /// GetMoveVector(true) and stores that heading as the new default target, so it keeps
        /// facing the new leg after the corner.
        /// </summary>
        private bool MoveFacingAdjustment()
        {
            float facingDist = Player.MoveController.GetNextCornerDist();
            if (facingDist > 0 && facingDist < 1.5f)
            {
                FacingYDefaultTarget = UtilMatch.GetDegreeFromVector(Player.MoveController.GetMoveVector(true));
                SetFacing(FacingYDefaultTarget);
                return true;
            }
            return false;
        }
    }

    #region misc

    /// <summary>
    /// Relays trigger contacts to a single callback; setting a new callback replaces the old one.
    /// </summary>
    public class PlayerFootstep : MonoBehaviour
    {
        public void SetOnStep(System.Action onStep)
        {
            _onStep = onStep;
        }
        private void OnTriggerEnter(Collider collider)
        {
            // Fires only when a callback is set and the other collider's object is on layer 16;
            // other layers are ignored.
            if (_onStep != null && collider.gameObject.layer == 16)
                _onStep();
        }

        private System.Action _onStep;
    }

    #endregion
}
