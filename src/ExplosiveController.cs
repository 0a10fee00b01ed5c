/*
 * Drives a thrown explosive from launch to detonation. The static ThrowExplosive gets a controller
 * from the match view, attaches a pooled projectile model, starts the throw and adds the
 * controller to the match's LiveExplosives. Throw precomputes two trajectories as fixed per-tick
 * steps: an arc from just ahead of the thrower to the target, then a bounce reflected off the
 * floor and moved along the navmesh. MatchUpdate applies one step per tick and adds gravity to the
 * vertical part; once the arc ends it counts ExplodeTime before damaging nearby opponents.
 * HideItem hands the object back to MatchPool, either at once or after a delay counted in Update.
 */
using UnityEngine;

namespace TELVILIO
{
	public class ExplosiveController : MonoBehaviour
	{
		#region Constants

		/// <summary>
		/// Gravity multiplier applied to UtilMatch.GetGravity on every trajectory tick. HideItem
		/// also uses it as the delay in seconds before the object is pooled.
		/// </summary>
		private const float                     GravityMod = 2.5f;
		/// <summary>
		/// Seconds, counted in match ticks, between the end of the first arc and Explode.
		/// </summary>
		private const float                     ExplodeTime = 0.5f;

		#endregion

		#region Components

		public Transform                        ExplosiveContainer;
		public AudioSource                      SoundSource;
		public GameObject                       RingObject;

		#endregion

		#region Data

		private GameObject                      _explosiveObject;

		private PlayerController                _thrower;

		private PlayerModel.PlayerWeapon        _explosiveData;

		private float                           _explosionCount;
		
		private Vector3                         _startPosition;
		private Vector3                         _endPosition;
		
		/// <summary>
		/// Ticks left in the first arc. MatchUpdate post-decrements it, so it reaches -1 on the
		/// tick after the arc, and that negative value starts the explosion timer.
		/// </summary>
		private int                             _throwFirstSequence;
		private Vector3                         _throwFirstMovement;
		
		private int                             _throwSecondSequence;
		private Vector3                         _throwSecondMovement;

		private string                          _weaponID;
		private float							_destroyCount;

		#endregion

		#region Property

		public bool Live
		{
			get;
			private set;
		}

		#endregion

		#region Public Static Method


		public static void ThrowExplosive(PlayerModel.PlayerWeapon explosive, PlayerController player, Vector3 target)
		{
			MatchController controller = MatchController.Instance;
			// SetItem must run before Throw, because Throw activates the model that SetItem
			// attaches.
			ExplosiveController explosiveController = controller.View.GenerateExplosiveControl();

			explosiveController.SetItem(explosive.WeaponID, controller);
			explosiveController.Throw(explosive, player, target);

			controller.LiveExplosives.Add(explosiveController);
		}

		#endregion

		#region MonoBehaviour

		private void Update()
		{
			// A _destroyCount of exactly zero means no pool return is pending; Throw resets it to
			// zero.
			if (_destroyCount != 0f)
			{
				_destroyCount -= Time.deltaTime;

				if (_destroyCount <= 0f)
				{
					Destroy();
				}
			}
		}

		#endregion

		#region Handler

		private void Destroy()
		{
			// Gives the model and this controller back to MatchPool under the weapon ID stored by
			// SetItem.
			MatchPool.GetInstance().StoreExplosive(_weaponID, this, _explosiveObject);
		}

		public void SetItem(string weaponID, MatchController match)
		{
			_weaponID = weaponID;

			GameObject explosiveObject = match.AssetPool.GetExplosiveProjectile(weaponID);
			
			UtilGeneral.SetParent(explosiveObject, ExplosiveContainer);
			// This multiplies rather than sets the scale, so the model ends at twice whatever
			// scale it had when it came from the pool.
			explosiveObject.transform.localScale *= 2f;
			
			_explosiveObject = explosiveObject;
		}

		public void HideItem()
		{
			HideItem(false);
		}
		
		/// <summary>
		/// When isDestroyInstantly is false, the pool return waits 2.5 seconds. Update counts that
		/// delay in frame time, not in match ticks.
		/// </summary>
		public void HideItem(bool isDestroyInstantly)
		{
			RingObject.SetActive(false);
			_explosiveObject.SetActive(false);

			if (!isDestroyInstantly)
			{
				_destroyCount = GravityMod;
			}
			else
			{
				Destroy();
			}
		}

		
		#endregion

		#region Match Method


		public void Throw(PlayerModel.PlayerWeapon explosive, PlayerController player, Vector3 target)
		{
			_thrower = player;
			
			_explosiveData = explosive;
			
			_startPosition = player.MovePosition;
			_endPosition = target;
			
			_explosionCount = 0f;
			_destroyCount = 0f;
			
			Live = true;
			
			RingObject.SetActive(true);
			_explosiveObject.SetActive(true);

			float gravity = GravityMod * UtilMatch.GetGravity();

			// The launch point is moved 0.8 units horizontally toward the target and raised 1.3
			// units above the thrower's position.
			Vector3 startMrd = _endPosition - _startPosition;

			startMrd.y = 0f;
			startMrd = startMrd.normalized * 0.8f; // Offset
			startMrd.y = 1.3f;

			_startPosition += startMrd;

			Vector3 fullMvd = _endPosition - _startPosition;
			Vector3 xzMvd = fullMvd;
			xzMvd.y = 0f;

			float unitXZmvt = 0.45f;
			float totalXZmvt = xzMvd.magnitude;
			
			// The arc takes one tick per 0.45 units of horizontal distance, rounded up. For
			// example, 4.5 units gives 10 ticks of 0.45 units each.
			int countXZmvt = Mathf.CeilToInt(totalXZmvt / unitXZmvt);

			float yTotalmvt = fullMvd.y;
			// Starting vertical step is the average rise per tick, dy/N, minus half the gravity
			// gathered over N ticks. Because gravity is added after each step, the path bends into
			// an arc that ends near the target height.
			float yFmvt = yTotalmvt / countXZmvt - gravity * countXZmvt / 2;
			
			xzMvd = xzMvd.normalized * totalXZmvt;
			
			_throwFirstSequence = countXZmvt; // Throw count sequence
			_throwFirstMovement = xzMvd / countXZmvt; // Throw projectile movement
			_throwFirstMovement.y = yFmvt; // Throw projectile movement
			
			Vector3 throwMvt = _throwFirstMovement;
			// throwMvt approximates the step velocity at landing, after N gravity increments. It
			// is then reflected off the floor normal found under the target.
			throwMvt.y += countXZmvt * gravity;
			
			RaycastHit floorHit;
			UtilMatch.PhysicsFloorArea(_endPosition, out floorHit);
			Vector3 throwNrm = floorHit.normal;
			
			Vector3 torque = Vector3.Reflect(throwMvt, throwNrm); // Reflect to floor normal
			torque *= 0.25f; // Reduce power
			
			Vector3 torqueXZ = torque;
			torqueXZ.y = 0;
			float unitXZtrq = torqueXZ.magnitude;
			
			float unitYtrq = torque.y;
			
			// Bounce length in ticks is the time gravity needs to cancel and reverse the vertical
			// speed unitYtrq, that is 2v/-g rounded up.
			int countYtrq = Mathf.CeilToInt(2 * unitYtrq / -gravity);
			
			float totalXZtrq = unitXZtrq * countYtrq; // Hack, actually should simulate with gravity until y < 0
			
			Vector3 nextEnd = _endPosition;
			
			Vector3 torquePass = torqueXZ.normalized * totalXZtrq;
			
			// The bounce's horizontal distance is applied along the navmesh, so nextEnd is the
			// final resting point and may fall short of the full distance.
			UtilMatch.NavMeshMovePoint(ref nextEnd, torquePass);

			Vector3 finalMvd = nextEnd - _endPosition;
			Vector3 xzFinalMvd = finalMvd;
			
			xzFinalMvd.y = 0f;
			
			float xzFinalTotalmvt = xzFinalMvd.magnitude;
			
			float yFinalTotalmvt = finalMvd.y;
			
			float yInverseTorque = unitYtrq;
			
			// Solves v*t + g*t²/2 = dy for the bounce's tick count, using the root (-v - sqrt(v² +
			// 2g·dy))/g and rounding it up.
			int countInverseY = Mathf.CeilToInt((-yInverseTorque - Mathf.Sqrt(yInverseTorque * yInverseTorque + 2 * gravity * yFinalTotalmvt)) / gravity);
			
			xzFinalMvd = xzFinalMvd.normalized * xzFinalTotalmvt;
			
			_throwSecondSequence = countInverseY; // Throw count sequence
			_throwSecondMovement = xzFinalMvd / countInverseY; // Throw projectile movement
			_throwSecondMovement.y = yInverseTorque; // Throw projectile movement
			
			// The root object sits at the target while only ExplosiveContainer, which holds the
			// model, travels. The effect later spawns at _endPosition.
			base.transform.position = _endPosition;
			
			ExplosiveContainer.position = _startPosition;

			SoundSource.PlayOneShot(MatchController.Instance.AssetPool.GetSound(MatchPool.Sound.ExplosiveThrow));
		}

		public void MatchUpdate()
		{
			// The bounce sequence only advances once the first arc has run out.
			if (_throwFirstSequence-- > 0)
			{
				ExplosiveContainer.position += _throwFirstMovement;
				
				_throwFirstMovement.y += GravityMod * UtilMatch.GetGravity();
				
				if (_throwFirstSequence == 0)
				{
					SoundSource.PlayOneShot(MatchController.Instance.AssetPool.GetSound(MatchPool.Sound.ExplosiveFall));
				}
			}
			else if (_throwSecondSequence-- > 0)
			{
				ExplosiveContainer.position += _throwSecondMovement;
				
				_throwSecondMovement.y += GravityMod * UtilMatch.GetGravity();
				
				if (_throwSecondSequence == 0)
				{
					SoundSource.PlayOneShot(MatchController.Instance.AssetPool.GetSound(MatchPool.Sound.ExplosiveFall));
				}
			}

			
			// The explosion timer starts on the tick after the arc and runs while the bounce
			// continues. For example, with 0.1-second ticks, _explosionCount reaches ExplodeTime
			// five ticks later.
			if (_throwFirstSequence < 0)
			{
				_explosionCount += ConstMatch.SecondsPerTick;
				
				if (_explosionCount >= ExplodeTime)
				{
					Explode();
				}
			}
		}
		
		private void Explode()
		{
			// Only living players of the thrower's opposing team within 4 units horizontally of
			// the projectile's current position are hit.
			foreach (PlayerController player in _thrower.Team.OppTeam.PlayerList)
			{
				if (    !player.Model.IsDead()
					&&  UtilMatch.GetXZDistance(player.MovePosition, ExplosiveContainer.position) <= 4f)
				{
					player.ReactController.HEHit(_thrower, _explosiveData);
				}
			}
			
			MatchController match = MatchController.Instance;

			// In SkipMode the damage still applies, but no effect object or sound is produced.
			if (!match.SkipMode)
			{
				GameObject effectObject = match.AssetPool.GetExplosiveEffect(_explosiveData.EffectType);
				UtilGeneral.SetParent(effectObject, match.ExplosiveContainer);
				effectObject.transform.position = _endPosition;
			
				SoundSource.PlayOneShot(match.AssetPool.GetSound(MatchPool.Sound.ExplosiveExplode));
			}

			Live = false;
		}

		/// <summary>
		/// Editor gizmo that previews the remaining first-arc path by replaying the same per-tick
		/// steps from the current position.
		/// </summary>
		private void OnDrawGizmos()
			{
				if (ExplosiveContainer != null)
				{
					Gizmos.color = Color.green;
					
					Vector3 pos = ExplosiveContainer.position;
					Vector3 mvt = _throwFirstMovement;
					
					for (int i = _throwFirstSequence; i > 0; i--)
					{
						pos += mvt;
						mvt.y += GravityMod * UtilMatch.GetGravity();
						
						Gizmos.DrawSphere(pos, 0.3f);
					}
				}
			}

		#endregion
	}
}
