/*
 * Lays out a horizontal strip of pooled cards for the owned weapons or skins of one type that can
 * still be placed. Initialize must run first: it seeds CardList with the template card and clones
 * five more. ShowWeapon and ShowSkin fill cards from index 0 in order, grow the pool when needed,
 * size the container and hide leftover cards. The Refresh methods repeat the last type shown.
 */
using UnityEngine;
using System.Collections.Generic;
namespace TELVILIO
{
	public class WarehouseContainer : MonoBehaviour {

		/// <summary>
		/// Horizontal spacing per card in local units, and the width each card adds to the
		/// container.
		/// </summary>
		private const int _blockWidth = 200;
		private const int _minContainerWidth = 1104;

		public WarehouseCardUI Card;

		[HideInInspector]
		public List<WarehouseCardUI> CardList;

		public UIWidget Container;
		public UIScrollView ScrollView;
		public GameObject EmptyInfo;
		public GameObject Scrollbar;

		private EnumWeapon _weaponType;
		private EnumCostume _costumeType;



		public void Initialize() {
			// create pooling cards
			int MaxCards = 5;

			// The template becomes card 0 and keeps its own position; only clones go through
			// ChangeCardPosition, so they sit at x = 200, 400 ... 1000, giving six cards.
			CardList.Add (Card);

			for (int i = 0; i < MaxCards; i++) {
				GetNewCard ();
			}
		}



		public void ShowWeapon(EnumWeapon weaponType) {
			_weaponType = weaponType;

			// data source
			SelfUserData _user = SelfUserData.GetInstance ();
			SelfUserCharData _userChar = _user.UserCharData;
			UserInventoryData _userInv = _user.UserInventory;

			// browse owned weapons
			int _idx = 0;
			foreach (KeyValuePair<string, UserInventoryData.InventoryWeapon> _w in _userInv.WeaponList) {
				string _gid = _w.Key;
				UserInventoryData.InventoryWeapon _weaponInventory = _w.Value;
				GameWeaponBase _game = _userInv.DictWeponGID[_gid];
				// create card
				bool isMatchType = UtilWeapon.IntTypeToEnumWeapon (_game.WeaponType) == weaponType;
				if (isMatchType && !_userChar.Team.IsWeaponEquipped(_gid) && !UtilWeapon.IsDefaultWeapon(_weaponInventory.WeaponID)) {
					WarehouseCardUI _card = GetCard (_idx);
					_card.gameObject.SetActive (true);
					_card.DisplayWeapon (_gid);
					// _idx counts only accepted items, so it ends as the number of cards shown.
					_idx++;
				}
			}
		
			// Example: 3 cards give max(1104, 600) = 1104; 9 cards give 1800 and also turn the
			// scrollbar on.
			ChangeContainerWidth (_idx);
			ScrollView.ResetPosition ();
			EmptyInfo.SetActive (_idx == 0);
			Scrollbar.SetActive (_idx > 7);

			// hide unused
			for (; _idx < CardList.Count; _idx++) {
				CardList [_idx].gameObject.SetActive (false);
			}
		}


		public void ShowSkin(EnumCostume costumeType) {
			_costumeType = costumeType;

			// data source
			UserInventoryData _userInv = SelfUserData.GetInstance ().UserInventory;

			// browse owned skins
			int _idx = 0;
			if (UtilCostume.IsMatchType (costumeType)) {
				// Data Match Costume
				CollectionMatchCostumes _col = CollectionMatchCostumes.GetInstance ();
				foreach (KeyValuePair<string, UserInventoryData.EquipAmountData> _m in _userInv.MatchSkinList) {
					string _cid = _m.Key;
					GameMatchCostumeData _costume = _col.GetData (_cid);
					// create card
					bool isMatchType = UtilCostume.TypeMatchToEnum (_costume.Team) == costumeType;
					// Copies already given to players do not count: Amount 3 with 2 players leaves
					// 1, so the card shows. One card is shown per costume id, whatever the stock.
					int availableStock = _m.Value.Amount - _m.Value.PlayerList.Count;
					if (isMatchType && !UtilCostume.IsDefaultMatchCostume (_cid) && availableStock > 0) {
						WarehouseCardUI _card = GetCard (_idx);
						_card.gameObject.SetActive (true);
						_card.DisplaySkin (_costume.CostumeID, costumeType);
						_idx++;
					}
				}
			} else {
				// Data Pellano Costume
				CollectionPellanoCostumes _col = CollectionPellanoCostumes.GetInstance ();
				foreach (KeyValuePair<string, UserInventoryData.EquipAmountData> _o in _userInv.PellanoCostumeList) {
					string _cid = _o.Key;
					GamePellanoCostumeData _costume = _col.GetData (_cid);
					// create card
					bool isMatchType = UtilCostume.TypePellanoToEnum(_costume.Type) == costumeType;
					int availableStock = _o.Value.Amount - _o.Value.PlayerList.Count;
					if (isMatchType && !UtilCostume.IsDefaultGHCostume (_cid) && availableStock > 0) {
						WarehouseCardUI _card = GetCard (_idx);
						_card.gameObject.SetActive (true);
						_card.DisplaySkin (_costume.CostumeID, costumeType);
						_idx++;
					}
				}
			}
			ChangeContainerWidth (_idx);
			ScrollView.ResetPosition ();
			EmptyInfo.SetActive (_idx == 0);
			Scrollbar.SetActive (_idx > 7);

			// hide unused
			for (; _idx < CardList.Count; _idx++) {
				CardList [_idx].gameObject.SetActive (false);
			}	
		}


		public void RefreshWeaponContainer() {
			// Reuses the type from the last ShowWeapon call; before any call the field holds the
			// enum's default value.
			ShowWeapon (_weaponType);
		}


		public void RefreshSkinContainer() {
			ShowSkin (_costumeType);
		}


		private WarehouseCardUI GetCard(int index) {
			// Callers ask for indices in order from 0, so here index equals Count and the new card
			// is appended at exactly that index.
			if (index >= CardList.Count) {
				return GetNewCard ();
			}
			return CardList [index];
		}

		private WarehouseCardUI GetNewCard() {
			WarehouseCardUI newCard = UtilGeneral.InstantiateObject<WarehouseCardUI> (Card.gameObject, transform);
			ChangeCardPosition (newCard.transform);
			CardList.Add (newCard);
			return newCard;
		}

		private void ChangeCardPosition(Transform card) {
			// Count is read before the card is added, so the card at list index n sits at x = n *
			// 200.
			float _xPos = CardList.Count * _blockWidth;
			Vector3 _pos = new Vector3 (_xPos, 0f, 0f);
			card.transform.localPosition = _pos;
		}

		private void ChangeContainerWidth(int cardCount) {
			Container.width = Mathf.Max (_minContainerWidth, cardCount * _blockWidth);
		}
	}
}
