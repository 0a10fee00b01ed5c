using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO {

	/// <summary>
	/// Player React Controller.
	///  
	/// Use to solve interaction with other player or enviroment.
	/// </summary>
	public class PlayerReactController : PlayerSubController {
		/// <summary>
		/// Time an assist record stays valid.
		/// </summary>
		private const float ASSIST_TIME = 3f;

		/// <summary>
		/// Damage multiplier on headshot.
		/// </summary>
		private const float HEADSHOT_RATE = 3f;

		/// <summary>
		/// Damage multiplier on backstab.
		/// </summary>
		private const float BACKSTAB_RATE = 2f;

		/// <summary>
		/// Health value that counts as low HP.
		/// </summary>
		private const int LOW_HP_VALUE = 25;

		/// <summary>
		/// Default vision width in degrees.
		/// </summary>
		private const float VisionWidthValue = 45f;

		/// <summary>
		/// Used to handle opponent sensing action result.
		/// </summary>
		private OnSense _onSenseOpponent;

		/// <summary>
		/// Used to get list of opponent to check IsInSight state.
		/// </summary>
		private GetCheckOpponent _getCheckOpponent;

		/// <summary>
		/// Used to record other player's damage assist for this player.
		/// Need clear after player dead.
		/// </summary>
		private Dictionary<PlayerController, float> _assistRecord;

		/// <summary>
		/// Used to record assist weapon per player.
		/// </summary>
		private Dictionary<PlayerController, GameWeaponBase> _assistWeapon;

		/// <summary>
		/// The delay for check sight.
		/// </summary>
		private float _checkSightDelay;

		public PlayerReactController(PlayerController player) : base(player) {

		}

		/// <summary>
		/// Prepare for first match intialize.
		/// </summary>
		public void PrepareGame() {
			_onSenseOpponent = null;
			_getCheckOpponent = null;

			_assistRecord = new Dictionary<PlayerController, float>();
			_assistWeapon = new Dictionary<PlayerController, GameWeaponBase>();
			_checkSightDelay = 0f;
		}

		/// <summary>
		/// Match update call by the player controller.
		/// </summary>
		public override void MatchUpdate() {
			if (IsSensing()) {
				_checkSightDelay -= UpdateInterval;

				if (_checkSightDelay <= 0f) {
					// Sight is rechecked every 0.5 s, roughly every 17 ticks at 0.03 s, instead of
					// every update.
					_checkSightDelay = 0.5f;
					CheckSight();
				}
			}

			if (_assistRecord.Count > 0) {
				// Keys are copied first because entries are removed inside the loop, and removing
				// from a dictionary while enumerating it throws.
				List<PlayerController> keyList = new List<PlayerController>(_assistRecord.Keys);

				foreach (PlayerController opp in keyList) {
					// Each record counts down by the fixed tick, so an assist stays live for about
					// ASSIST_TIME / UpdateInterval = 3 / 0.03 = 100 updates.
					_assistRecord[opp] -= UpdateInterval;
					if (_assistRecord[opp] <= 0f) {
						_assistRecord.Remove(opp);
					}
				}
			}
		}

		/// <summary>
		/// Determin wether player can perform sense function.
		/// </summary>
		/// <returns>True if can sensing, false if can't.</returns>
		private bool IsSensing() {
			return _onSenseOpponent != null && _getCheckOpponent != null;
		}

		/// <summary>
		/// Sets the player sense checking logic.
		/// </summary>
		/// <param name="senseCallback">Sense callback function.</param>
		/// <param name="checkOpponent">Check opponent function.</param>
		public void SetSenseChecking(OnSense senseCallback, GetCheckOpponent checkOpponent) {
			_onSenseOpponent = senseCallback;
			_getCheckOpponent = checkOpponent;
		}

		/// <summary>
		/// Clears the sense checking.
		/// </summary>
		public void ClearSenseChecking() {
			_onSenseOpponent = null;
			_getCheckOpponent = null;
		}

		/// <summary>
		/// Check opponent in this player's sight.
		/// </summary>
		private void CheckSight() {
			bool receivedResult = false;
			// The returned list must not be null; an empty list simply reports nothing.
			List<PlayerController> checkList = _getCheckOpponent();

			foreach (PlayerController opp in checkList) {
				if (!opp.Model.IsDead() && IsInSight(opp)) {
					Player.Team.SetBattleTag(opp);
					// Every visible opponent gets a battle tag, but the sense callback stops being
					// called once it has returned true.
					if (!receivedResult) {
						receivedResult = _onSenseOpponent(Player, opp, true);
					}
				}
			}
		}

		/// <summary>
		/// Determines wether the player is within the opponent vision width.
		/// </summary>
		/// <param name="opponent">the opponent player.</param>
		/// <returns>True if is in vision width, false if not.</returns>
		public bool IsInSight(PlayerController opponent) {
			return IsInSight(opponent, true);
		}

		/// <summary>
		/// Determines wether the specific position is within the opponent vision width.
		/// </summary>
		/// <param name="position">the position</param>
		/// <returns>True if is in vision width, false if not.</returns>
		public bool IsInSight(Vector3 position) {
			return IsInSight(position, true);
		}

		/// <summary>
		/// Determines wether the player is within the opponent vision width.
		/// </summary>
		/// <param name="opponent">the opponent player.</param>
		/// <param name="visionWidth">Width of the vision.</param>
		/// <returns>True if is in vision width, false if not.</returns>
		public bool IsInSight(PlayerController opponent, float visionWidth) {
			return IsInSight(opponent.MovePosition, visionWidth, true);
		}

		/// <summary>
		/// Determines wether the player is within the opponent vision width.
		/// </summary>
		/// <param name="opponent">the opponent player.</param>
		/// <param name="restrictVisionWidth">True for make trait available only in face direction.</param>
		/// <returns>True if is in vision width, false if not.</returns>
		public bool IsInSight(PlayerController opponent, bool restrictVisionWidth) {
			return IsInSight(opponent.MovePosition, restrictVisionWidth);
		}

		/// <summary>
		/// Determines wether the player is within the opponent vision width.
		/// </summary>
		/// <param name="oppPosition">target opponent position.</param>
		/// <param name="restrictVisionWidth">True for make trait available only in face direction.</param>
		/// <returns>True if is in vision width, false if not.</returns>
		public bool IsInSight(Vector3 oppPosition, bool restrictVisionWidth) {
			return IsInSight(oppPosition, VisionWidthValue, restrictVisionWidth);
		}

		/// <summary>
		/// Determines wether the player is within the opponent vision width.
		/// </summary>
		/// <param name="oppPosition">target opponent position.</param>
		/// <param name="visionWidth">Width of the vision.</param>
		/// <param name="restrictVisionWidth">True for make trait available only in face direction.</param>
		/// <returns>True if is in vision width, false if not.</returns>
		public bool IsInSight(Vector3 oppPosition, float visionWidth, bool restrictVisionWidth) {
			Vector3 oppVisionPos = Player.MovePosition;
			bool inWidth = true;

			if (restrictVisionWidth) {
				Vector3 toward = oppPosition - oppVisionPos;
				// The height difference is dropped so only the horizontal facing angle counts.
				toward.y = 0f;
				float dg = UtilMatch.GetDegreeFromVector(toward);
				float dgDif = UtilMatch.GetDegreeDiff(dg, Player.FaceController.FacingYDir);
				// visionWidth is a half-angle on each side of facing: at 45 an opponent up to 45
				// degrees left or right is inside, a 90 degree cone in all.
				inWidth = Mathf.Abs(dgDif) <= visionWidth;
			}

			// The cone test runs first so the sight check is skipped when the target is outside
			// the cone.
			return inWidth && UtilMatch.CheckSight(oppVisionPos, oppPosition);
		}

		/// <summary>
		/// Sets the sound (walking only now) detect.
		/// </summary>
		/// <param name="source">Source Player</param>
		public bool SoundDetect(PlayerController source) {
			if (IsSensing()) {
				Player.Team.SetBattleTag(source);

				return _onSenseOpponent(Player, source, true);
			}

			return false;
		}

		/// <summary>
		/// Ambush react.
		/// </summary>
		/// <param name="target">Target for surprise attack.</param>
		public void AmbushReact(PlayerController target) {
			Player.Trait.CheckTrait("Ambush", target);

			List<string> results = target.Trait.CheckTrait("Ambushed", Player);

			if (results.Contains("InstantSight")) {
				target.ReactController.AmbushCounter(Player);
			}
		}

		/// <summary>
		/// Ambushed react.
		/// </summary>
		/// <param name="ambusher">Player that ambushed this player.</param>
		public void AmbushCounter(PlayerController ambusher) {
			Player.Team.SetBattleTag(ambusher);
			// The sense callback is only called while sense checking is set.
			if (IsSensing()) {
				_onSenseOpponent(Player, ambusher, false);
			}
		}

		/// <summary>
		/// Bullet hit react.
		/// </summary>
		/// <param name="shooter">Shooter source.</param>
		/// <param name="weapon">Weapon used as source data.</param>
		/// <param name="isHeadshot">True if it's headshot.</param>
		/// <param name="isBackstab">True if it's backstab.</param>
		public void BulletHit(PlayerController shooter, PlayerModel.PlayerWeapon weapon, bool isHeadshot, bool isBackstab) {
			// The record is written before Damage runs so the shooter is already known if this hit
			// kills.
			_assistRecord[shooter] = ASSIST_TIME;
			_assistWeapon[shooter] = weapon.GetData();

			Damage(weapon, shooter, isHeadshot, isBackstab);
			Vector3 hitDir = Player.MovePosition - shooter.MovePosition;
			hitDir.y = 0f;
            float dirDg = UtilMatch.GetDegreeFromVector(hitDir);
			Player.Viewer.TriggerEventHit(isHeadshot, dirDg, weapon.AnimType);

			if (IsSensing()) {
				Player.Team.SetBattleTag(shooter);
				_onSenseOpponent(Player, shooter, true);
			}
		}

		/// <summary>
		/// Used for throw explosive hit react.
		/// </summary>
		/// <param name="thrower">Thrower.</param>
		/// <param name="explosive">Explosive that being used to throw.</param>
		public void HEHit(PlayerController thrower, PlayerModel.PlayerWeapon explosive) {
			// Hits from a teammate's explosive still deal damage but add no assist and no sense.
			bool countAssist = Player.Team != thrower.Team;

			if (countAssist) {
				_assistRecord[thrower] = ASSIST_TIME;
				_assistWeapon[thrower] = explosive.GetData();
			}

			Damage(explosive, thrower, false, false);

			if (countAssist && IsSensing()) {
				Player.Team.SetBattleTag(thrower);
				_onSenseOpponent(Player, thrower, true);
			}
		}

		/// <summary>
		/// Reduces player HP and check player dead.
		/// </summary>
		/// <param name="weapon">Weapon that hitted by.</param>
		/// <param name="source">Source shooter, thrower player.</param>
		/// <param name="isHeadshot">True if headshot.</param>
		/// <param name="isBackstab">True if backstab.</param>
		public void Damage(PlayerModel.PlayerWeapon weapon, PlayerController source, bool isHeadshot, bool isBackstab) {
			PlayerModel model = Player.Model;
			int damageValue;

			// Headshot wins over backstab; the two never stack. Example: a base damage of 33 gives
			// floor(99) = 99 on the head and floor(66) = 66 in the back.
			if (isHeadshot) {
				damageValue = Mathf.FloorToInt(weapon.Damage * HEADSHOT_RATE);
			}
			else if (isBackstab) {
				damageValue = Mathf.FloorToInt(weapon.Damage * BACKSTAB_RATE);
			}
			else {
				damageValue = weapon.Damage;
			}

			bool dangerDamage = isHeadshot || isBackstab;
			Player.Billboard.ShowDamage(damageValue, dangerDamage);
			Player.ThreatControl.AddDamage(source, damageValue);

			// The billboard and threat receive the full value, not limited by the remaining
			// health.
			model.ApplyDamage(damageValue);

			if (model.IsDead()) {
				MatchScreen screen = MatchScreen.GetInstance();

				Player.MoveController.DeadImpact(source, weapon);
				Player.Viewer.TriggerEventGeneral(PlayerViewer.EventType.EventDead);
				Player.Sound.PlayDead();

                screen.AddKillfeed(source, Player, weapon.GetData(), isHeadshot);
                Player.Viewer.AdjustAura();
				MatchController.Instance.DeathBillboardQueue.Add(Player.Billboard);
				DataMatchStat.GetInstance().Analytics.SetWeaponKillAnalytics(source, weapon.GetData());

                if (Player.ActionController.ActState == PlayerActionController.ActionState.Bomb)
                {
                    screen.BombProgress.HideProgress();
                }
                else if (Player.ActionController.ActState == PlayerActionController.ActionState.Defuse)
                {
                    screen.BombProgress.HideProgress();
                }

				if (Player.Model.HaveBomb) {
					MatchController.Instance.NotifyBombDropped(Player);
				}
				// A teamkill still counts a death for this player, but no kill for the source.
				if (Player.Team != source.Team) {
					source.Stats.AddStat(DataPlayerStats.StatsType.Kill);
				}

				Player.Stats.AddStat(DataPlayerStats.StatsType.Death);

				foreach (KeyValuePair<PlayerController, float> pair in _assistRecord) {
					// The killer is skipped so a kill never also counts as an assist. Only hits
					// within the last ASSIST_TIME are still recorded.
					if (pair.Key == source) {
						continue;
					}

					pair.Key.Stats.AddStat(DataPlayerStats.StatsType.Assist);
					DataMatchStat.GetInstance().Analytics.SetWeaponAssistAnalytics(pair.Key, _assistWeapon[pair.Key]);
				}

				// Both maps are cleared together, so a later life never credits old damage.
				_assistRecord.Clear();

				_assistWeapon.Clear();

				source.Trait.CheckTrait("Kill", Player);
			}
			else if (Player.Model.GetHealthValue() <= LOW_HP_VALUE) {
				Player.Trait.CheckTrait("Damage25", source);
			}
		}

		/// <summary>
		/// Player Sound propagation type.
		/// </summary>
		public enum SoundType {
			/// <summary>
			/// General and Footstep are the only sound kinds a caller can pick.
			/// </summary>
			General,
			Footstep
		}

		/// <summary>
		/// Returns the opponents checked each sight pass; it must not return null.
		/// </summary>
		public delegate List<PlayerController> GetCheckOpponent();
		/// <summary>
		/// Returning true tells CheckSight to stop calling this callback for the other opponents
		/// seen in that pass.
		/// </summary>
		public delegate bool OnSense(PlayerController spotter, PlayerController sensedPlayer, bool triggerTrait);
	}
}
