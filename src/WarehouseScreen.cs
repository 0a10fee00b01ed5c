/*
 * Top-level warehouse screen. PrepareScreen builds the content, fills the money labels and opens
 * the weapon tab. Ids added to RevealedWeapon and RevealedSkin during a visit are saved when the
 * player leaves through GoToHomeScreen. They are then taken out of the fresh-item sets, so their
 * badges are not rebuilt later.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TELVILIO
{
	public class WarehouseScreen : BaseExtendScreen<WarehouseScreen> {
		public WarehouseContent Content;

		public UILabel CashLabel;
		public UILabel BCoinsLabel;

		public HashSet<string> RevealedWeapon;
		public HashSet<string> RevealedSkin;


		protected override void Awake() {
			base.Awake ();

			// Created in Awake, before PrepareScreen runs, so the sets exist whenever revealed ids
			// are added.
			RevealedWeapon = new HashSet<string> ();
			RevealedSkin = new HashSet<string> ();
		}


		public override void PrepareScreen() {
			base.PrepareScreen ();
			Initialize ();
			WeaponTab ();
		}


		private void Initialize() {
			Content.Initialize ();
			ChangeMoneyVisual ();
		}


		public void ChangeMoneyVisual() {
			SelfUserCharData _userChar = SelfUserData.GetInstance ().UserCharData;
			CashLabel.text = UtilGeneral.DisplayCurrency(_userChar.GCash);
			BCoinsLabel.text = UtilGeneral.DisplayCurrency(_userChar.BCoins);
		}


		#region Button Events
		public void GoToHomeScreen() {
			// save & delete revealed item
			UserDataPersistenceSystem _persist = BasePersistenceSystem<UserDataPersistenceSystem>.GetInstance ();
			UserDataPersistenceSystem.UserRevealedItem _userRevealed = _persist.RevealedItem;
			UserDataPersistenceSystem.UserFreshItem _userFreshItem = _persist.FreshItem;

			_userRevealed.AddNewSet ("UserRevealedWeapon", RevealedWeapon);
			_userRevealed.AddNewSet ("UserRevealedSkin", RevealedSkin);
			_userRevealed.SaveData ();

			// Revealed weapons leave both the Tactic and the Warehouse fresh sets, skins only the
			// Warehouse set; both saves finish before the screen changes.
			_userFreshItem [EnumNotification.Location.Tactic].ExceptWith (RevealedWeapon);
			_userFreshItem [EnumNotification.Location.Warehouse].ExceptWith (RevealedWeapon);
			_userFreshItem [EnumNotification.Location.Warehouse].ExceptWith (RevealedSkin);
			_userFreshItem.SaveData ();

			UtilScreen.ChangeScreen ((int)EnumScreen.Home_Screen);
		}


		public void WeaponTab() {
			Content.Show (EnumShop.Weapon);
		}

		public void SkinTab() {
			Content.Show (EnumShop.Skin);
		}
		#endregion
	}
}
