/*
 * Runs one player's combat and bomb actions as a state machine that is advanced once per tick.
 * ActState holds the top-level action, and SubActState holds the step within aiming, end-of-battle
 * or random fire. The Act methods request actions: CheckAction queues a request in DelayedActState
 * while the current action must finish, and MatchUpdate starts the queued action once the player
 * is Idle or between sub-steps. The ShootDelay and BombDelay helpers load countdowns, which the
 * Update methods reduce by UpdateInterval each tick. PrepareGame resets all of this state.
 */
using System.Linq;
using UnityEngine;

namespace TELVILIO {
	public class PlayerActionController : PlayerSubController {

		/// <summary>
		/// ActionState None is only left by an Act call, because MatchUpdate has no case for it.
		/// </summary>
		public enum ActionState {
			None,
			Idle,
			Aim,
			Bomb,
			Defuse,
			EndBattle,
			RandomShoot
		}

		/// <summary>
		/// SubActionState None means the current action is free to choose its next step or take a
		/// queued action.
		/// </summary>
		public enum SubActionState {
			None,
			Shoot,
			ReloadExtra,
			ReloadProcess,
			Change,
			ThrowExplosive
		}

		public ActionState ActState;
		public SubActionState SubActState;
		/// <summary>
		/// Holds the action queued by CheckAction; a later request overwrites an earlier one, and
		/// None means nothing is queued.
		/// </summary>
		public ActionState DelayedActState;

		/// <summary>
		/// DelayedShootTarget is used when a queued Aim starts, while ShootTargetNext replaces
		/// ShootTarget only when EndShoot finishes the current shot.
		/// </summary>
		public PlayerController DelayedShootTarget;
		public PlayerController ShootTarget;
		public PlayerController ShootTargetNext;

		/// <summary>
		/// These pending requests are read by UpdateShoot only in the None sub-state, in this
		/// priority: weapon change, then throw, then forced reload.
		/// </summary>
		public bool ShootForceReload;
		public PlayerModel.WeaponType ShootChangeWeapon;
		public bool ShootThrowExplosive;
		public PlayerModel.PlayerWeapon ShootThrowData;

		/// <summary>
		/// Counts seconds spent in the Shoot sub-state with non-knife weapons, and carries over
		/// between shots that follow each other; ShootDelayFire can push it below zero.
		/// </summary>
		public float ShootConsecutiveShoot;

		public float ShootAimCountdown;
		public float ShootFireCountdown;
		public float ShootReloadExtraCountdown;
		public float ShootReloadCountdown;
		/// <summary>
		/// Keeps the starting reload time so that GetReloadPercentage can measure progress against
		/// it.
		/// </summary>
		public float ShootReloadMax;
		public float ShootChangeCountdown;
		public float ShootThrowCountdown;
		/// <summary>
		/// A throw has two phases: ShootThrowCountdown runs until release, then ShootThrowAfter
		/// runs as recovery.
		/// </summary>
		public float ShootThrowAfter;
		/// <summary>
		/// This buff is used up by the next knife hit and is cleared by a change to any weapon
		/// other than the knife.
		/// </summary>
		public bool ShootBackstabBuff;

		public float BombPlaceCountdown;
		public float BombDefuseCountdown;

        public PlayerActionController(PlayerController player) : base(player) {
		}

		/// <summary>
		/// Leaves ActState at None, so MatchUpdate does nothing until an Act method is called.
		/// </summary>
		public void PrepareGame() {
			ActState = ActionState.None;
			SubActState = SubActionState.None;
			DelayedActState = ActionState.None;
			DelayedShootTarget = null;
			ShootTarget = null;
			ShootTargetNext = null;
			ShootForceReload = false;
			ShootChangeWeapon = PlayerModel.WeaponType.None;
			ShootThrowExplosive = false;
			ShootThrowData = null;

			ShootConsecutiveShoot = 0;

			ShootAimCountdown = 0;
			ShootFireCountdown = 0;
			ShootReloadExtraCountdown = 0;
			ShootReloadCountdown = 0;
			ShootReloadMax = 0;
			ShootChangeCountdown = 0;
			ShootThrowCountdown = 0;
			ShootThrowAfter = 0;
			ShootBackstabBuff = false;

			BombPlaceCountdown = 0;
			BombDefuseCountdown = 0;
		}

		public bool IsShooting {
			get { return SubActState == SubActionState.Shoot; }
		}

		public bool IsReloading {
			get { return SubActState == SubActionState.ReloadProcess || SubActState == SubActionState.ReloadExtra; }
		}

		/// <summary>
		/// The player counts as idle only when no queued action is waiting as well.
		/// </summary>
		public bool IsIdle {
			get { return ActState == ActionState.Idle && DelayedActState == ActionState.None; }
		}

		PlayerModel Model {
			get { return Player.Model; }
		}

		/// <summary>
		/// Gives the fraction of the reload that has elapsed; for example, with ShootReloadMax 2
		/// and 0.5 seconds left, the result is 0.75.
		/// </summary>
		public float GetReloadPercentage() {
			return (ShootReloadMax - ShootReloadCountdown) / ShootReloadMax;
		}
		
		/// <summary>
		/// Returns true and queues nextAction when the current action differs and cannot be
		/// interrupted: Bomb, Defuse, EndBattle, RandomShoot, or Aim in the middle of a sub-step.
		/// Callers return at once when it is true. When it returns false (same action, Idle, or Aim
		/// with no sub-step), the caller switches immediately.
		/// </summary>
		public bool CheckAction(ActionState nextAction) {
			if (ActState != nextAction) {
				if (ActState == ActionState.Bomb ||
					ActState == ActionState.Defuse ||
					ActState == ActionState.EndBattle ||
					ActState == ActionState.RandomShoot ||
					(ActState == ActionState.Aim && SubActState != SubActionState.None)) {

					DelayedActState = nextAction;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// A random-fire action stays in effect until another action is queued, because
		/// UpdateRandomShoot has no other exit.
		/// </summary>
		public void ActRandomShoot() {
			if (CheckAction(ActionState.RandomShoot)) {
				return;
			}
			ActState = ActionState.RandomShoot;
		}

		public void ActEndBattle() {
			if (CheckAction(ActionState.EndBattle)) {
				return;
			}
			ActState = ActionState.EndBattle;
		}

		/// <summary>
		/// A new aim resets the timers, keeps any pending weapon change and starts the aim delay.
		/// When already aiming at a different target, the new target waits until the current shot
		/// ends, or it is applied now. The aim delay restarts only in the None sub-state, because
		/// reload and weapon change set it when they end.
		/// </summary>
		public void ActShoot(PlayerController target) {
			if (CheckAction(ActionState.Aim)) {
				DelayedShootTarget = target;
				return;
			}
			if (ActState != ActionState.Aim) {
				ActState = ActionState.Aim;
				SubActState = SubActionState.None;
				ResetActAim();
				ShootTarget = target;
				ShootConsecutiveShoot = 0;
				ShootDelayAim();
			} else {
				if (ShootTarget != target) {
					if (SubActState == SubActionState.Shoot) {
						ShootTargetNext = target;
					} else {
						ShootTarget = target;
						if (SubActState == SubActionState.None) {
							ShootDelayAim();
						}
					}
					// This request is ignored unless an available weapon exists, as checked by
					// SubActChangeWeapon.
					SubActChangeWeapon(PlayerModel.WeaponType.Available);
				}
			}
		}

		/// <summary>
		/// ResetActData also drops a pending weapon change, so no aim leftovers survive into
		/// planting.
		/// </summary>
		public void ActPlaceBomb() {
            if (CheckAction(ActionState.Bomb)) {
                return;
            }
            BaseExtendScreen<MatchScreen>.GetInstance().ShowPlantProgress(Player);
            BaseExtendScreen<MatchScreen>.GetInstance().PlaySFX(MatchPool.Sound.BombPlanting);
            ActState = ActionState.Bomb;
			ResetActData();
			BombDelayPlacement();
		}

		public void ActDefuseBomb() {
            if (CheckAction(ActionState.Defuse)) {
                return;
            }
            BaseExtendScreen<MatchScreen>.GetInstance().ShowDefuseProgress(Player);
            ActState = ActionState.Defuse;
			ResetActData();
			BombDelayDefuse();

			// The break alerts at most one opponent: the first living one found in the same move
			// area.
			foreach (PlayerController p in Player.Team.OppTeam.PlayerList) {
				if (!p.Model.IsDead() && Player.MoveArea == p.MoveArea) {
					p.SoundDetect(Player);
					break;
				}
			}
		}

		public void ActStop() {
			if (CheckAction(ActionState.Idle)) {
				return;
			}
			ActState = ActionState.Idle;
			ResetActData();
		}

		public void SubActForceReload() {
			ShootForceReload = true;
		}

		/// <summary>
		/// The request is dropped silently when the model reports the weapon type as unavailable.
		/// </summary>
		public void SubActChangeWeapon(PlayerModel.WeaponType type) {
			if (Model.IsWeaponAvailable(type)) {
				ShootChangeWeapon = type;
			}
		}

		public void SubActThrowExplosive(PlayerModel.PlayerWeapon explosive) {
			ShootThrowExplosive = true;
			ShootThrowData = explosive;
		}

		/// <summary>
		/// ActState is set to Idle first so that the Act call below passes CheckAction and starts
		/// the queued action immediately. The queue is cleared afterwards so the action does not
		/// run again.
		/// </summary>
		private void ExecuteDelayedState() {
			ActState = ActionState.Idle;
			switch (DelayedActState) {
				case ActionState.Idle:
					break;
				case ActionState.Aim:
					ActShoot(DelayedShootTarget);
					break;
				case ActionState.Bomb:
					ActPlaceBomb();
					break;
				case ActionState.Defuse:
					ActDefuseBomb();
					break;
				case ActionState.EndBattle:
					ActEndBattle();
					break;
				case ActionState.RandomShoot:
					ActRandomShoot();
					break;
			}
			DelayedActState = ActionState.None;
		}

		/// <summary>
		/// Differs from ResetActAim only in also clearing ShootChangeWeapon.
		/// </summary>
		private void ResetActData() {
			ResetActAim();
			ShootChangeWeapon = PlayerModel.WeaponType.None;
		}

		/// <summary>
		/// Throw countdowns and ShootReloadMax are not reset here.
		/// </summary>
		private void ResetActAim() {
			ShootAimCountdown = 0;
			ShootFireCountdown = 0;
			ShootReloadExtraCountdown = 0;
			ShootReloadCountdown = 0;
			ShootChangeCountdown = 0;
			ShootForceReload = false;
			ShootThrowExplosive = false;
			ShootThrowData = null;

			BombPlaceCountdown = 0;
			BombDefuseCountdown = 0;
		}

		/// <summary>
		/// While aiming, a queued action is taken only in the None sub-state, so a shot, reload,
		/// change or throw that has started always completes first.
		/// </summary>
		public override void MatchUpdate() {
			switch (ActState) {
				case ActionState.Idle:
					if (DelayedActState != ActionState.None) {
						ExecuteDelayedState();
					}
					break;
				case ActionState.Aim:
					if (DelayedActState != ActionState.None && SubActState == SubActionState.None) {
						ExecuteDelayedState();
					} else {
						UpdateShoot();
					}
					break;
				case ActionState.Bomb:
					UpdatePlaceBomb();
					break;
				case ActionState.Defuse:
					UpdateDefuseBomb();
					break;
				case ActionState.EndBattle:
					UpdateEndBattle();
					break;
				case ActionState.RandomShoot:
					UpdateRandomShoot();
					break;
			}
		}

		/// <summary>
		/// A knife strikes without aim delay. Other weapons wait TimeAim plus 10% of FireRate; for
		/// example, TimeAim 0.3 and FireRate 0.1 give 0.31 seconds.
		/// </summary>
		private void ShootDelayAim() {
			if (Model.CurrentWeapon.IsKnife) {
				ShootAimCountdown = 0;
			} else {
				ShootAimCountdown = Player.Ability.TimeAim + 0.1f * Model.CurrentWeapon.FireRate;
			}
		}

		/// <summary>
		/// After TimeShootNormal seconds of firing, a pause of TimeShootDelay is added, and the
		/// counter is set to minus that pause. For example, with a limit of 1 and a delay of 0.5,
		/// the next pause comes only after 1.5 more seconds of firing.
		/// </summary>
		private void ShootDelayFire() {
			ShootFireCountdown = Model.CurrentWeapon.FireRate;
			if (ShootConsecutiveShoot > Player.Ability.TimeShootNormal) {
				float delay = Player.Ability.TimeShootDelay;
				ShootFireCountdown += delay;
				ShootConsecutiveShoot = -delay;
			}
		}

		private void ShootDelayReloadExtra() {
			ShootReloadExtraCountdown = Player.Ability.TimeReloadExtra;
		}

		private void ShootDelayReload() {
			ShootReloadCountdown = Model.CurrentWeapon.ReloadTime;
			ShootReloadMax = ShootReloadCountdown;
		}

		/// <summary>
		/// The weapon change takes a fixed 0.1 seconds.
		/// </summary>
		private void ShootDelayChange() {
			ShootChangeCountdown = 0.1f;
		}

		/// <summary>
		/// The wind-up lasts 0.75 seconds before AfterThrow releases the explosive, followed by
		/// 0.225 seconds of recovery before EndThrow.
		/// </summary>
		private void ShootDelayThrow() {
			ShootThrowCountdown = 0.75f;
			ShootThrowAfter = 0.225f;
		}

		private void BombDelayPlacement() {
			BombPlaceCountdown = Player.Ability.TimePlaceBomb;
		}

		private void BombDelayDefuse() {
			BombDefuseCountdown = Player.Ability.TimeDefuseBomb;
		}

		private void UpdateShoot() {
			switch (SubActState) {
				case SubActionState.None:
					bool isShooting = false;
					var weapon = Model.CurrentWeapon;

					// Calls ReloadReroute on every tick in which reserve ammo exceeds the magazine
					// and the magazine holds less than a quarter of its capacity, rounded up. For
					// example, a capacity of 30 gives a threshold of 8, so 7 rounds or fewer
					// trigger the call.
					if (weapon.BulletTotal > weapon.BulletMagazine) {
						int magazineCriticalThreshold = Mathf.CeilToInt(0.25f * weapon.Magazine);
						if (weapon.BulletMagazine < magazineCriticalThreshold) {
							Player.Group.ReloadReroute(Player);
						}
					}

					if (ShootChangeWeapon != PlayerModel.WeaponType.None) {
						StartChange();
					} else if (ShootThrowExplosive) {
						ShootThrowExplosive = false;
						ShootAimCountdown = 0;
						ShootFireCountdown = 0;
						StartThrow();
					} else if (ShootForceReload) {
						ShootForceReload = false;
						ShootAimCountdown = 0;
						ShootFireCountdown = 0;
						StartReloadPrepare();
					} else if (weapon.BulletTotal <= 0) {
						ShootChangeWeapon = PlayerModel.WeaponType.Available;
						StartChange();
					} else if (weapon.BulletMagazine <= 0) {
						StartReloadPrepare();
					} else {
						// The aim countdown runs only when nothing else is pending. isShooting
						// becomes true even if StartShoot declines, so the consecutive counter is
						// kept while the shot is retried each tick.
						ShootAimCountdown -= UpdateInterval;
						if (ShootAimCountdown <= 0) {
							isShooting = true;
							StartShoot();
						}
					}

					if (!isShooting) {
						ShootConsecutiveShoot = 0;
					}
					break;
				case SubActionState.Shoot:
					// Knife strikes never add to consecutive fire time, so they never cause the
					// burst pause.
					if (!Model.CurrentWeapon.IsKnife) {
						ShootConsecutiveShoot += UpdateInterval;
					}
					ShootFireCountdown -= UpdateInterval;
					if (ShootFireCountdown <= 0) {
						EndShoot();
					}
					break;
				case SubActionState.ReloadExtra:
					ShootReloadExtraCountdown -= UpdateInterval;
					if (ShootReloadExtraCountdown <= 0) {
						StartReloadAction();
					}
					break;
				case SubActionState.ReloadProcess:
					ShootReloadCountdown -= UpdateInterval;
					if (ShootReloadCountdown <= 0) {
						EndReload();
						ShootDelayAim();
					}
					break;
				case SubActionState.Change:
					ShootChangeCountdown -= UpdateInterval;
					if (ShootChangeCountdown <= 0) {
						EndChange();
						ShootDelayAim();
					}
					break;
				// If AfterThrow cancels the throw, it ends the throw itself; otherwise the
				// recovery phase runs here.
				case SubActionState.ThrowExplosive:
					if (ShootThrowCountdown > 0) {
						ShootThrowCountdown -= UpdateInterval;
						if (ShootThrowCountdown <= 0) {
							AfterThrow();
						}
					} else {
						ShootThrowAfter -= UpdateInterval;
						if (ShootThrowAfter <= 0) {
							EndThrow();
						}
					}
					break;
			}
		}

		/// <summary>
		/// After a battle, a queued action comes first. Otherwise, when allowed, the player changes
		/// to an available weapon, or reloads if needed, or goes Idle. SideArm only acts while
		/// aiming, so a reload started here always goes through ReloadExtra.
		/// </summary>
		public void UpdateEndBattle() {
			switch (SubActState) {
				case SubActionState.None:
					if (DelayedActState != ActionState.None) {
						ExecuteDelayedState();
					} else if (IsEndBattleEnabled()) {
						if (Model.IsWeaponAvailable(PlayerModel.WeaponType.Available)) {
							ShootChangeWeapon = PlayerModel.WeaponType.Available;
							StartChange();
						} else if (Model.CurrentWeapon.IsNeedReload()) {
							StartReloadPrepare();
						} else {
							ActState = ActionState.Idle;
						}
					} else {
						ActState = ActionState.Idle;
					}
					break;
				case SubActionState.ReloadExtra:
					ShootReloadExtraCountdown -= UpdateInterval;
					if (ShootReloadExtraCountdown <= 0) {
						StartReloadAction();
					}
					break;
				case SubActionState.ReloadProcess:
					ShootReloadCountdown -= UpdateInterval;
					if (ShootReloadCountdown <= 0) {
						EndReload();
						ShootDelayAim();
					}
					break;
				case SubActionState.Change:
					ShootChangeCountdown -= UpdateInterval;
					if (ShootChangeCountdown <= 0) {
						EndChange();
						ShootDelayAim();
					}
					break;
			}
		}

		/// <summary>
		/// Each tick with ammo, enemies are sorted by horizontal distance. The nearest living one
		/// that passes IsInSight(enemy, 10) is fired on with half accuracy and a forced shot, which
		/// skips the facing, range and sight checks. When the fire countdown ends, the sub-state
		/// returns to None and the search repeats.
		/// </summary>
		private void UpdateRandomShoot() {
			switch (SubActState) {
				case SubActionState.None:
					if (DelayedActState != ActionState.None) {
						ExecuteDelayedState();
					} else if (Model.CurrentWeapon.BulletMagazine > 0) {
						var oppTeam = Player.Team.OppTeam;
						var sortedEnemies = oppTeam.PlayerList.OrderBy(o => UtilMatch.GetXZDistance(Player.MovePosition, o.MovePosition));
						PlayerController selectedEnemy = null;

						foreach (var enemy in sortedEnemies) {
							if (enemy.Model.IsDead()) {
								continue;
							}

							if (Player.IsInSight(enemy, 10)) {
								selectedEnemy = enemy;
								break;
							}
						}

						if (selectedEnemy != null) {
							ShootTarget = selectedEnemy;
							StartShoot(0.5f, true);
							Debug.LogWarning("Random Shoot", Player.Viewer);
						}
					}
					break;
				case SubActionState.Shoot:
					ShootFireCountdown -= UpdateInterval;
					if (ShootFireCountdown <= 0) {
						SubActState = SubActionState.None;
					}
					break;
			}
		}

		/// <summary>
		/// Ending the battle is blocked during a defuse rush and for the bomb carrier of the main
		/// plant group.
		/// </summary>
		private bool IsEndBattleEnabled() {
			if (Player.Group.IsDefuseRush()) {
				return false;
			}
			if (Player.Model.HaveBomb && Player.Group.IsMainPlantGroup()) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Completing the plant removes the bomb from the player, notifies the match and returns to
		/// Idle, where a queued action can start on the next tick.
		/// </summary>
		private void UpdatePlaceBomb() {
			BombPlaceCountdown -= UpdateInterval;
			if (BombPlaceCountdown <= 0) {
				Model.HaveBomb = false;
				MatchController.Instance.Screen.BombProgress.HideProgress();
				MatchController.Instance.NotifyBombPlanted(Player);
				ActState = ActionState.Idle;
				Player.Stats.AddStat(DataPlayerStats.StatsType.BombPlant);
            }
			else if (BombPlaceCountdown < Player.Ability.TimePlaceBomb * 0.5f) {
				var traits = Player.Trait.CheckTrait("Plant50");
				if (traits.Contains("InstantReset")) {
					BombPlaceCountdown = Player.Ability.TimePlaceBomb;
				}
			}
		}

		private void UpdateDefuseBomb() {
			// For example, a TimeDefuseBomb of 10 seconds takes 8 seconds with the kit.
			if (Player.TacticValue.DefusalKit) { // defuse 25% faster
				BombDefuseCountdown -= UpdateInterval * 1.25f;
			} else {
				BombDefuseCountdown -= UpdateInterval;
			}
			if (BombDefuseCountdown <= 0) {
				MatchController.Instance.Screen.BombProgress.HideProgress();
				MatchController.Instance.NotifyBombDefused();
				ActState = ActionState.Idle;
				Player.Stats.AddStat(DataPlayerStats.StatsType.Defuse);
			}
		}

		/// <summary>
		/// Yaw comes from the direction to the target. Pitch is atan2 of the height difference over
		/// the horizontal distance; for example, a target 10 units away and 10 units higher gives
		/// 45 degrees. ShootTarget must be set.
		/// </summary>
		public void GetAimDegree(out float aimYDegree, out float aimZDegree) {
			aimYDegree = UtilMatch.GetDegreeFromVector(ShootTarget.MovePosition - Player.MovePosition);
			float xzDist = UtilMatch.GetXZDistance(ShootTarget.MovePosition, Player.MovePosition);
			float yDist = ShootTarget.MovePosition.y - Player.MovePosition.y;
			aimZDegree = Mathf.Atan2(yDist, xzDist) * Mathf.Rad2Deg;
		}

		private bool StartShoot() {
			return StartShoot(1, false);
		}

		/// <summary>
		/// Unless the shot is forced, it returns false and changes nothing when facing is not
		/// locked, the target is beyond long range, or the target is out of sight. Past those
		/// checks, a bullet is always used, sound spreads, the shoot event fires and the fire
		/// countdown starts, whether the shot hits or misses.
		/// </summary>
		private bool StartShoot(float accuracyMultiplier, bool forceShoot) {
			var weapon = Model.CurrentWeapon;
			float distance = UtilMatch.GetXZDistance(Player.MovePosition, ShootTarget.MovePosition);

			if (!forceShoot) {
				if (!Player.FaceController.IsFacingShootLocked()) {
					return false;
				}
				if (distance > weapon.Range.Long) {
					return false;
				}
				if (!Player.IsInSight(ShootTarget, false)) {
					return false;
				}
			}

			SubActState = SubActionState.Shoot;
			Model.Shoot();

			float accuracy = 0;
			bool inAccuracyRange = false;
			GameWeaponGeneral.RangeData weaponAcc = weapon.Accuracy;
			GameWeaponGeneral.RangeData weaponRange;
			// A knife always uses the Short accuracy. Other weapons pick the accuracy of the first
			// range band the distance is below. At or beyond Long range, or on a forced shot
			// without sight, inAccuracyRange stays false and the shot cannot hit.
			if (weapon.IsKnife) {
				accuracy = weaponAcc.Short;
				inAccuracyRange = true;
			} else {
				if (forceShoot && !Player.IsInSight(ShootTarget)) {
					// random shoot nothing..
				} else {
					weaponRange = weapon.Range;
					if (distance < weaponRange.Short) {
						accuracy = weaponAcc.Short;
						inAccuracyRange = true;
					} else if (distance < weaponRange.Best) {
						accuracy = weaponAcc.Best;
						inAccuracyRange = true;
					} else if (distance < weaponRange.Long) {
						accuracy = weaponAcc.Long;
						inAccuracyRange = true;
					}
				}
			}

			bool targetDead = ShootTarget.Model.IsDead();
			bool shootSuccess = false;
			// Buffs decide the hit in this order: NoDodge on the target, then EvadeBullet on the
			// target, then the shooter's Headshot or PerfectAcc.
			if (!targetDead && inAccuracyRange) {
				Player.Trait.CheckTrait("Shoot", ShootTarget);
				if (ShootTarget.Ability.IsBuffActive(ConstTrait.Buff.NoDodge)) {
					shootSuccess = true;
				} else if (ShootTarget.Ability.IsBuffActive(ConstTrait.Buff.EvadeBullet)) {
					shootSuccess = false;
				} else if (Player.Ability.IsBuffActive(ConstTrait.Buff.Headshot)) {
					shootSuccess = true;
				} else if (Player.Ability.IsBuffActive(ConstTrait.Buff.PerfectAcc)) {
					shootSuccess = true;
				} else {
					// The hit chance is band accuracy × (ModAccuracy − ModDodge ± stance
					// modifiers) × multiplier. For example, with band 0.8, accuracy 0.9, dodge
					// 0.2, a crouching shooter and a jumping target: 0.8 × 0.7 = 0.56. A target
					// planting or defusing loses 0.3 dodge, and a chance of zero or less always
					// misses.
					float modDodge = ShootTarget.Ability.ModDodge;

					if (ShootTarget.ActionController.ActState == ActionState.Bomb ||
						ShootTarget.ActionController.ActState == ActionState.Defuse) {
						modDodge -= 0.3f;
					}

					float finalAccuracy = Player.Ability.ModAccuracy - modDodge;
					if (Player.IsBattleCrouch) {
						finalAccuracy += 0.1f;
					}
					if (ShootTarget.IsBattleJump) {
						finalAccuracy -= 0.1f;
					}
					if (ShootTarget.IsStrafing) {
						finalAccuracy -= 0.05f;
					}
					float acc = accuracy * finalAccuracy * accuracyMultiplier;
					if (acc > 0) {
						shootSuccess = UtilRandom.Range(0f, 1f) <= acc;
					}

					if (!shootSuccess) {
						Player.Trait.CheckTrait("ShootMiss", ShootTarget);
					}
				}
			}


			if (shootSuccess) {
				if (weapon.IsKnife) {
					// A backstab needs the buff and a target that cannot see the shooter; any
					// knife hit uses up the buff.
					bool isBackstab = ShootBackstabBuff && !ShootTarget.IsInSight(Player);
					ShootTarget.BulletHit(Player, weapon, false, isBackstab);
					ShootBackstabBuff = false;
					if (isBackstab) {
						Debug.LogWarning("BACKSTAB!", Player.Viewer);
					}
				} else {
					float weaponHeadshot = UtilMatch.GetWeaponHeadshot(weapon.WeaponType);
					float traitHeadshot = Player.Ability.ModHeadshot;
					bool isCrit = Player.Ability.IsBuffActive(ConstTrait.Buff.Headshot);

					// Without the Headshot buff, the crit chance is the weapon's headshot rate ×
					// ModHeadshot; for example, 0.3 × 1.5 = 0.45.
					if (!isCrit) {
						float critChance = weaponHeadshot * traitHeadshot;
						isCrit = isCrit || UtilRandom.Range(0f, 1f) <= critChance;
					}
					ShootTarget.BulletHit(Player, weapon, isCrit, false);
				}
			} else {
				// A miss shows -1 on the target's billboard for knife strikes, or when the camera
				// follows the shooter.
				if (weapon.IsKnife || MatchController.Instance.Cam.IsFocusPlayer(Player)) {
					ShootTarget.Billboard.ShowDamage(-1, false);
				}
			}
			float soundDistance = weapon.SoundDistance;
			Player.SpreadSound(soundDistance, PlayerReactController.SoundType.General);

			Player.Viewer.TriggerEventGeneral(PlayerViewer.EventType.EventShoot);

			ShootDelayFire();
			return true;
		}

		/// <summary>
		/// A queued target replaces the current one here. If the target is dead, the player goes
		/// Idle. Otherwise, when rounds remain, the aim countdown is zeroed so the next shot fires
		/// on the next tick without a new aim delay.
		/// </summary>
		private void EndShoot() {
			SubActState = SubActionState.None;

			if (ShootTargetNext != null) {
				ShootTarget = ShootTargetNext;
				ShootTargetNext = null;
			}
			if (ShootTarget.Model.IsDead()) {
				ActState = ActionState.Idle;
				ShootConsecutiveShoot = 0;
			} else if (Model.CurrentWeapon.BulletMagazine > 0) {
				ShootAimCountdown = 0;
			}
		}

		/// <summary>
		/// SideArm may start a weapon change instead; otherwise the ReloadExtra pause comes before
		/// the actual reload.
		/// </summary>
		private void StartReloadPrepare() {
			if (!SideArm()) {
				SubActState = SubActionState.ReloadExtra;
				ShootDelayReloadExtra();
				Player.Group.ReloadReroute(Player);
			}
		}

		private void StartReloadAction() {
			SubActState = SubActionState.ReloadProcess;
			ShootDelayReload();
			Player.Viewer.TriggerEventGeneral(PlayerViewer.EventType.EventReload);

			// The reload bar and the InstantReload trait apply only to non-knife weapons.
			// InstantReload zeroes the countdown, so EndReload runs on the next tick.
			if (!Player.Model.CurrentWeapon.IsKnife) {
				Player.Billboard.ReloadBar.ShowReload();

				var traits = Player.Trait.CheckTrait("Reload");
				if (traits.Contains("InstantReload")) {
					ShootReloadCountdown = 0;
				}
			}
		}

		private bool SideArm() {
			// Applies only while aiming with a non-knife weapon at a target on 25% health or less.
			// Beyond 3 units, it needs the main weapon, an available secondary with the target
			// inside the secondary's long range, and a passed ChanceSideArm roll; the knife is
			// then chosen on ForceKnife or a ChanceSideKnife roll. Within 3 units, a ChanceSideArm
			// roll alone picks the knife.
			if (ActState == ActionState.Aim && Model.CurrentWeapon != Model.KnifeWeapon && ShootTarget.Model.GetHealthPercent() <= 0.25f) {
				bool isSidearm = false;
				// swap to sidearm
				float distance = UtilMatch.GetXZDistance(Player.MovePosition, ShootTarget.MovePosition);
				if (distance > 3f) {
					if (Model.CurrentWeapon == Model.MainWeapon && Model.IsWeaponAvailable(PlayerModel.WeaponType.Secondary)) {
						float sidearmRange = Model.SecondaryWeapon.Range.Long;
						if (distance < sidearmRange && UtilRandom.Range(0f, 1f) < Player.Ability.ChanceSideArm) {
							isSidearm = true;
							bool forceKnife = Player.Ability.IsBuffActive(ConstTrait.Buff.ForceKnife);
							if (forceKnife || UtilRandom.Range(0f, 1f) < Player.Ability.ChanceSideKnife) {
								ShootChangeWeapon = PlayerModel.WeaponType.Knife;
							} else {
								ShootChangeWeapon = PlayerModel.WeaponType.Secondary;
							}
						}
					}
				} else {
					if (UtilRandom.Range(0f, 1f) < Player.Ability.ChanceSideArm) {
						isSidearm = true;
						ShootChangeWeapon = PlayerModel.WeaponType.Knife;
					}
				}
				if (isSidearm) {
					Debug.LogFormat(Player.Viewer, "Side Arm [{0}]", Player.Viewer.name);
					StartChange();
					return true;
				}
			}
			return false;
		}

		private void EndReload() {
			SubActState = SubActionState.None;
			ShootDelayAim();
			Model.CurrentWeapon.Reload();
			Player.Group.ReloadExecute(Player);
			if (!Player.Model.CurrentWeapon.IsKnife) {
				Player.Billboard.ReloadBar.EndReload();
			}
		}

		/// <summary>
		/// The explosive skin shown here is reverted in AfterThrow on both the throw and the cancel
		/// path.
		/// </summary>
		private void StartThrow() {
			SubActState = SubActionState.ThrowExplosive;
			ShootDelayThrow();
			Player.Viewer.TriggerEventGeneral(PlayerViewer.EventType.EventStartThrow);
			Player.Viewer.TempSwitchSkinExplosve(ShootThrowData.WeaponID);
		}

		/// <summary>
		/// The throw aims at the point the target is moving to, not where it stands.
		/// </summary>
		private void AfterThrow() {
			Vector3 movement = ShootTarget.MoveTarget - Player.MovePosition;
			float moveDist = movement.magnitude;
			float moveDistY = movement.y;
			movement.y = 0;
			float moveDirDegree = UtilMatch.GetDegreeFromVector(movement);

			float distanceMultiplier;
			// With 70% odds the throw falls short, scaled between ModThrowDistNeg and 1; otherwise
			// it goes long, up to ModThrowDistPos. For example, a distance of 10 with a factor of
			// 0.8 lands 8 units away.
			if (UtilRandom.Range(0f, 1f) < 0.7f) {
				distanceMultiplier = UtilRandom.Range(Player.Ability.ModThrowDistNeg, 1f);
			} else {
				distanceMultiplier = UtilRandom.Range(1f, Player.Ability.ModThrowDistPos);
			}
			float maxDegree = Player.Ability.ValueThrowDegree;
			float explosiveMovement = moveDist * distanceMultiplier;
			float finalDegree = moveDirDegree + UtilRandom.Range(-maxDegree, maxDegree);

			// The jittered direction is scaled to the horizontal length, the original height
			// offset is added back, and the whole vector is rescaled so that its length equals the
			// chosen throw distance.
			var throwVector = UtilMatch.GetVectorFromDegree(finalDegree) * movement.magnitude;
			throwVector.y = moveDistY;
			throwVector = throwVector.normalized * explosiveMovement;
			Vector3 navMeshPoint = UtilMatch.NavMeshThrowPoint(Player, throwVector);
			// A landing point at zero horizontal distance cancels the throw, and the explosive is
			// not used.
			if (UtilMatch.GetXZDistance(navMeshPoint, Player.MovePosition) != 0) {
				Player.Viewer.TempRevertSkin();
				Model.UseExplosive(ShootThrowData);
				ExplosiveController.ThrowExplosive(ShootThrowData, Player, navMeshPoint);

				ShootThrowData = null;
			} else {
				Player.Viewer.TempRevertSkin();
				Player.Viewer.TriggerEventGeneral(PlayerViewer.EventType.EventCancelExplosive);

				ShootThrowData = null;
				ShootThrowAfter = 0;
				EndThrow();
			}
		}

		private void EndThrow() {
			SubActState = SubActionState.None;
			ShootDelayAim();
		}

		/// <summary>
		/// ShootChangeWeapon must already hold the target weapon type; EndChange applies it after
		/// the 0.1-second delay.
		/// </summary>
		private void StartChange() {
			SubActState = SubActionState.Change;
			ShootDelayChange();
			Player.Group.ReloadExecute(Player);
			Player.Viewer.TriggerEventGeneral(PlayerViewer.EventType.EventStartChange);
			if (ShootChangeWeapon != PlayerModel.WeaponType.Knife) {
				ShootBackstabBuff = false;
			}
			Debug.Log(string.Format("[{0}] Start Weapon Change", Player.Viewer.name));
		}

		/// <summary>
		/// The pending change and any forced reload are cleared, so a reload requested before the
		/// switch does not carry over to the new weapon.
		/// </summary>
		private void EndChange() {
			SubActState = SubActionState.None;
			Player.ChangeWeapon(ShootChangeWeapon);
			Player.Viewer.TriggerEventGeneral(PlayerViewer.EventType.EventEndChange);
			Player.Group.ReloadExecute(Player);
			ShootDelayAim();
			ShootChangeWeapon = PlayerModel.WeaponType.None;
			ShootForceReload = false;
			Debug.Log(string.Format("[{0}] End Weapon Change", Player.Viewer.name));
		}
	}
}
