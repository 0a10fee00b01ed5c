/*
 * Moves one player each match tick as a state machine: idle, walking along nav-mesh corners,
 * jumping to a linked corner or as a battle hop, camping, a strafe pause, and a knock-back slide
 * on death. Callers set a route through MoveTo, MoveCamp, MoveRoute or the team variants.
 * MatchUpdate then advances the current state one step per UpdateInterval, updating MovePosition,
 * MoveDir and MoveSpeed, which is the distance covered per tick, and spreads footstep sound while
 * moving. PrepareGame must run first because it creates MoveSubStates. Leader and follower links
 * adjust speed to keep team spacing, and battle jump and strafe requests are flags consumed on the
 * next walking tick.
 */
namespace TELVILIO
{
	using UnityEngine;
	using System.Linq;
	using System.Collections.Generic;

	public class PlayerMoveController : PlayerSubController
	{
		public MovementState MoveState;
		public HashSet<MovementSubState> MoveSubStates;
		public Vector3 MovePosition;
		public float MoveSpeed;
		public float MoveDir;
		public MatchArea MoveArea = null;
		public GameObject MoveZone = null;

		public float DeadDir;
		public int DeadWeaponType;

		private Vector3[] _moveCorners;
		private int _moveCornerIdx;
		private float _moveBaseSpeed;
		private float _moveDist;

		private Vector3 _jumpTarget;
		private Vector3 _jumpMovement;
		private int _jumpSequence;
		private int _jumpDelay;

		private Vector3 _deadMovement;
		private int _deadSequence;

		private float _strafeDuration;

		private PlayerController _moveLeader;
		private PlayerController _moveFollower;

		private bool _triggerBattleJump;
		private bool _triggerBattleStrafe;

		private bool _endCamping;
		private SpotCamp _campTarget;

		public PlayerMoveController(PlayerController player) : base(player) {}

		public void PrepareGame()
		{
			MoveState			= MovementState.Idle;
			MoveSubStates		= new HashSet<MovementSubState>();
			MovePosition		= Vector3.zero;
			MoveSpeed			= 0.0f;
			MoveDir				= 0.0f;
			MoveArea			= null;
			MoveZone			= null;

			DeadDir				= 0.0f;
			DeadWeaponType		= 0;

			_moveCorners		= null;
			_moveCornerIdx		= 0;
			_moveBaseSpeed		= 0.0f;
			_moveDist			= 0.0f;
			_jumpTarget			= Vector3.zero;
			_jumpMovement		= Vector3.zero;
			_jumpSequence		= 0;
			_jumpDelay			= 0;
			_deadMovement		= Vector3.zero;
			_deadSequence		= 0;
			_strafeDuration		= 0.0f;
			_moveLeader			= null;
			_moveFollower		= null;
			_triggerBattleJump	= false;
			_triggerBattleStrafe= false;

			_endCamping			= false;
		}

		// --

		public bool		IsCamping					{ get{ return MoveState == MovementState.Camp; } }
		/// <summary>
		/// While jumping, the target is the corner being jumped to; otherwise it is the current
		/// position.
		/// </summary>
		public Vector3 	MoveTarget					{ get{ return MoveState == MovementState.Jump ? GetTargetCorner() : MovePosition; } }
		/// <summary>
		/// The camp spot is exposed both while walking toward it and while camping there.
		/// </summary>
		public SpotCamp CampTarget					{ get{ return ( MoveState == MovementState.Move && _endCamping ) ? _campTarget : ( MoveState == MovementState.Camp ? _campTarget : null ); } }

		// --

		public override void MatchUpdate()
		{
			bool triggerWalkSound = false;
			switch( MoveState )
			{
			case MovementState.Idle: break;
			case MovementState.Move: UpdateMove(); triggerWalkSound = true; break;
			case MovementState.Jump: UpdateJump(); triggerWalkSound = true; break;
			case MovementState.Camp: break;
			case MovementState.Strafe: UpdateStrafe(); triggerWalkSound = true; break;
			case MovementState.DeadImpact: UpdateDead(); break;
			}

			if( triggerWalkSound ) // Trigger footstep sound when moving
			{
				// Moving, jumping and strafing ticks spread footsteps over 6 units; idle, camping
				// and the death slide stay silent.
				float distance = 6.0f;
				Player.SpreadSound( distance, PlayerReactController.SoundType.Footstep );
			}
		}

		// --

		private void ResetMoveData()
		{
			// Base speed returns to 1, so callers wanting another speed set it after routing, as
			// MoveTo and the team moves do. _endCamping is cleared here as well.
			_moveBaseSpeed		= 1.0f;
			_moveLeader			= null;
			_moveFollower		= null;
			_triggerBattleJump	= false;
			_triggerBattleStrafe= false;
			_endCamping			= false;
		}

		public void MoveTo( Vector3 targetPos )
		{
			MoveTo( targetPos, 1.0f, true );
		}

		public void MoveTo( Vector3 targetPos, float speed )
		{
			MoveTo( targetPos, speed, true );
		}

		public void MoveTo( Vector3 targetPos, float speed, bool forceReroute )
		{
			MoveTo( targetPos, speed, forceReroute, MovementSubState.None );
		}

		public void MoveTo( Vector3 targetPos, float speed, bool forceReroute, MovementSubState subState )
		{
			// A new path is computed when forced, when not already walking or jumping, or when the
			// new target lies within 0.5 on the XZ plane of the current one. The path starts from
			// the current position.
			if( forceReroute || ( ( MoveState != MovementState.Move && MoveState != MovementState.Jump ) || UtilMatch.GetXZDistance( MoveTarget, targetPos ) < 0.5f ) )
			{
				Vector3[] routeCorners = UtilMatch.NavMeshGetCorners( MovePosition, targetPos, -1 );
				MoveRoute( routeCorners, 0.0f, subState );
				_moveBaseSpeed = speed;
			}
		}

		public void MoveCamp( SpotCamp camp, float routeSpeed )
		{
			// The chosen spot is the camp offset in a random direction by a random length up to
			// DistCampOffset, then moved along the nav mesh.
			Vector3 randomCamp = camp.transform.position;
			Vector3 randomVec = UtilMatch.GetRandomDirVector();

			float randomNoise = UtilRandom.Range( 0.0f, Player.Ability.DistCampOffset );
			randomVec = randomVec.normalized * randomNoise;
			
			UtilMatch.NavMeshMovePoint( ref randomCamp, randomVec );
			
			MoveTo( randomCamp , routeSpeed );
			
			// These are set after MoveTo because routing clears _endCamping; swapping the order
			// would end the walk in Idle instead of Camp.
			_campTarget = camp;
			_endCamping = true;
		}

		public void StopMove()
		{
			// Only walking and camping stop here; jumps, strafes and the death slide finish on
			// their own.
			if( MoveState == MovementState.Move || MoveState == MovementState.Camp )
			{
				ResetMoveData();
				MoveSpeed = 0.0f;
				MoveState = MovementState.Idle;
			}
		}

		public void DeadImpact( PlayerController killer, PlayerModel.PlayerWeapon weapon )
		{
			DeadWeaponType = weapon.WeaponType;
			// Mid-jump, the jump continues and only the facing is recorded; otherwise the body
			// slides away from the killer.
			if( MoveState == MovementState.Jump )
			{
				DeadDir = MoveDir;
			}
			else
			{
				MoveState = MovementState.DeadImpact;

				float 	impactForce;
				switch( weapon.WeaponType )
				{
				case 2 :
				case 4 :
				case 7 :
					impactForce = 4.0f;
					break;

				case 3 :
				case 5 :
				case 6 :
				default :
					impactForce = 1.0f;
					break;
				}
				
				Vector3 killerPos = killer.MovePosition;
				Vector3 victimPos = Player.MovePosition;
				Vector3 impactMovement = victimPos - killerPos;

				impactMovement.y = 0.0f;
				impactMovement = impactMovement.normalized * impactForce;

				Vector3 impactTarget = victimPos;
				UtilMatch.NavMeshMovePoint( ref impactTarget, impactMovement );

				// The push is measured after the nav-mesh clamp and split over ceil(0.5 /
				// UpdateInterval) ticks; an interval of 0.1 gives 5 ticks, so a 4-unit push moves
				// 0.8 per tick.
				impactMovement = impactTarget - victimPos;

				_deadSequence = Mathf.CeilToInt( 0.5f / UpdateInterval );
				_deadMovement = impactMovement / _deadSequence;

				DeadDir = UtilMatch.GetDegreeFromVector( impactMovement );
			}
		}

		public void SetBaseSpeed( float baseSpeedMod ) // Additive Base Speed
		{
			// The value replaces the current base speed until the next route resets it to 1.
			_moveBaseSpeed = baseSpeedMod;
		}

		public void TriggerBattleCrouch()
		{
			// Crouch is only taken while walking; UpdateMove then halves the speed.
			if( MoveState == MovementState.Move )
			{
				MoveSubStates.Add( MovementSubState.BattleCrouch );
			}
		}

		public void ReleaseBattleCrouch()
		{
			MoveSubStates.Remove( MovementSubState.BattleCrouch );
		}

		private void JumpTo( Vector3 targetCorner )
		{
			Vector3 movement = targetCorner - MovePosition;
			float height = movement.y;

			float jumpVelocity = 0.141f;

			float gravity = UtilMatch.GetGravity();

			// Counts the ticks needed to reach the target height by solving h = v t + g t squared
			// / 2 for t, with g negative, and taking the later root, so the arc rises and then
			// falls onto the corner.
			int sequenceNeed = Mathf.CeilToInt( ( -jumpVelocity - Mathf.Sqrt( ( jumpVelocity * jumpVelocity ) + 2.0f * gravity * height ) ) / gravity );

			MoveState = MovementState.Jump;
			_jumpTarget = targetCorner;
			_jumpSequence = sequenceNeed;
			// CeilToInt of 0.015 is 1, so one tick is spent at rest after landing.
			_jumpDelay = Mathf.CeilToInt( 0.015f );
			// Horizontal travel is split evenly across the ticks, while the vertical part starts
			// at the launch velocity and gains gravity each tick in UpdateJump.
			_jumpMovement = movement / _jumpSequence;
			_jumpMovement.y = jumpVelocity;
		}

		private void JumpBattle( float moveSpeed, Vector3 cornerTarget, float cornerDistance )
		{
			// The hop moves 1.8 times the per-tick walk speed under 1.5 times gravity, with a
			// launch velocity that peaks at height 1 and takes 2v / -g ticks to land on level
			// ground.
			moveSpeed *= 1.8f;

			float gravity = 1.5f * UtilMatch.GetGravity();
			float height = 1.0f;
			float velocity = Mathf.Sqrt( -2.0f * gravity * height );
			int sequenceGround = Mathf.CeilToInt( ( 2.0f * velocity ) / -gravity );
			float moveSpeedStep = cornerDistance / sequenceGround;

			Vector3 moveTarget = Vector3.zero;

			// If the corner is reachable in that many ticks, the hop lands on it; otherwise it
			// lands at the full hop distance toward the corner, snapped to the nav mesh within 5
			// units.
			if( moveSpeedStep <= moveSpeed )
			{
				MoveSpeed = moveSpeedStep;
				moveTarget = cornerTarget;
			}
			else
			{
				moveSpeedStep = moveSpeed;

				float jumpDistance 	= moveSpeedStep * sequenceGround;
					
				Vector3 targetDistVec = cornerTarget - MovePosition;
				targetDistVec.y = 0.0f;
				targetDistVec = targetDistVec.normalized * jumpDistance;
				
				moveTarget = MovePosition + targetDistVec;
					
				UtilMatch.NavMeshSample( ref moveTarget, 5.0f );
				
			}

			Vector3 movement = moveTarget - MovePosition;
			// If the landing height differs, the tick count is recomputed with the same formula
			// JumpTo uses.
			if( movement.y != 0.0f )
			{
				float jumpHeight = movement.y;
				sequenceGround = Mathf.CeilToInt( ( -velocity - Mathf.Sqrt( ( velocity * velocity ) + 2.0f * gravity * jumpHeight ) ) / gravity ) ;
			}


			MoveState		= MovementState.Jump;
			MoveSubStates.Add( MovementSubState.BattleJump );
			// UpdateJump recomputes MoveSpeed from the actual displacement, so it is zeroed here.
			MoveSpeed		= 0.0f;
			_jumpTarget		= moveTarget;
			_jumpSequence	= sequenceGround;
			_jumpDelay		= 0;
			_jumpMovement	= movement / sequenceGround;			
			_jumpMovement.y	= velocity;

		}

		private void StrafeBattle()
		{
			MoveState = MovementState.Strafe;
			_strafeDuration = 1.0f;
		}

		public void MoveRoute( IEnumerable<Vector3> routeCorners, float targetDist )
		{
			MoveRoute( routeCorners, targetDist, MovementSubState.None );
		}

		public void MoveRoute( IEnumerable<Vector3> routeCorners, float targetDist, MovementSubState subState )
		{
			ResetMoveData();

			// Mid-jump, the state stays Jump and the jump start is placed first, so GetJumpStart
			// and GetTargetCorner remain valid with the index at 1.
			if( MoveState == MovementState.Jump )
			{
				List<Vector3> corners = routeCorners.ToList();
				corners.Insert( 0, GetJumpStart() );
				_moveCorners = corners.ToArray();
			}
			else
			{
				MoveState = MovementState.Move;
				_moveCorners = routeCorners.ToArray();
			}

			_moveDist = targetDist;
			// Corner 0 is treated as the start point, so walking heads for corner 1.
			_moveCornerIdx = 1;

			if( subState != MovementSubState.None )
			{
				MoveSubStates.Add( subState );
			}
			else
			{
				// Without a sub state, only the MoveReroute flag is dropped; crouch and battle
				// jump flags stay.
				MoveSubStates.Remove( MovementSubState.MoveReroute );
			}
		}

		public void MoveAsLead( List<Vector3> teamRoute, float targetDist, float routeSpeed )
		{
			List<Vector3> routeCorners = new List<Vector3>( teamRoute );
			// The shared route is rebased so that it begins at where this player is currently
			// headed.
			routeCorners[0] = MoveTarget;
			MoveRoute( routeCorners, targetDist );
			_moveBaseSpeed = routeSpeed;
		}

		public void MoveAsFollower( List<Vector3> teamRoute, float targetDist, PlayerController leader, float routeSpeed )
		{
			List<Vector3> routeCorners = new List<Vector3>( teamRoute );
			routeCorners[0] = MoveTarget;
			UtilMatch.ShiftCorners( ref routeCorners );

			MoveRoute( routeCorners, targetDist );
			_moveLeader = leader;
			// Registering with the leader lets the leader slow down when this player falls behind.
			_moveLeader.MoveController.SetFollower( Player );
			_moveBaseSpeed = routeSpeed;
		}

		public void SetFollower( PlayerController follower )
		{
			_moveFollower = follower;
		}

		public bool IsCurrentTarget( Vector3 target )
		{
			return _moveCorners != null && target == _moveCorners.Last();
		}

		public float GetDistLeft()
		{
			float distLeft = 0.0f;
			// Sums the distance to the next corner and the remaining segments, and is 0 once past
			// the end; a position at the origin with corners (3,0,4) and (3,0,10) gives 5 + 6 =
			// 11.
			if( _moveCornerIdx < _moveCorners.Length )
			{
				distLeft += Vector3.Distance( MovePosition, _moveCorners[ _moveCornerIdx ] );
				for( int ci = _moveCornerIdx + 1; ci < _moveCorners.Length; ci++ )
				{
					distLeft += Vector3.Distance( _moveCorners[ ci - 1 ], _moveCorners[ ci ] );
				}
			}
			return distLeft;
		}

		public float GetNextCornerDist()
		{
			if( _moveCornerIdx < _moveCorners.Length )
			{
				Vector3 nextCorner = _moveCorners[ _moveCornerIdx ];
				return Vector3.Distance( MovePosition, nextCorner );
			}
			return 0.0f;
		}

		public Vector3 GetJumpStart()
		{
			// Requires an index of at least 1, which MoveRoute guarantees.
			return _moveCorners[ _moveCornerIdx - 1 ];
		}

		public Vector3 GetTargetCorner()
		{
			return _moveCorners[ _moveCornerIdx ];
		}

		public void TriggerBattleJump()
		{
			_triggerBattleJump = true;
		}

		public void TriggerBattleStrafe()
		{
			_triggerBattleStrafe = true;
		}

		// ----

		private void UpdateMove()
		{
			// A zero base speed or a locked position freezes the player without leaving the Move
			// state.
			if( _moveBaseSpeed <= 0.0f || Player.IsPositionLocked )
			{
				MoveSpeed = 0.0f;
				return;
			}

			// Check Team Configuration ----------------------------------
			float spacingModifier = 1.0f;
			float distanceSpacing;
			
			if( _moveLeader != null ) // player in front
			{
				// Closer than 2 units behind the leader slows to 0.6, and farther than 3 speeds up
				// to 1.1.
				distanceSpacing = UtilMatch.GetFrontDistance( MoveDir, MovePosition, _moveLeader.MovePosition );
				if( distanceSpacing < 2.0f )
				{
					spacingModifier = 0.6f;
				}
				else if( distanceSpacing > 3.0f )
				{
					spacingModifier = 1.1f;
				}
			}

			float distanceTemp;

			// The follower check applies only when the leader check left spacing unchanged; a
			// follower more than 5 units behind cuts speed to 0.2.
			if( spacingModifier == 1.0f && _moveFollower != null ) // player in the back
			{
				distanceTemp = - UtilMatch.GetFrontDistance( MoveDir, MovePosition, _moveFollower.MovePosition );
				if( distanceTemp > 5.0f )
				{
					spacingModifier = 0.2f;
				}
			}

			float weaponMoveModifier = 1 + Player.Model.CurrentWeapon.MoveBoost / 100f;
			float moveAdjust = Player.Ability.ModMoveSpeedStat * Player.Ability.ModMoveSpeedTrait;
			// This is the distance per tick; MoveBoost -10, for example, multiplies it by 0.9.
			MoveSpeed = _moveBaseSpeed * spacingModifier * weaponMoveModifier * moveAdjust * UpdateInterval * ConstMatch.BaseMoveSpeed;

			// Crouch takes precedence and halves speed. A reroute moves at 0.8 only while a player
			// in BattleTagKey has this player in sight, and otherwise stands still.
			if     ( MoveSubStates.Contains( MovementSubState.BattleCrouch ) ) { MoveSpeed *= 0.5f; }
			else if( MoveSubStates.Contains( MovementSubState.MoveReroute ) )
			{
				bool battleSense = false;
				foreach( PlayerController player in Player.Team.BattleTagKey )
				{
					if( player.IsInSight( Player ) )
					{
						battleSense = true;
						break;
					}
				}

				if( battleSense ) { MoveSpeed *= 0.8f; }
				else              { MoveSpeed *= 0.0f; }
			}



			// Move Start

			Vector3 cornerTarget = _moveCorners[ _moveCornerIdx ];
			float cornerDistance = UtilMatch.GetXZDistance( MovePosition, cornerTarget );

			// Battle triggers are consumed only on a walking tick, so requests made in other
			// states wait until walking resumes.
			if( _triggerBattleJump )
			{
				_triggerBattleJump = false;
				JumpBattle( MoveSpeed, cornerTarget, cornerDistance );
				return;
			}

			if( _triggerBattleStrafe )
			{
				_triggerBattleStrafe = false;
				StrafeBattle();
				return;
			}

			Vector3 movementTarget;

			// Overshooting snaps exactly onto the corner so the equality check below detects
			// arrival; shorter steps are adjusted by physics.
			if( MoveSpeed > cornerDistance )
			{
				movementTarget = cornerTarget;
				MoveArea = UtilMatch.PhysicsFloorArea( movementTarget );
				MoveZone = UtilMatch.PhysicsFloorZone( movementTarget );
			}
			else
			{
				movementTarget = UtilMatch.CalculateSimpleMove( MovePosition, cornerTarget, MoveSpeed );
				MoveArea = UtilMatch.PhysicsAdjust( ref movementTarget );
				MoveZone = UtilMatch.PhysicsFloorZone( movementTarget );
			}

			MoveDir = UtilMatch.GetDegreeFromVector( movementTarget - MovePosition );
			MovePosition = movementTarget;

			// On arrival the index advances, and a jump link to the next corner switches to Jump.
			if( movementTarget == cornerTarget )
			{
				_moveCornerIdx++;
				if( _moveCornerIdx < _moveCorners.Length )
				{
					Vector3 target = _moveCorners[ _moveCornerIdx ];
					if( UtilMatch.IsJumpLink( cornerTarget, target ) )
						JumpTo( target );
				}
			}

			// On the last corner the move ends early once within _moveDist, measured in 3D; past
			// the end, it always ends.
			if( _moveCornerIdx == _moveCorners.Length - 1 )
			{
				float finalDist = Vector3.Distance( MovePosition, _moveCorners[ _moveCornerIdx ] );
				if( finalDist < _moveDist ) EndMove();
			}
			else if( _moveCornerIdx >= _moveCorners.Length )
			{
				EndMove();
			}
		}

		private void EndMove()
		{
			MoveSpeed = 0.0f;

			// A walk started by MoveCamp ends in Camp.
			if( _endCamping )
				MoveState = MovementState.Camp;
			else
				MoveState = MovementState.Idle;
		}

		private void UpdateJump()
		{
			Vector3 movementTarget = MovePosition;

			// Post-decrement counts the ticks down, and the last tick snaps exactly onto the
			// target; after that the delay ticks run before walking resumes.
			if( _jumpSequence-- > 0 )
			{
				if( _jumpSequence > 0 )
				{
					MovePosition += _jumpMovement;
					if( MoveSubStates.Contains( MovementSubState.BattleJump ) )
					{
						// Battle hops fall with the same 1.5x gravity JumpBattle planned with.
						_jumpMovement.y += 1.5f * UtilMatch.GetGravity();
					}
					else
					{
						_jumpMovement.y += UtilMatch.GetGravity();
					}
				}
				else
				{
					MovePosition = _jumpTarget;
				}
			}
			else
			{
				if( _jumpDelay-- <= 0 )
				{
					MoveState = MovementState.Move;
					MoveSubStates.Remove( MovementSubState.BattleJump );
				}
			}

			if( movementTarget != MovePosition )
			{
				Vector3 movementVector = MovePosition - movementTarget;
				MoveDir = UtilMatch.GetDegreeFromVector( movementVector );
				// Speed is the real displacement this tick, vertical part included.
				MoveSpeed = movementVector.magnitude;
			}
			else
			{
				MoveSpeed = 0.0f;
			}
		}

		private void UpdateDead()
		{
			Vector3 movementTarget = MovePosition;

			// After the slide ticks run out, the state switches to Move.
			if( _deadSequence-- > 0 )	MovePosition += _deadMovement;
			else						MoveState = MovementState.Move;

			if( movementTarget != MovePosition )
			{
				Vector3 movementVector = MovePosition - movementTarget;
				MoveSpeed = movementVector.magnitude;
			}
			else
			{
				MoveSpeed = 0.0f;
			}
		}

		private void UpdateStrafe()
		{
			// Holds still for one second of match time, which is 10 ticks at an interval of 0.1,
			// then resumes walking.
			_strafeDuration -= UpdateInterval;
			if( _strafeDuration <= 0.0f )
			{
				MoveState = MovementState.Move;
			}
			MoveSpeed = 0.0f;
		}

		public Vector3 GetMoveVector( bool next )
		{
			// The next segment needs a corner after the current one; otherwise the segment just
			// walked is returned.
			return next ? _moveCorners[_moveCornerIdx + 1] - _moveCorners[_moveCornerIdx] : _moveCorners[_moveCornerIdx] - _moveCorners[_moveCornerIdx - 1];
		}

		public bool IsLastCorner()
		{
			// True on the last corner and after passing it.
			return ( _moveCornerIdx >= _moveCorners.Length - 1 );
		}

		public enum MovementState
		{
			Idle = 0, 
			Move,
			Jump,
			Camp,
			Strafe,
			DeadImpact,
		}

		public enum MovementSubState
		{
			None = 0,
			BattleJump,
			BattleCrouch,
			MoveReroute,
		}
	}
}
