/*
 * Drives the warehouse tabs and the new-item badges. Initialize builds the card pool and the badge
 * state, and Show and the Tab handlers pass a weapon or costume type to WarehouseContainer.
 * NotifInit sorts the persisted fresh ids into per-badge lists and lights each badge whose list is
 * non-empty, counting lit badges. UpdateNotification removes one id and turns a badge off once its
 * list empties, then the tab badge once none stay lit. It reads the dictionaries NotifInit builds,
 * so NotifInit must run first.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TELVILIO
{
	public class WarehouseContent : MonoBehaviour {

		public WarehouseContainer Container;

		public GameObject TabWeapon;
		public GameObject TabSkin;

		public BlockToggleVisual ToggleRifle;
		public BlockToggleVisual ToggleCT;

		public GameObject NotifTabWeapon;
		public GameObject NotifTabCostume;
		public GameObject[] NotifWeaponType;
		public GameObject[] NotifCostumeType;

		/// <summary>
		/// Keyed by badge index into NotifWeaponType or NotifCostumeType; each value holds the ids
		/// still unseen for that badge.
		/// </summary>
		private Dictionary<int, List<string>> _weaponDict;
		private Dictionary<int, List<string>> _costumeDict;

		/// <summary>
		/// Number of type badges currently lit; the tab badge stays on while this is above zero.
		/// </summary>
		private int _weaponNotifActive;
		private int _costumeNotifActive;


		public void Initialize() {
			Container.Initialize ();
			NotifInit ();
		}
			

		public void Show(EnumShop type) {
			switch (type) {
			case EnumShop.Weapon: 
				TabWeapon.SetActive (true);
				TabSkin.SetActive (false);
				// Each tab opens on its first category, Rifle or CT, and selects that toggle so
				// the highlight matches the cards shown.
				TabRifle ();
				ToggleRifle.Select ();
				break;

			case EnumShop.Skin:
				TabWeapon.SetActive (false);
				TabSkin.SetActive (true);
				TabCT ();
				ToggleCT.Select ();
				break;
			default:
				Debug.LogError ("Type not recognize.");
				break;
			}		
		}


		#region Button Events

		// === Tab Weapon ===
		public void TabRifle() {
			Container.ShowWeapon (EnumWeapon.Rifle);	
		}
		public void TabSniper() {
			Container.ShowWeapon (EnumWeapon.Sniper);
		}
		public void TabShotgun() {
			Container.ShowWeapon (EnumWeapon.Shotgun);
		}
		public void TabSMG() {
			Container.ShowWeapon (EnumWeapon.SMG);
		}
		public void TabPistol() {
			Container.ShowWeapon (EnumWeapon.Pistol);
		}
		public void TabKnife() {
			Container.ShowWeapon (EnumWeapon.Knife);
		}
		public void TabExplosive() {
			Container.ShowWeapon (EnumWeapon.Explosive);
		}
		// === Tab Skin ===
		public void TabCT() {
			Container.ShowSkin (EnumCostume.MatchCT);
		}
		public void TabTero() {
			Container.ShowSkin (EnumCostume.MatchTero);
		}
		public void TabHead() {
			Container.ShowSkin (EnumCostume.PellanoHead);
		}
		public void TabTorso() {
			Container.ShowSkin (EnumCostume.PellanoTorso);
		}
		public void TabBottom() {
			Container.ShowSkin (EnumCostume.PellanoBottom);
		}
		public void TabFootwear() {
			Container.ShowSkin (EnumCostume.PellanoFootwear);
		}

		#endregion


		#region Notification
		/// <summary>
		/// Rebuilds badge state from the persisted Warehouse fresh set. Each id is classified as an
		/// owned weapon GID, a pellano costume or a match costume. Anything else is logged and
		/// skipped.
		/// </summary>
		private void NotifInit() {
			// get weapon/skin from what already revealed & what already in notif list
			UserDataPersistenceSystem _persist = BasePersistenceSystem<UserDataPersistenceSystem>.GetInstance ();
			UserDataPersistenceSystem.UserFreshItem _userFreshItem = _persist.FreshItem;
			HashSet<string> _notifList = _userFreshItem.Warehouse;

			_weaponDict = new Dictionary<int, List<string>> ();
			_costumeDict = new Dictionary<int, List<string>> ();

			// assume _notifList got new weapon & costume
			UserInventoryData _userInv = SelfUserData.GetInstance ().UserInventory;
			CollectionPellanoCostumes _colGH = CollectionPellanoCostumes.GetInstance ();
			CollectionMatchCostumes _colMatch = CollectionMatchCostumes.GetInstance ();
			foreach (string _id in _notifList) {
				// if weapon, assume user has it
				if (_userInv.WeaponList.ContainsKey (_id)) {
					GameWeaponBase _data = _userInv.GetWeaponByGID (_id);
					int _key = WeaponIndex (_data.WeaponType);
					if (!_weaponDict.ContainsKey (_key)) {
						_weaponDict.Add (_key, new List<string> ());
					}
					// The fresh list is a set, but two owned GIDs with the same WeaponID each add
					// that WeaponID, so the list can hold it twice and needs two removals before
					// its badge clears.
					_weaponDict [_key].Add (_data.WeaponID);
				}
				// if pellano costume, assume user has it
				else if (_colGH.HaveData (_id)) {
					GamePellanoCostumeData _data = _colGH.GetData (_id);
					int _key = ApparelIndex (_data.Type);
					if (!_costumeDict.ContainsKey (_key)) {
						_costumeDict.Add (_key, new List<string> ());
					}
					_costumeDict [_key].Add (_data.CostumeID);
				}
				// if match costume, assume user has it
				else if (_colMatch.HaveData (_id)) {
					GameMatchCostumeData _data = _colMatch.GetData (_id);
					int _key = SkinIndex (_data.Team);
					if (!_costumeDict.ContainsKey (_key)) {
						_costumeDict.Add (_key, new List<string> ());
					}
					_costumeDict [_key].Add (_data.CostumeID);
				} else {
					Debug.LogWarning (string.Format("[NOTIF] item id [{0}] not valid.", _id));
				}
			}

			// update GUI
			_weaponNotifActive = 0;
			// Badges are lit by array position, so a dictionary key with no matching array slot
			// lights nothing.
			for (int i = 0; i < NotifWeaponType.Length; i++) {
				GameObject _gui = NotifWeaponType [i];
				// on if item list > 0
				bool _active = _weaponDict.ContainsKey (i) && _weaponDict [i].Count > 0;
				_gui.SetActive (_active);
				if (_active) {
					_weaponNotifActive++;
				}
			}
			NotifTabWeapon.SetActive(_weaponNotifActive > 0);

			_costumeNotifActive = 0;
			for (int i = 0; i < NotifCostumeType.Length; i++) {
				GameObject _gui = NotifCostumeType [i];
				// on if item list > 0
				bool _active = _costumeDict.ContainsKey (i) && _costumeDict [i].Count > 0;
				_gui.SetActive (_active);
				if (_active) {
					_costumeNotifActive++;
				}
			}
			NotifTabCostume.SetActive(_costumeNotifActive > 0);

			Debug.Log (string.Format ("[NOTIF-ACTIVE] weapon: {0} costume: {1}", _weaponNotifActive, _costumeNotifActive));
		}


		public void UpdateNotification(bool isWeapon, string itemID) {
			if (isWeapon) {
				GameWeaponBase _data = SelfUserData.GetInstance ().UserInventory.GetWeaponByGID (itemID);
				int _key = WeaponIndex (_data.WeaponType);
				// A type with no badge list has nothing to clear.
				if (!_weaponDict.ContainsKey (_key)) {
					return;
				}
				// Remove returns false when the id is not listed, so a repeated call for the same
				// item does not lower the counter twice.
				bool _removed = _weaponDict [_key].Remove (_data.WeaponID);
				if (_removed && _weaponDict[_key].Count == 0) {
					NotifWeaponType [_key].SetActive (false);
					// check active notif
					if (--_weaponNotifActive == 0) {
						NotifTabWeapon.SetActive (false);
					}
				}
			} else {
				// find which costume
				CollectionPellanoCostumes _colGH = CollectionPellanoCostumes.GetInstance ();
				CollectionMatchCostumes _colMatch = CollectionMatchCostumes.GetInstance ();
				int _key;
				// Pellano data is checked before match data, the same order as in NotifInit, so an
				// id found in both collections gets the same key in both places.
				if (_colGH.HaveData (itemID)) {
					_key = ApparelIndex (_colGH.GetData (itemID).Type);
				} else if (_colMatch.HaveData (itemID)) {
					_key = SkinIndex (_colMatch.GetData (itemID).Team);
				} else {
					Debug.LogWarning (string.Format ("[NOTIF] item id [{0}] not valid.", itemID));
					return;
				}

				if (!_costumeDict.ContainsKey (_key)) {
					return;
				}
				bool _removed = _costumeDict [_key].Remove (itemID);
				if (_removed && _costumeDict [_key].Count == 0) {
					NotifCostumeType [_key].SetActive (false);
					// check active notif
					if (--_costumeNotifActive == 0) {
						NotifTabCostume.SetActive (false);
					}
				}
			}
		}


		/// <summary>
		/// Pellano type t maps to costume badge t + 1; type 0 gives 1.
		/// </summary>
		private int ApparelIndex(int pellanoCostumeType) {
			return pellanoCostumeType + 1;
		}


		/// <summary>
		/// Team "CT" gives costume badge 0; any other team string, null included, gives 1.
		/// </summary>
		private int SkinIndex(string matchSkinTeam) {
			int _v;
			if(matchSkinTeam == "CT") {
				_v = 0;
			} else {
				_v = 1;
			}
			return _v;
		}


		/// <summary>
		/// Weapon type t maps to weapon badge t - 1, so type 1 gives badge 0.
		/// </summary>
		private int WeaponIndex(int weaponType) {
			return weaponType - 1;
		}
		#endregion
	}
}
