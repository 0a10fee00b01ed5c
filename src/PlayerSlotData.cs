using UnityEngine;

namespace TELVILIO {

	/// <summary>
	/// Player slot data.
	/// Used to represent player asset and share player controller's global data like bone.
	/// </summary>
	public class PlayerSlotData : MonoBehaviour {
		//============= PUBLIC ============

		/// <summary>
		/// Base object parent of player object.
		/// </summary>
		public Transform SlotContainer;

		/// <summary>
		/// Transfrom used to display hit effect on head.
		/// </summary>
		public Transform HitHead;

		/// <summary>
		/// Transfrom used to display hit effect on chest.
		/// </summary>
		public Transform HitChest;

		/// <summary>
		/// Transfrom used to hold ingame UI.
		/// </summary>
		public Transform UIAnchor;

        /// <summary>
        /// Minimap icon top left.
        /// </summary>
        public Transform TopLeft;

        /// <summary>
        /// Minimap icon bottom right.
        /// </summary>
        public Transform BottomRight;

		/// <summary>
		/// Forward camera for this player.
		/// </summary>
		public Transform ForwardCamera;

		/// <summary>
		/// Model controller object for male.
		/// </summary>
		public PlayerSkinController MPlayerModel;

		/// <summary>
		/// Model controller object for female.
		/// </summary>
		public PlayerSkinController FPlayerModel;

		/// <summary>
		/// Spine bone of male player.
		/// </summary>
		public Transform MSpineBone;
		
		/// <summary>
		/// Spine bone of female player.
		/// </summary>
		public Transform FSpineBone;

		/// <summary>
		/// Weapon holding bone of male player.
		/// </summary>
		public Transform MWeaponBone;

		/// <summary>
		/// Weapon holding bone of female player.
		/// </summary>
		public Transform FWeaponBone;
		
		/// <summary>
		/// Male player animator controller.
		/// </summary>
		public Animator MAnimController;

		/// <summary>
		/// Female player animator controller.
		/// </summary>
		public Animator FAnimController;

		/// <summary>
		/// Male player footstep left audio.
		/// </summary>
		public PlayerFootstep MFootstepLeft;

		/// <summary>
		/// Male player footstep right audio.
		/// </summary>
		public PlayerFootstep MFootstepRight;
		
		/// <summary>
		/// Female player footstep left audio.
		/// </summary>
		public PlayerFootstep FFootstepLeft;

		/// <summary>
		/// Female player footstep right audio.
		/// </summary>
		public PlayerFootstep FFootstepRight;

		//============ PRIVATE ============

		/// <summary>
		/// Current weapon type.
		/// </summary>
		private int _weaponType;

		/// <summary>
		/// False for female and true for male.
		/// </summary>
		private bool _isMale;

		/// <summary>
		/// Muzzle spawning position.
		/// </summary>
		private Vector3 _muzzlePosition;

		/// <summary>
		/// Muzzle spawning rotation.
		/// </summary>
		private Quaternion _muzzleRotation;
        private Mesh _tempPrevMesh;
        private Material _tempPrevMaterial;

		#region INTIALIZE DATA

		/// <summary>
		/// Gets the player model based on player's gender.
		/// </summary>
		/// <value>The player model data.</value>
		public PlayerSkinController PlayerModel {
			// _isMale is false until LoadModel runs, so every gendered getter before then gives
			// the female object.
			get { return _isMale ? MPlayerModel : FPlayerModel; }
		}

		/// <summary>
		/// Gets the spine bone based on player's gender.
		/// </summary>
		/// <value>Player's spine bone.</value>
		public Transform SpineBone {
			get { return _isMale ? MSpineBone : FSpineBone; }
		}

		/// <summary>
		/// Gets the weapon bone based on player's gender.
		/// </summary>
		/// <value>Player's weapon bone.</value>
		public Transform WeaponBone {
			get { return _isMale ? MWeaponBone : FWeaponBone; }
		}

		/// <summary>
		/// Gets the animation controller based on player's gender.
		/// </summary>
		/// <value>Player's animation controller.</value>
		public Animator AnimController {
			get { return _isMale ? MAnimController : FAnimController; }
		}

		/// <summary>
		/// Gets the footstep left data based on player's gender.
		/// </summary>
		/// <value>The footstep left data.</value>
		public PlayerFootstep FootstepLeft {
			get { return _isMale ? MFootstepLeft : FFootstepLeft; }
		}

		/// <summary>
		/// Gets the footstep right data based on player's gender.
		/// </summary>
		/// <value>The footstep right data.</value>
		public PlayerFootstep FootstepRight {
			get { return _isMale ? MFootstepRight : FFootstepRight; }
		}

		/// <summary>
		/// Loads the model based on selected gender.
		/// </summary>
		/// <param name="gender">If true, use male model else use female.</param>
		public void LoadModel(bool gender) {
			// The flag must be set before any getter is used, because all of them pick their
			// object from it.
			_isMale = gender;
			
			if (_isMale) {
				MPlayerModel.gameObject.SetActive(true);
				FPlayerModel.gameObject.SetActive(false);
			}
			else {
				MPlayerModel.gameObject.SetActive(false);
				FPlayerModel.gameObject.SetActive(true);
			}
		}

		#endregion

		#region MODEL PROCESS

		/// <summary>
		/// Switch the skin of weapon.
		/// </summary>
		/// <param name="skin">Skin.</param>
		/// <param name="weaponType">Weapon type. Used to assign muzzle effect type.</param>
		public void SwitchWeaponSkin(WeaponSkin skin, int weaponType) {
			// The skin must be switched before the muzzle data is copied, because PlayMuzzle then
			// reads the new values.
			skin.SwitchPart(PlayerModel);
			_muzzlePosition = skin.MuzzlePosition;
			_muzzleRotation = skin.MuzzleRotation;
			_weaponType = weaponType;
		}

		/// <summary>
		/// Enable disable C4 bomb renderer.
		/// </summary>
		/// <param name="active">True for visible false otherwise.</param>
		public void BombSetActive(bool active) {
			PlayerModel.BombObject.SetActive(active);
		}

		/// <summary>
		/// Temporary use bomb skin.
		/// </summary>
		public void TempSwitchSkinBomb() {
            // The current mesh and material are stored so TempRevertSkin can put them back. A
            // second temporary switch before a revert overwrites them and loses the first skin.
            _tempPrevMesh = PlayerModel.WeaponSkin.sharedMesh;
            _tempPrevMaterial = PlayerModel.WeaponSkin.sharedMaterial;
            // sharedMesh and sharedMaterial are assigned, not copied, so no new mesh or material
            // instance is created.
            SkinnedMeshRenderer bomb = MatchController.Instance.AssetPool.GetBomb().MainMesh;
            PlayerModel.WeaponSkin.sharedMesh = bomb.sharedMesh;
            PlayerModel.WeaponSkin.sharedMaterial = bomb.sharedMaterial;
		}

		/// <summary>
		/// Temporary use explosive skin.
		/// </summary>
		/// <param name="weaponID">Weapon identifier.</param>
		public void TempSwitchSkinExplosive(string weaponID) {
            _tempPrevMesh = PlayerModel.WeaponSkin.sharedMesh;
            _tempPrevMaterial = PlayerModel.WeaponSkin.sharedMaterial;
			SkinnedMeshRenderer explosive = MatchController.Instance.AssetPool.GetWeapon(weaponID).MainMesh;
			PlayerModel.WeaponSkin.sharedMesh = explosive.sharedMesh;
            PlayerModel.WeaponSkin.sharedMaterial = explosive.sharedMaterial;
		}

        /// <summary>
        /// Revert skin to previous assigned mesh and material.
        /// </summary>
        public void TempRevertSkin()
        {
            // This must follow a temporary switch; otherwise the stored fields are null and the
            // weapon is left with no mesh or material.
            PlayerModel.WeaponSkin.sharedMesh = _tempPrevMesh;
            PlayerModel.WeaponSkin.sharedMaterial = _tempPrevMaterial;
            _tempPrevMesh = null;
            _tempPrevMaterial = null;
        }

		/// <summary>
		/// Defuse action only.
		/// </summary>
		public void DefuseHideWeapon() {
			PlayerModel.WeaponSkin.gameObject.SetActive(false);
		}

		/// <summary>
		/// Defuse action only.
		/// </summary>
		public void DefuseShowWeapon() {
			PlayerModel.WeaponSkin.gameObject.SetActive(true);
		}

		#endregion

		/// <summary>
		/// Generate muzzle effect.
		/// </summary>
		public void PlayMuzzle() {
			GameObject muzzle = MatchController.Instance.AssetPool.GetMuzzle(_weaponType);
            // The muzzle is parented to the slot container and is not placed under the weapon
            // bone, so it does not follow later bone movement.
            UtilGeneral.SetParent(muzzle, SlotContainer);

			// The muzzle offset is local to the weapon bone and is turned into a world position
			// here.
			muzzle.transform.position = WeaponBone.TransformPoint(_muzzlePosition);

			// Weapon type 6 uses the skin's muzzle rotation as it is, at full scale. Every other
			// type gets an extra -90 degree yaw and is scaled to 0.12.
			if (_weaponType == 6) {
				muzzle.transform.rotation = WeaponBone.rotation * _muzzleRotation;
				muzzle.transform.localScale = Vector3.one;
			}
			else {
				muzzle.transform.rotation = (WeaponBone.rotation * _muzzleRotation) * Quaternion.Euler(0f, -90f, 0f);
				muzzle.transform.localScale = Vector3.one * 0.12f;
			}

			// It is activated last, so it first appears already in its final position.
			muzzle.SetActive(true);
		}
	}
}
