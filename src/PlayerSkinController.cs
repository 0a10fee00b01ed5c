using UnityEngine;

namespace TELVILIO {
	/// <summary>
	/// Player skin controller.
	/// 
	/// Used for provide component for assigning skin to player.
	/// </summary>
	public class PlayerSkinController : MonoBehaviour {
		//=============== PUBLIC ==================
		/// <summary>
		/// Character skin model system.
		/// </summary>
		public SkinnedMeshRenderer CharaSkin;

		/// <summary>
		/// Weapon skin model system.
		/// </summary>
		public SkinnedMeshRenderer WeaponSkin;

        /// <summary>
        /// Weapon magazine model.
        /// </summary>
        public SkinnedMeshRenderer MagzSkin;
		
		/// <summary>
		/// C4 Skin renderer because it has child renderer.
		/// </summary>
		public SkinnedMeshRenderer C4Skin;

		/// <summary>
		/// Bomb object.
		/// </summary>
		public GameObject BombObject;

		/// <summary>
		/// Default muzzle position for weapons.
		/// </summary>
		public Vector3 MuzzlePosition;

		/// <summary>
		/// Default muzzle rotation for weapons.
		/// </summary>
		public Quaternion MuzzleRotation;

		#region SKIN PROCESS

		/// <summary>
		/// Switchs the character skin.
		/// </summary>
		/// <param name="skin">Skin.</param>
		public void SwitchSkin(CustomSkin skin) {
			// Both renderers are turned back on before the skin applies, because HideWeapon and
			// the defuse path turn the weapon off.
			CharaSkin.gameObject.SetActive(true);
			WeaponSkin.gameObject.SetActive(true);

			skin.SwitchPart(this);
		}

		/// <summary>
		/// Hides the weapon.
		/// </summary>
		public void HideWeapon() {
			WeaponSkin.gameObject.SetActive(false);
		}

		#endregion
	}
}
