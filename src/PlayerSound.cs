using UnityEngine;

namespace TELVILIO {
	/// <summary>
	/// Player sound controller.
	/// 
	/// Used to controll audio in player object.
	/// </summary>
	public class PlayerSound : MonoBehaviour {
		//========================= PUBLIC ==========================
        /// <summary>
        /// Sound controller for player 3D audios.
        /// </summary>
        public AudioSource Source;

        //======================== PRIVATE ==========================
		/// <summary>
		/// Pool of sound assets.
		/// </summary>
		private MatchPool _assetPool;

		/// <summary>
		/// The player's controller.
		/// </summary>
		private PlayerController _player;

		/// <summary>
		/// Initialize the player sound object.
		/// </summary>
		/// <param name="player">Player's controller.</param>
		public void Initialize(PlayerController player) {
			_assetPool = MatchController.Instance.AssetPool;
			_player = player;
		}

        /// <summary>
        /// Play shooting sound.
        /// </summary>
		public void PlayShoot() {
			PlaySound(MatchPool.Sound.Shoot);
		}

        /// <summary>
        /// Play reloading r sound.
        /// </summary>
		public void PlayReload() {
			PlaySound(MatchPool.Sound.Reload);
		}

        /// <summary>
        /// Play left foot step sound.
        /// </summary>
		public void PlayStepLeft() {
			PlaySound(MatchPool.Sound.StepLeft);
		}

        /// <summary>
        /// Play right foot step sound.
        /// </summary>
		public void PlayStepRight() {
			PlaySound(MatchPool.Sound.StepRight);
		}

        /// <summary>
        /// Play trait activated sound on possitive trait.
        /// </summary>
		public void PlayTraitPositive() {
			PlaySound(MatchPool.Sound.TraitPositive);
		}

        /// <summary>
        /// Play trait activated sound on negative trait.
        /// </summary>
		public void PlayTraitNegative() {
			PlaySound(MatchPool.Sound.TraitNegative);
		}

        /// <summary>
        /// Play dead sound base on player's gender.
        /// </summary>
		public void PlayDead() {
			// CostumeGender true picks the male death sound, the same convention LoadModel uses.
			if (_player.CostumeGender) {
				PlaySound(MatchPool.Sound.DiedMale);
			}
			else {
				PlaySound(MatchPool.Sound.DiedFemale);
			}
		}

		/// <summary>
		/// Play the sound of specific type.
		/// </summary>
		/// <param name="soundType">Sound type to play with pool.</param>
		private void PlaySound(MatchPool.Sound soundType) {
			// The mute flag is checked each time a sound plays, so a change applies to the next
			// sound.
			if (_player.Match.Screen.IsSFXMuted) {
				// SFX is muted, do nothing.
				return;
			}

			// PlayOneShot lets sounds overlap on the one source and does not cut off a clip
			// already playing.
			Source.PlayOneShot(_assetPool.GetSound(soundType));
		}
	}
}
