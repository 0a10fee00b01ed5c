using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO {
	/// <summary>
	/// Single player trait controller.
	/// Manages 1 trait's trigger, effect, cooldown.
	/// </summary>
	public class PlayerTraitController {
		private GameTrait _traitData;
		private PlayerTraitGroup _traitGroup;
		private PlayerController _player;
		private float _cooldown;
		private PlayerController _triggerTarget;
		private IEnumerable<PlayerController> _affectedPlayer;
		private float _duration;
		private bool _enableEffect;
		
		public PlayerTraitController(PlayerTraitGroup traitGroup, PlayerController player, string traitID) {
			_traitData = CollectionTrait.GetInstance().GetData(traitID);
			_traitGroup = traitGroup;
			_player = player;
			_cooldown = 0f;
		}

        /// <summary>
		/// Gets the player that this trait is attached to.
        /// </summary>
        /// <value>The player.</value>
		public PlayerController Player {
			get { return _player; }
		}

		/// <summary>
		/// Gets the player that trigger this trait.
		/// It can be this player itself or target.
		/// </summary>
		/// <value>The trigger target.</value>
		public PlayerController TriggerTarget {
			get { return _triggerTarget; }
		}

		/// <summary>
		/// Gets the trigger code.
		/// </summary>
		/// <value>The trigger code.</value>
		public string TriggerCode {
			get { return _traitData.Trigger.Code; }
		}

		/// <summary>
		/// Gets the whole trait data.
		/// </summary>
		/// <value>The trait data.</value>
		public GameTrait TraitData {
			get { return _traitData; }
		}

		/// <summary>
		/// Gets the effect of this trait attribute only.
		/// </summary>
		/// <value>The effect.</value>
		public GameTrait.TraitEffect Effect {
			get { return _traitData.Effect; }
		}

		/// <summary>
		/// Gets a value indicating whether this trait is in cooldown.
		/// </summary>
		/// <value><c>true</c> if cooldown; otherwise, <c>false</c>.</value>
		public bool InCooldown {
			get { return _cooldown > 0f; }
		}

		/// <summary>
		/// Gets a value indicating whether continuous effect is enabled.
		/// </summary>
		/// <value><c>true</c> if effect is enabled; otherwise, <c>false</c>.</value>
		public bool EffectEnabled {
			get { return _enableEffect; }
		}

		/// <summary>
		/// Players that get affected by this trait.
		/// </summary>
		/// <value>The affected player.</value>
		public IEnumerable<PlayerController> AffectedPlayer {
			get { return _affectedPlayer; }
		}

		/// <summary>
		/// Gets the ID of this trait.
		/// </summary>
		/// <value>The trait identifier.</value>
		public string TraitID {
			get { return _traitData.TraitID; }
		}

		/// <summary>
		/// Gets the duration of this trait.
		/// </summary>
		/// <value>The duration.</value>
		public float CurrentDuration {
			get { return _duration; }
		}

		/// <summary>
		/// Gets a value indicating wether this trait is possitive buff or not.
		/// Not support trait that use Instant effect.
		/// </summary>
		/// <value><c>true</c> if is possitive buff; otherwise, <c>false</c>.</value>
		public bool IsPositiveBuff {
			get { 
				if (IsStatsTrait) {
					return _traitData.Effect.EffValue > 0f;
				}

				return _traitData.Effect.IsBuff;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is a stats trait.
		/// </summary>
		/// <value><c>true</c> if is stats trait; otherwise, <c>false</c>.</value>
		public bool IsStatsTrait {
			get { 
				switch (_traitData.Effect.EffType) {
					case "Stats":
					case "StatsFlat":
						return true;
					case "AllStats":
					case "Buff":
					case "Mod":
						return false;
					default:
						return false;
				}
			}
		}

		/// <summary>
		/// Matches the update.
		/// </summary>
		public void MatchUpdate() {
			// float.MaxValue marks a cooldown with no end, so it is never counted down and never
			// re-enables by itself.
			if (_cooldown > 0f && _cooldown < float.MaxValue) {
				_cooldown -= PlayerSubController.UpdateInterval;

				if (_cooldown <= 0f) {
					EnableTrait();
				}
			}

			// A duration of float.MaxValue is permanent and never removes the effect; zero means
			// there is no effect running.
			if (_duration > 0f && _duration < float.MaxValue) {
				_duration -= PlayerSubController.UpdateInterval;

				if (_duration <= 0f) {
					RemoveTrait();
				}
			}
		}

		/// <summary>
		/// Triggers the trait at chance.
		/// </summary>
		/// <returns><c>true</c>, if trait was triggered, <c>false</c> otherwise.</returns>
		public bool TriggerTrait() {
			// A trait in cooldown never triggers.
			if (_cooldown > 0f) {
				return false;
			}

			// Chance is a percentage: a Chance of 30 gives 0.3, true about 30% of the time.
			float chance = _traitData.Trigger.Chance * 0.01f;

			if (UtilRandom.Range(0f, 1f) < chance) {
				return true;
			}

			// Fail to trigger, add cooldown.
			DisableTrait();

			return false;
		}

		/// <summary>
		/// Enable this trait from cooldown.
		/// </summary>
		private void EnableTrait() {
			_cooldown = 0f;
			_traitGroup.MarkAsChanged();
		}

		/// <summary>
		/// Disable this trait (add cooldown).
		/// </summary>
		private void DisableTrait() {
			_cooldown = _traitData.Trigger.Delay;
			_traitGroup.MarkAsChanged();
		}

		/// <summary>
		/// Applies the trait.
		/// </summary>
		/// <param name="triggerTarget">Trigger target.</param>
		/// <param name="effectTarget">Effect target.</param>
		public void ApplyTrait(PlayerController triggerTarget, PlayerController effectTarget) {
			ApplyTrait(triggerTarget, new PlayerController[] { effectTarget });
		}

		/// <summary>
		/// Applies the trait on instance.
		/// </summary>
		/// <param name="triggerTarget">Trigger target.</param>
		/// <param name="effectTargets">Effect targets.</param>
		public void ApplyTrait(PlayerController triggerTarget, IEnumerable<PlayerController> effectTargets) {
			// An effect still running is taken off its players before the trait is applied again.
			if (_duration > 0f && _affectedPlayer != null) {
				RemoveTrait();
			}

			// Instant traits apply nothing to players here; only their EffKey is returned by the
			// trait group.
			if (!_traitData.Effect.EffType.Equals("Instant")) {
				foreach (PlayerController target in effectTargets) {
					target.Ability.ApplyTrait(this);
				}

				_duration = GetTraitTime(_traitData.Effect.Duration);
			}
			else {
				_duration = 0f;
			}

			_triggerTarget = triggerTarget;
			_affectedPlayer = effectTargets;
			// A configured Cooldown of 0 becomes float.MaxValue, so that trait fires once and then
			// never again.
			_cooldown = GetTraitTime(_traitData.Effect.Cooldown);
			// The trait group rebuilds its links on its next update, which drops this trait while
			// it is in cooldown.
			_traitGroup.MarkAsChanged();

			MatchController.Instance.TraitAnimQueue.Add(this);
		}

		/// <summary>
		/// Remove this trait from effected player.
		/// </summary>
		private void RemoveTrait() {
			_enableEffect = false;
			_duration = 0f;

			// Each player given the trait by ApplyTrait has it removed here.
			foreach (PlayerController target in _affectedPlayer) {
				target.Ability.RemoveTrait(this);
				target.Viewer.AdjustAura();
			}

			// Clear reference.
			_affectedPlayer = null;
		}

        /// <summary>
        /// Set time value to maximum float on non duration trait.
        /// </summary>
        /// <returns>The trait time.</returns>
        /// <param name="time">Time.</param>
		private float GetTraitTime(float time) {
			// Zero means "no limit" here, not "no time".
			if (time == 0f) {
				return float.MaxValue;
			}

			return time;
		}

		/// <summary>
		/// Shows the trait activate animation.
		/// </summary>
		public void ShowActivateAnim() {
			if (_traitData.IsPositive) {
				UtilGeneral.InstantiateObject("3D Assets/VFX/vfx_TraitPositive", _player.Viewer.PlayerSlot.SlotContainer);
				_player.Sound.PlayTraitPositive();
			}
			else {
				UtilGeneral.InstantiateObject("3D Assets/VFX/vfx_TraitNegative", _player.Viewer.PlayerSlot.SlotContainer);
				_player.Sound.PlayTraitNegative();
			}
		}

		/// <summary>
		/// Shows the affected players a notification that they were affect by this trait.
		/// </summary>
		public void ShowAffectedInfo() {
            switch (Effect.EffType) {
                case "Stats":
                case "StatsFlat":
                    Dictionary<string, string> affectInfo = new Dictionary<string, string>();

                    if (Effect.EffValue > 0f) {
                        affectInfo.Add(Effect.EffKey, "+");
                    }
                    else {
                        affectInfo.Add(Effect.EffKey, "-");
                    }

					foreach (PlayerController player in _affectedPlayer) {
						player.Billboard.ShowEffect(affectInfo);
					}

                    break;
            }
		}

		/// <summary>
		/// Adjusts the aura.
		/// </summary>
		public void AdjustAura() {
			_enableEffect = true;

			// Needs a prior ApplyTrait; after RemoveTrait the list is null.
			foreach (PlayerController target in _affectedPlayer) {
				target.Viewer.AdjustAura();
			}
		}
	}
}
