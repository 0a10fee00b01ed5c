using System.Collections.Generic;

namespace TELVILIO {

	/// <summary>
	/// Player trait group.
	/// Manages all of player traits and bind link trait.
	/// </summary>
	public class PlayerTraitGroup {
		private PlayerController _player;
		private List<PlayerTraitController> _traitList;
		private bool _changed;
		private Dictionary<string, List<PlayerTraitController>> _traitLink;

		public PlayerTraitGroup(PlayerController player, List<string> traitIDs) {
			_player = player;
			_changed = false;
			_traitList = new List<PlayerTraitController>();

			foreach (string traitId in traitIDs) {
				// Null or empty IDs are skipped, so the list can hold empty slots.
				if (!string.IsNullOrEmpty(traitId)) {
					_traitList.Add(new PlayerTraitController(this, player, traitId));
				}
			}
			
			// The link must be built here, because CheckTrait reads it right away.
			RefreshLink();
		}

		/// <summary>
		/// Checks all trait in this group.
		/// </summary>
		/// <returns>The trait results.</returns>
		/// <param name="triggerCode">Trigger code.</param>
		public List<string> CheckTrait(string triggerCode) {
			return CheckTrait(triggerCode, null);
		}

		/// <summary>
		/// Checks all trait in this group.
		/// </summary>
		/// <returns>The result of checking all trait in this group.</returns>
		/// <param name="triggerCode">Trigger code.</param>
		/// <param name="target">Target.</param>
		public List<string> CheckTrait(string triggerCode, PlayerController target) {
			List<string> results = new List<string>();

			if (_traitLink.ContainsKey(triggerCode)) {
				// Traits that go into cooldown during this loop mark the group changed, but the
				// list is only rebuilt on the next MatchUpdate, so the loop can continue safely.
				foreach (PlayerTraitController traitController in _traitLink[triggerCode]) {
					if (traitController.TriggerTrait()) {
						if (traitController.Effect.EffType.Equals("Instant")) {
							results.Add(traitController.Effect.EffKey);
						}

						switch (traitController.Effect.Target) {
							case "Self":
								// With no target given, this player is this trait's trigger
								// target; the traits after it are still given none.
                                traitController.ApplyTrait(target ?? _player, _player);
								break;
							case "Opp":
								// With no target given, an Opp trait gets null as its effect
								// target.
								traitController.ApplyTrait(target, target);
								break;
						}
					}
				}
			}

			return results;
		}

		/// <summary>
		/// Mark that this trait group has been changed.
		/// </summary>
		public void MarkAsChanged() {
			_changed = true;
		}

		/// <summary>
		/// Match update.
		/// </summary>
		public void MatchUpdate() {
			foreach (PlayerTraitController traitController in _traitList) {
				traitController.MatchUpdate();
			}

			if (_changed) {
				// The rebuild runs after every trait has ticked, so all cooldowns that ended in
				// this update are linked again at once.
				RefreshLink();
				_changed = false;
			}
		}

		/// <summary>
		/// Refreshs the dictionary link of trigger code with trait controller.
		/// </summary>
		private void RefreshLink() {
			_traitLink = new Dictionary<string, List<PlayerTraitController>>();

			foreach (PlayerTraitController traitController in _traitList) {
				// Traits in cooldown are left out, so CheckTrait never even rolls for them.
				if (traitController.InCooldown) {
					continue;
				}

				string triggerCode = traitController.TriggerCode;

				if (!_traitLink.ContainsKey(triggerCode)) {
					_traitLink.Add(triggerCode, new List<PlayerTraitController>());
				}

				_traitLink[triggerCode].Add(traitController);
			}
		}
	}
}
