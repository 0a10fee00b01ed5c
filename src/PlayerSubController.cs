namespace TELVILIO {
	/// <summary>
	/// Player sub controller.
	/// 
	/// Use as abstract base class for player controller.
	/// Actually 99% used for NPC.
	/// </summary>
	public abstract class PlayerSubController {
		/// <summary>
		/// Update interval time.
		/// </summary>
		public const float UpdateInterval = 0.03f;

		/// <summary>
		/// The owner player controller.
		/// </summary>
		public PlayerController Player;

		/// <summary>
		/// Every timer in subclasses counts down by UpdateInterval per call, so the caller must
		/// call MatchUpdate every 0.03 s for seconds to stay true.
		/// </summary>
		public PlayerSubController(PlayerController player) {
			Player = player;
		}

		/// <summary>
		/// Update function called from player controller.
		/// </summary>
		public abstract void MatchUpdate();
	}
}
