/*
 * Mirrors one player's state from its PlayerController onto an animated model. Initialize must
 * receive the controller before PrepareGame, which resets previous-frame tracking and the event
 * queue, rebinds the animator and hides the object until LoadModel shows it. While the match is
 * running, Update compares movement and action states against the previous frame to set animator
 * parameters, then replays queued events and clears the queue. LateUpdate then tilts the spine on
 * top of the animated pose. Events are queued through TriggerEventGeneral and TriggerEventHit
 * unless the match is in skip mode; UpdateEndRound and EndGame settle the final pose outside the
 * normal frame loop.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
    public class PlayerViewer : MonoBehaviour
    {
        /// <summary>
        /// Kinds of queued visual events; only EventHit carries extra data, through the EventHit
        /// class.
        /// </summary>
        public enum EventType
        {
            EventShoot,
            EventReload,
            EventStartChange,
            EventEndChange,
            EventStartThrow,
            EventHit,
            EventDead,
            EventCancelExplosive,
        }
        
        public Transform FacingPivot;
        public PlayerSound PlayerSound;
        public PlayerSlotData PlayerSlot;
        public GameObject PositiveAuraBlock;
        public GameObject NegativeAuraBlock;
        public PlayerHitBlinker PlayerHitBlinker;

        public MatchGroupCube GroupCube;

        /// <summary>
        /// Base queue entry that holds only the event kind.
        /// </summary>
        private class EventValue
        {
            public EventType Type;

            public EventValue()
            {
            }

            public EventValue(EventType evtType)
            {
                Type = evtType;
            }
        }

        /// <summary>
        /// Hit entry that also carries the headshot flag, the hit angle and the weapon subtype,
        /// which PlayHit needs to place blood.
        /// </summary>
        private class EventHit : EventValue
        {
            public EventHit(bool head, float degree, int weaponSubType)
            {
                Type = EventType.EventHit;
                IsHead = head;
                HitDegree = degree;
                WeaponSubType = weaponSubType;
            }
		
            public bool IsHead { get; private set; }
            public float HitDegree { get; private set; }
            public int WeaponSubType { get; private set; }
        }

        public PlayerController Player;

        private PlayerMoveController _moveController;
        private PlayerFacingController _facingController;
        private PlayerActionController _actController;
        
        /// <summary>
        /// Last frame's states, so bool parameters are cleared when a state is left and triggers
        /// fire once, on entry, instead of every frame.
        /// </summary>
        private PlayerMoveController.MovementState _prevMoveState;
        private PlayerActionController.ActionState _prevActState;

        /// <summary>
        /// Created in PrepareGame, filled by the TriggerEvent methods and drained by UpdateEvent or
        /// EndGame; it is null before PrepareGame runs.
        /// </summary>
        private List<EventValue> _eventList;
        /// <summary>
        /// Last frame's position, used to derive vertical direction while jumping.
        /// </summary>
        private Vector3 _prevPosition;

        /// <summary>
        /// Every animator call goes through the slot's animator, so PlayerSlot must be assigned
        /// before any animation work.
        /// </summary>
        private Animator AnimController { get { return PlayerSlot.AnimController; } }

        /// <summary>
        /// Parameter IDs are hashed once in Awake, so per-frame animator calls avoid string
        /// lookups.
        /// </summary>
        private int _animatorMoveSpeed;
        private int _animatorTurnFaceDiff;
        private int _animatorIsCamp;
        private int _animatorTurningLeft;
        private int _animatorTurningRight;
        private int _animatorTriggerJump;
        private int _animatorTriggerBattleJump;
        private int _animatorIsJumping;
        private int _animatorYDirection;

        private int _animatorTriggerDead;
        private int _animatorWeaponCode;

        private int _animatorIsAiming;
        private int _animatorTriggerShoot;
        private int _animatorIsShooting;
        private int _animatorTriggerReload;

        private int _animatorTriggerPlantC4;

        private int _animatorTriggerDefuse;
        private int _animatorIsDefuse;

        private int _animatorTriggerStartChange;
        private int _animatorTriggerEndChange;
        private int _animatorTriggerStartThrow;
        private int _animatorIsCrouching;
        private int _animatorTriggerStrafe;
        private int _animatorTriggerCancelExplosive;

        private int _animatorDeadFaceDiff;
        private int _animatorDeadWeaponType;

        private void Awake()
        {
            _animatorMoveSpeed = Animator.StringToHash("moveSpeed");
            _animatorTurnFaceDiff = Animator.StringToHash("turnFaceDiff");
            _animatorIsCamp = Animator.StringToHash("isCamp");
            _animatorTurningLeft = Animator.StringToHash("turningLeft");
            _animatorTurningRight = Animator.StringToHash("turningRight");

            _animatorTriggerJump = Animator.StringToHash("triggerJump");
            _animatorTriggerBattleJump = Animator.StringToHash("triggerBattleJump");
            _animatorIsJumping = Animator.StringToHash("isJumping");
            _animatorYDirection = Animator.StringToHash("yDirection");

            _animatorTriggerDead = Animator.StringToHash("triggerDead");
            _animatorWeaponCode = Animator.StringToHash("weaponCode");

            _animatorIsAiming = Animator.StringToHash("isAiming");
            _animatorTriggerShoot = Animator.StringToHash("triggerShoot");
            _animatorIsShooting = Animator.StringToHash("isShooting");
            _animatorTriggerReload = Animator.StringToHash("triggerReload");

            // The plant field uses the animator parameter named triggerPlantBomb, so renaming must
            // keep the two in step.
            _animatorTriggerPlantC4 = Animator.StringToHash("triggerPlantBomb");

            _animatorTriggerDefuse = Animator.StringToHash("triggerDefuse");
            _animatorIsDefuse = Animator.StringToHash("isDefuse");

            _animatorTriggerStartChange = Animator.StringToHash("triggerStartChange");
            _animatorTriggerEndChange = Animator.StringToHash("triggerEndChange");
            _animatorTriggerStartThrow = Animator.StringToHash("triggerStartThrow");
            _animatorIsCrouching = Animator.StringToHash("isCrouching");
            _animatorTriggerStrafe = Animator.StringToHash("triggerStrafe");
            _animatorTriggerCancelExplosive = Animator.StringToHash("triggerCancelExplosive");

            _animatorDeadFaceDiff = Animator.StringToHash("deadFaceDiff");
            _animatorDeadWeaponType = Animator.StringToHash("deadWeaponType");
        }
        
        public void Initialize(PlayerController player)
        {
            // The controllers are cached here; PrepareGame, Update and every animation method
            // depend on them, so this must run first.
            Player = player;

            _moveController = Player.MoveController;
            _facingController = Player.FaceController;
            _actController = Player.ActionController;
        }
        
        public void PrepareGame()
        {
            // Starting both previous states at Idle means the first running frame treats any
            // non-idle state as a fresh transition.
            _prevMoveState = PlayerMoveController.MovementState.Idle;
            _prevActState = PlayerActionController.ActionState.Idle;
            _eventList = new List<EventValue>();
            _prevPosition = Vector3.zero;
            
            // Rebind returns the animator to its default state, clearing leftovers from an earlier
            // game.
            AnimController.Rebind();
            
            // The object stays hidden until LoadModel reactivates it.
            gameObject.SetActive(false);
            name = Player.Stats.PlayerData.Name;
        }

        private void OnClick()
        {
            Player.AttachCamera();
        }
        
        /// <summary>
        /// Both aura blocks can be active at once when positive and negative traits apply together;
        /// a dead player shows neither.
        /// </summary>
        public void AdjustAura()
        {
            bool posBuff = false;
            bool negBuff = false;
            if (!Player.Model.IsDead())
            {
                foreach (var trait in Player.Ability.GetAffectingTrait())
                {
                    if (trait.EffectEnabled)
                    {
                        if (trait.IsPositiveBuff)
                        {
                            posBuff = true;
                        }
                        else
                        {
                            negBuff = true;
                        }
                    }
                }
            }
			
            PositiveAuraBlock.SetActive(posBuff);
            NegativeAuraBlock.SetActive(negBuff);
        }
        
        public void LoadModel(GameMatchCostumeData costumeData)
        {
            // The model for the costume's gender is loaded before the costume skin is switched
            // onto it.
            gameObject.SetActive(true);
            PlayerSlot.LoadModel(costumeData.Gender);
            PlayerSlot.BombSetActive(Player.Model.HaveBomb);
            // Footstep callbacks are routed to the player's sound component for left and right
            // steps separately.
            PlayerSlot.FootstepLeft.SetOnStep(Player.Sound.PlayStepLeft);
            PlayerSlot.FootstepRight.SetOnStep(Player.Sound.PlayStepRight);
            
            CharaSkin characterSkin = MatchController.Instance.AssetPool.GetCostume(costumeData.CostumeID);
            characterSkin.SwitchPart(PlayerSlot.PlayerModel);
            
            // The animator plays at 1.33 times normal speed; SetEndDead and EndGame later
            // overwrite this value.
            AnimController.speed = 1.33f;
        }
        
        /// <summary>
        /// Only the two renderers are toggled, so animation and state tracking go on while hidden.
        /// </summary>
        public void ToogleVisualRender(bool show)
        {
            PlayerSlot.PlayerModel.CharaSkin.enabled = show;
            PlayerSlot.PlayerModel.C4Skin.enabled = show;
        }
        
        private void Update()
        {
            // Runs only while the match is running; state sync happens before queued events are
            // replayed.
            if (MatchController.Instance != null && MatchController.Instance.State == MatchController.GameState.Running)
            {
                UpdatePlayer();
                UpdateEvent();
            }
        }

        /// <summary>
        /// LateUpdate runs after the animator writes the pose, so the spine tilt is not overwritten
        /// that frame.
        /// </summary>
        private void LateUpdate()
        {
            if (MatchController.Instance != null && MatchController.Instance.State == MatchController.GameState.Running)
            {
                UpdateZrot();
            }
        }
        
        private void UpdatePlayer()
        {
            if (_prevMoveState != _moveController.MoveState)
            {
                // Leaving a state clears its bool; leaving Move clears the crouch bool, since only
                // Move updates it below.
                if (_prevMoveState == PlayerMoveController.MovementState.Jump)
                {
                    AnimController.SetBool(_animatorIsJumping, false);
                }
                else if (_prevMoveState == PlayerMoveController.MovementState.Camp)
                {
                    AnimController.SetBool(_animatorIsCamp, false);
                }
                else if (_prevMoveState == PlayerMoveController.MovementState.Move)
                {
                    AnimController.SetBool(_animatorIsCrouching, false);
                }

                // Entering Jump sets isJumping and fires exactly one trigger: the battle jump when
                // that substate is present, otherwise the normal jump.
                if (_moveController.MoveState == PlayerMoveController.MovementState.Jump)
                {
                    AnimController.SetBool(_animatorIsJumping, true);

                    if (_moveController.MoveSubStates.Contains(PlayerMoveController.MovementSubState.BattleJump))
                    {
                        AnimController.SetTrigger(_animatorTriggerBattleJump);
                    }
                    else
                    {
                        AnimController.SetTrigger(_animatorTriggerJump);
                    }
                }
                else if (_moveController.MoveState == PlayerMoveController.MovementState.Camp)
                {
                    AnimController.SetBool(_animatorIsCamp, true);
                }
                else if (_moveController.MoveState == PlayerMoveController.MovementState.Strafe)
                {
                    AnimController.SetTrigger(_animatorTriggerStrafe);
                }
            }

            // While moving, the crouch bool follows the BattleCrouch substate every frame, not
            // only at transitions.
            if (_moveController.MoveState == PlayerMoveController.MovementState.Move)
            {
                bool isCrouching = _moveController.MoveSubStates.Contains(PlayerMoveController.MovementSubState.BattleCrouch);
                AnimController.SetBool(_animatorIsCrouching, isCrouching);
            }
            
            if (_prevActState != _actController.ActState)
            {
                if (_prevActState == PlayerActionController.ActionState.Aim)
                {
                    AnimController.SetBool(_animatorIsAiming, false);
                }
                else if (_prevActState == PlayerActionController.ActionState.Bomb)
                {
                    // Leaving the Bomb action restores the skin swapped on entry and hides the
                    // bomb.
                    PlayerSlot.TempRevertSkin();
                    
                    PlayerSlot.BombSetActive(false);
                }
                else if (_prevActState == PlayerActionController.ActionState.Defuse)
                {
                    // Leaving Defuse shows the weapon that was hidden on entry.
                    PlayerSlot.DefuseShowWeapon();
                    AnimController.SetBool(_animatorIsDefuse, false);
                }

                if (_actController.ActState == PlayerActionController.ActionState.Aim)
                {
                    AnimController.SetBool(_animatorIsAiming, true);
                }
                else if (_actController.ActState == PlayerActionController.ActionState.Bomb)
                {
                    PlayerSlot.TempSwitchSkinBomb();
                    AnimController.SetTrigger(_animatorTriggerPlantC4);
                }
                else if (_actController.ActState == PlayerActionController.ActionState.Defuse)
                {
                    PlayerSlot.DefuseHideWeapon();
                    AnimController.SetTrigger(_animatorTriggerDefuse);
                    AnimController.SetBool(_animatorIsDefuse, true);
                }
            }

            // _prevActState still holds last frame's action here, because it is updated only at
            // the end of the method.
            if (_prevActState == PlayerActionController.ActionState.Aim && !_actController.IsShooting)
            {
                AnimController.SetBool(_animatorIsShooting, false);
            }
            
            if (_moveController.MoveState == PlayerMoveController.MovementState.Camp)
            {
                // Turning values of -1 and 1 select left and right and 0 clears both; any other
                // value leaves the bools as they were.
                if (_facingController.FacingCampTurning == 0)
                {
                    AnimController.SetBool(_animatorTurningLeft, false);
                    AnimController.SetBool(_animatorTurningRight, false);
                }

                if (_facingController.FacingCampTurning == -1)
                {
                    AnimController.SetBool(_animatorTurningLeft, true);
                    AnimController.SetBool(_animatorTurningRight, false);
                }
                else if (_facingController.FacingCampTurning == 1)
                {
                    AnimController.SetBool(_animatorTurningLeft, false);
                    AnimController.SetBool(_animatorTurningRight, true);
                }
            }

            if (_moveController.MoveState == PlayerMoveController.MovementState.Jump)
            {
                // Vertical movement since last frame is scaled by 100. For example, a rise of 0.02
                // units gives yDirection 2, and falling gives a negative value.
                Vector3 newDir = Player.MovePosition - _prevPosition;
                AnimController.SetFloat(_animatorYDirection, newDir.y * 100);
            }
            
            PlayMove();

            // Stored last, so the next frame compares against this frame's final values.
            _prevPosition = Player.MovePosition;
            _prevMoveState = _moveController.MoveState;
            _prevActState = _actController.ActState;
        }

        private void UpdateZrot()
        {
            // Rotation happens only when the vertical facing is non-zero; the spine turns by
            // FacingZDir degrees around the animator's negative right axis in world space, on top
            // of the pose for this frame.
            if (_facingController.FacingZDir != 0.0f)
            {
                PlayerSlot.SpineBone.Rotate(-AnimController.transform.right, _facingController.FacingZDir, Space.World);
            }
        }
        
        /// <summary>
        /// A final sync outside Update: the pose and spine are brought up to date, pending triggers
        /// are cleared and a dead player is frozen in the death pose.
        /// </summary>
        public void UpdateEndRound()
        {
            UpdatePlayer();
            UpdateZrot();
            ResetTrigger();
            
            if (Player.Model.IsDead())
            {
                SetEndDead();
            }
        }
        
        public void ChangeWeapon(PlayerModel.PlayerWeapon weaponData)
        {
            // The weapon skin is fetched from the match asset pool, and the animator's weaponCode
            // is taken from the weapon's AnimType.
            WeaponSkin weaponSkin = MatchController.Instance.AssetPool.GetWeapon(weaponData.WeaponID);
            PlayerSlot.SwitchWeaponSkin(weaponSkin, weaponData.WeaponType);
            AnimController.SetInteger(_animatorWeaponCode, weaponData.AnimType);
        }
        
        public void ChangeWeapon()
        {
            ChangeWeapon(Player.Model.CurrentWeapon);
        }
        
        public void PlayMove()
        {
            float moveDeg = _moveController.MoveDir;
            float faceDeg = _facingController.FacingYDir;

            // Both angles and their difference go through UtilMatch.AdjustDegreeValue, so
            // turnFaceDiff stays in whatever range that method normalizes to.
            UtilMatch.AdjustDegreeValue(ref moveDeg);
            UtilMatch.AdjustDegreeValue(ref faceDeg);

            float diffDeg = moveDeg - faceDeg;
            UtilMatch.AdjustDegreeValue(ref diffDeg);

            AnimController.SetFloat(_animatorTurnFaceDiff, diffDeg);
            // Move speed is scaled by 100 for the animator parameter.
            AnimController.SetFloat(_animatorMoveSpeed, Player.MoveController.MoveSpeed * 100.0f);

            // The model position is copied directly from the controller, and only yaw is applied
            // to the facing pivot.
            transform.position = Player.MovePosition;
            FacingPivot.localEulerAngles = new Vector3(0.0f, _facingController.FacingYDir, 0.0f);
        }
        
        public void TriggerEventGeneral(EventType evt)
        {
            // In skip mode, events are dropped instead of queued, so nothing replays them later.
            if (!Player.Match.SkipMode)
            {
                _eventList.Add(new EventValue(evt));
            }
        }
        
        public void TriggerEventHit(bool headshot, float degree, int weaponSubType)
        {
            if (!Player.Match.SkipMode)
            {
                _eventList.Add(new EventHit(headshot, degree, weaponSubType));
            }
        }
        
        public void PlayHit(bool headshot, float hitDegree, int weaponSubType)
        {
            // A blood object from the pool is parented to the head or chest hit point, reset to
            // unit scale and turned to hitDegree minus 90 on the yaw axis. For example, a
            // hitDegree of 90 gives a yaw of 0.
            GameObject blood = MatchController.Instance.AssetPool.GetBlood(weaponSubType);
            Transform parent = headshot ? PlayerSlot.HitHead : PlayerSlot.HitChest;

            UtilGeneral.SetParent(blood, parent);
            blood.transform.localScale = Vector3.one;
            blood.transform.rotation = Quaternion.Euler(0.0f, hitDegree - 90.0f, 0.0f);
            blood.gameObject.SetActive(true);
        }
        
        public void PlayDead()
        {
            // Layer 1's weight is zeroed before the death trigger, so only the base layer drives
            // the death pose.
            AnimController.SetLayerWeight(1, 0.0f);
            AnimController.SetTrigger(_animatorTriggerDead);

            float deadDeg = _moveController.DeadDir;
            float faceDeg = _facingController.FacingYDir;

            UtilMatch.AdjustDegreeValue(ref deadDeg);
            UtilMatch.AdjustDegreeValue(ref faceDeg);

            // deadFaceDiff is the normalized difference between the death direction and the
            // facing, computed the same way as turnFaceDiff in PlayMove.
            float diffDeg = deadDeg - faceDeg;
            UtilMatch.AdjustDegreeValue(ref diffDeg);

            AnimController.SetFloat(_animatorDeadFaceDiff, diffDeg);
            AnimController.SetInteger(_animatorDeadWeaponType, _moveController.DeadWeaponType);
        }
        
        public void SetEndDead()
        {
            PlayDead();
            
            // A speed of 9000 runs the death animation through almost at once; after two frames
            // the speed drops to 0, holding the final pose.
            AnimController.speed = 9000.0f;
            UtilGeneral.RunWithFrameDelay(2, () =>
            {
                AnimController.speed = 0.0f;
            });
        }

        public void EndGame()
        {
            // A dead player replays only queued death events, hiding any carried bomb, and then
            // the queue is emptied; a living player is frozen in place.
            if (Player.Model.IsDead())
            {
                foreach (var evt in _eventList)
                {
                    EventType type = evt.Type;
                    if (type != EventType.EventDead)
                    {
                        continue;
                    }

                    PlayDead();
                    
                    if (Player.Model.HaveBomb)
                    {
                        PlayerSlot.BombSetActive(false);
                    }
                }

                _eventList.Clear();
            }
            else
            {
                AnimController.speed = 0.0f;
            }
        }
        
        private void ResetTrigger()
        {
            // Every trigger parameter is reset, so triggers set but not yet consumed cannot fire
            // after the round ends.
            foreach (var animParam in AnimController.parameters)
            {
                if (animParam.type == AnimatorControllerParameterType.Trigger)
                {
                    AnimController.ResetTrigger(animParam.nameHash);
                }
            }
        }

        public void PlayShoot()
        {
            AnimController.SetBool(_animatorIsShooting, true);
            AnimController.SetTrigger(_animatorTriggerShoot);
            PlayerSlot.PlayMuzzle();
            
            Player.Sound.PlayShoot();
        }

        public void PlayReload()
        {
            // Knives never play the reload animation or sound.
            if (!Player.Model.CurrentWeapon.IsKnife)
            {
                AnimController.SetTrigger(_animatorTriggerReload);
                
                Player.Sound.PlayReload();
            }
        }

        public void PlayTriggerGeneral(EventType evt)
        {
            // Only the four listed event types map to a trigger, and UpdateEvent passes only those
            // types here.
            int nameHash = 0;
            switch (evt)
            {
                case EventType.EventStartChange:
                    nameHash = _animatorTriggerStartChange;
                    break;
                case EventType.EventEndChange:
                    nameHash = _animatorTriggerEndChange;
                    break;
                case EventType.EventStartThrow:
                    nameHash = _animatorTriggerStartThrow;
                    break;
                
                case EventType.EventCancelExplosive:
                    nameHash = _animatorTriggerCancelExplosive;
                    break;
            }

            AnimController.SetTrigger(nameHash);
        }

        private void UpdateEvent()
        {
            // Events replay in the order they were queued, and the whole queue is cleared
            // afterwards.
            foreach (var evt in _eventList)
            {
                EventType type = evt.Type;
                switch (type)
                {
                    case EventType.EventShoot:
                        PlayShoot();
                        break;
                    
                    case EventType.EventReload:
                        PlayReload();
                        break;
                    
                    case EventType.EventHit:
                        var evtHit = (EventHit)evt;
                        PlayHit(evtHit.IsHead, evtHit.HitDegree, evtHit.WeaponSubType);
                        Player.Info.PlayHit();

                        var match = MatchController.Instance;
                        // The camera shakes only when it is focused on this player, and the hit
                        // blinker is optional.
                        if (match.Cam.IsFocusPlayer(Player))
                        {
                            match.Cam.Shake();
                        }

                        if (PlayerHitBlinker != null)
                        {
                            PlayerHitBlinker.Play();
                        }
                        break;
                    
                    case EventType.EventDead:
                        // Death plays the death animation and hides the bomb if the player was
                        // carrying one, matching EndGame's handling.
                        PlayDead();
                        
                        if (Player.Model.HaveBomb)
                        {
                            PlayerSlot.BombSetActive(false);
                        }
                        break;
                    
                    case EventType.EventStartChange:
                    case EventType.EventEndChange:
                    case EventType.EventStartThrow:
                    case EventType.EventCancelExplosive:
                        PlayTriggerGeneral(evt.Type);
                        break;
                }
            }
            
            _eventList.Clear();
        }
        
        public void TempSwitchSkinExplosve(string weaponID)
        {
            // Forwards to the slot's temporary explosive skin; TempRevertSkin undoes it.
            PlayerSlot.TempSwitchSkinExplosive(weaponID);
        }
        
        public void TempRevertSkin()
        {
            PlayerSlot.TempRevertSkin();
        }
    }
}
