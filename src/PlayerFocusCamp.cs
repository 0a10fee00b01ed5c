using UnityEngine;
namespace TELVILIO
{
    // player focus behaviour for playing camping spot logic
    public class PlayerFocusCamp : PlayerFocusBase
    {
        // camping spot monitor
        private SpotCamp _campSpot;
        // camp cancel decision
        private float _campCancelCountdown;
        // camp started flag
        private bool _campStarted;
        // camp behaviour decision
        private float _campFacingCount;
        // camp switch between left and right side of camp
        private bool _campLeftSeq;

        // constructor
        public PlayerFocusCamp(SpotCamp campSpot)
        {
            _campSpot = campSpot;
            _campStarted = false;
            // Random first side so camping players do not all sweep the same way.
            _campLeftSeq = UtilRandom.Range(0, 2) == 0;
        }

        // init method
        public override void Init(PlayerController player)
        {
            // Base Init must run first, because SetCampDuration reads Player.
            base.Init(player);
            // set camp facing
            SetCampDuration();

            // camp cancel delay
            float durMin = player.TacticValue.ValueCampDurationMin;
            float durMax = player.TacticValue.ValueCampDurationMax;
            _campCancelCountdown = UtilRandom.Range(durMin, durMax);
        }

        // set camp duration for camp security
        private void SetCampDuration()
        {
            // TimeCampCycle is zero or negative, shortening the pause for high awareness; the
            // floor keeps each pause at least 0.5 seconds, e.g. 1.0 - 2.0 becomes 0.5.
            float dur = Mathf.Max(0.5f, UtilRandom.Range(0.5f, 4f) + Player.Ability.TimeCampCycle);
            _campFacingCount = dur;
        }

        // get camp direction
        private float GetTargetDirection()
        {
            // current dir
            float ideal = _campSpot.CampDirection;
            float targetY;

            // normalize direction
            if (_campLeftSeq)
            {
                float dirLMax = _campSpot.CampDirection + _campSpot.CampMaxLeft;
                // Picks a random yaw between the camp direction and the left or right limit,
                // alternating sides on each call.
                targetY = UtilRandom.Range(dirLMax, ideal);
            }
            else
            {
                float dirRMax = _campSpot.CampDirection + _campSpot.CampMaxRight;
                targetY = UtilRandom.Range(ideal, dirRMax);
            }

            _campLeftSeq = !_campLeftSeq;

            return targetY;
        }

        // match update
        public override void MatchUpdate()
        {
            // process camp state update
            // still camping if player in camp state
            if (!_campStarted && Player.MoveController.MoveState == PlayerMoveController.MovementState.Camp)
            {
                // Camp checks only begin after the move controller first reaches the camp state,
                // so walking to the spot is not treated as leaving it.
                _campStarted = true;
            }
            // not safe to camp, cancel camp
            if (_campStarted)
            {
                // Leaving the camp state or losing camp facing ends the focus.
                if (Player.MoveController.MoveState != PlayerMoveController.MovementState.Camp ||
                    !Player.FaceController.IsCampFacing)
                {
                    Player.ClearFocus();
                    return;
                }
            }

            // automatic camping decision
            if (_campStarted)
            {
                // decision to stay
                if (_campCancelCountdown > 0f)
                {
                    // When the countdown expires the stay decision is rolled once; a stayer keeps
                    // camping with no further roll.
                    _campCancelCountdown -= ConstMatch.SecondsPerTick;
                    if (_campCancelCountdown <= 0)
                    {
                        // check condition
                        float campChance = Player.Ability.ChanceCampStay * (1f - Player.TacticValue.ChanceCampSplit);
                        // cancel action
                        if (UtilRandom.Range(0f, 1f) > campChance)
                        {
                            // end focus
                            Player.ClearFocus();
                            // split
                            Player.Team.SplitSkirmish(Player);
                            // ClearFocus is called before the team split, and the return stops use
                            // of this focus afterwards.
                            return;
                        }
                    }
                }

                // process only for security camping
                if (Player.FaceController.Mode == PlayerFacingController.FacingMode.CampSecurity)
                {
                    PlayerFacingController facingCon = Player.FaceController;
                    // check if safe to do camping behaviour
                    if (facingCon.FacingYTarget == facingCon.FacingYDir)
                    {
                        // The pause only counts down while the facing has reached its target, so a
                        // sweep in progress is never interrupted.
                        _campFacingCount -= ConstMatch.SecondsPerTick;
                        if (_campFacingCount <= 0)
                        {
                            // automatic set hold on camping spot
                            float targetY = GetTargetDirection();
                            // facing behaviour
                            float speed = 320f;
                            // action
                            facingCon.SetFacing(targetY, speed);
                            // duration
                            SetCampDuration();
                        }
                    }
                }
            }
        }
    }
}
