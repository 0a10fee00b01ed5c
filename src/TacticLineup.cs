/*
 * Edits the five-seat team lineup held by TacticData and keeps the seat views, detail panel,
 * footer, repair total and synergy in step with it. Initialize must run first, since it fetches
 * TacticData, stores the synergy callback and picks the starting seat. The seat views and
 * selection panels receive this lineup in their own Initialize calls. Repairs total the cost of
 * lost durability, send the request through TacticRequestHandler, then apply the same cost
 * locally. Tutorial step 7 drives a chain from player substitution through weapon equip to the
 * card tab.
 */
namespace TELVILIO
{
	using System.Collections.Generic;
	using UnityEngine;

	public class TacticLineup : MonoBehaviour
	{
		public ButtonTELVILIO ButtonSwitchCustome;
		public ButtonToggle ToggleSwitchCostume;
		public ButtonTELVILIO ButtonFillPlayer;
		public ButtonTELVILIO ButtonFillWeapon;
		public ButtonTELVILIO ButtonClearAll;

		public List<TacticLineupPlayer> LineupPlayers;
		public TacticLineupDetail LineupDetail;

		[Header("Item Select")]
		public TacticSelectPlayer PlayerSelect;
		public TacticSelectWeapon WeaponSelect;

		[Header("Popup")]
		public TacticPopupRepairSingle PopupRepairSingle;
		public TacticPopupRepairAll PopupRepairAll;

		[Header("Footer")]
		public TacticLineupInfo LineupFooter;
		public UILabel LabelRepairAll;
		public ButtonTELVILIO ButtonRepairAll;
		public ButtonTELVILIO ButtonRepairAllInfo;

		private TacticData _data;
		private string _teamLogo;
		private System.Action _refreshSynergy;

		/// <summary>
		/// This is the seat shown in the detail panel. Initialize sets it to the first seat with a
		/// player: seats 0 and 1 empty with seat 2 filled gives 2, and it stays 0 when all five
		/// seats are empty.
		/// </summary>
		public int SelectedPlayerIndex { get; private set; }
		/// <summary>
		/// This is the costume variant drawn on every seat, cycled 1, 2, 3 by SwitchCostume. It is
		/// reset to 1 on each Initialize.
		/// </summary>
		public int CostumeType { get; private set; }

		public void Awake()
		{
			EventDelegate.Set(ButtonSwitchCustome.OnFinished, SwitchCostume);
			EventDelegate.Set(ButtonFillPlayer.OnFinished, LineupAutoFill);
			EventDelegate.Set(ButtonFillWeapon.OnFinished, WeaponAutoFill);
			EventDelegate.Set(ButtonClearAll.OnFinished, ClearConfirm);
			EventDelegate.Set(ButtonRepairAll.OnFinished, RepairAllConfirm);
			EventDelegate.Set(ButtonRepairAllInfo.OnFinished, ShowRepairInfo);
		}

		public void Initialize(System.Action refreshSynergy)
		{
			_data = TacticData.GetInstance();
			_refreshSynergy = refreshSynergy;
			_teamLogo = SelfUserData.GetInstance().UserCharData.Team.Logo;
			CostumeType = 1;

			SelectedPlayerIndex = 0;
			for (int i = 0; i < 5; ++i)
			{
				if (!string.IsNullOrEmpty(_data.SeatLineup[i].PlayerID))
				{
					SelectedPlayerIndex = i;
					break;
				}
			}

			for (int i = 0; i < 5; ++i)
				LineupPlayers[i].Initialize(i, this);

			LineupDetail.Initialize(this);
			LineupFooter.Initialize();
			PlayerSelect.Initialize(this);
			WeaponSelect.Initialize(this);
			// Both selection panels start hidden; SubstitutePlayer and SubstituteWeapon show them.
			PlayerSelect.gameObject.SetActive(false);
			WeaponSelect.gameObject.SetActive(false);
			RefreshCostumeButton();
			RefreshRepair();
		}

		public void Refresh()
		{
			for (int i = 0; i < 5; ++i)
				LineupPlayers[i].Refresh();

			LineupDetail.Refresh();
			LineupFooter.Refresh();
			RefreshRepair();
			// Refresh redraws everything, including synergy and the screen's BCoins label, so it
			// follows bulk edits such as auto fill, clear and repair.
			_refreshSynergy();

			var screen = TacticScreen.GetInstance();
			screen.RefreshCurrency();
		}

		public void ChangePlayer(int index, string playerID)
		{
			_data.ChangePlayer(index, playerID);
			LineupPlayers[index].Refresh();
			// Only the detail's player part is redrawn, and only when the changed seat is the one
			// shown. Player changes refresh synergy but not the repair total; ChangeWeapon does
			// the reverse.
			if (index == SelectedPlayerIndex)
				LineupDetail.RefreshPlayer();

			LineupFooter.Refresh();
			_refreshSynergy();
		}

		public void ChangeWeapon(int index, int weaponCategory, string weaponGID)
		{
			_data.ChangeWeapon(index, weaponCategory, weaponGID);
			LineupPlayers[index].Refresh();
			if (index == SelectedPlayerIndex)
				LineupDetail.RefreshWeapon();

			LineupFooter.Refresh();
			RefreshRepair();
		}

		public void SelectPlayer(int index)
		{
			var oldIndex = SelectedPlayerIndex;
			SelectedPlayerIndex = index;
			// Both the old and new seats are refreshed so each redraws against the new
			// SelectedPlayerIndex. An old index of -1 is skipped.
			if (oldIndex != -1)
				LineupPlayers[oldIndex].Refresh();
			LineupPlayers[index].Refresh();
			LineupDetail.Refresh();
		}

		private void SwitchCostume()
		{
			// Any value outside 1 to 3 is left as it is.
			switch (CostumeType)
			{
				case 1:
					CostumeType = 2;
					break;
				case 2:
					CostumeType = 3;
					break;
				case 3:
					CostumeType = 1;
					break;
			}

			for (int i = 0; i < 5; ++i)
				LineupPlayers[i].RefreshCostume();

			RefreshCostumeButton();
		}

		private void RefreshCostumeButton()
		{
			UtilImage.SetToggleCostumeTactic(ToggleSwitchCostume, CostumeType, _teamLogo);
		}

		private void RefreshRepair()
		{
			var totalRefillPrice = _data.GetTotalRefillPrice();
			// A zero or negative total shows 0 and disables the repair-all button.
			if (totalRefillPrice > 0)
			{
				LabelRepairAll.text = UtilTextFormat.FormatNumber(totalRefillPrice);
				ButtonRepairAll.isEnabled = true;
			}
			else
			{
				LabelRepairAll.text = "0";
				ButtonRepairAll.isEnabled = false;
			}
		}

		private void LineupAutoFill()
		{
			_data.LineupAutoFill();
			Refresh();
			GeneralPopUpConfirmation.ShowInformation("Auto Fill Succeed", "All vacant slots for team selection have been optimized");
		}

		private void WeaponAutoFill()
		{
			_data.WeaponAutoFill();
			Refresh();
			GeneralPopUpConfirmation.ShowInformation("Auto Fill Succeed", "All vacant slots for weapon selection have been optimized");
		}

		public void SubstitutePlayer()
		{
			PlayerSelect.Show(SelectedPlayerIndex);
			// In tutorial step 7 the first listed player is clicked automatically, which leads on
			// through PlayerCardTacticUI to SubstituteWeapon(0).
			TutorialManager.HandleTutorialUI(7, () =>
			{
				PlayerSelect.ListPlayer[0].OnClickCard();
			});
		}

		public void SubstituteWeapon(int weaponIndex)
		{
			WeaponSelect.Show(SelectedPlayerIndex, weaponIndex);
			// Each nested step waits for the next tutorial step 7 call. The steps select the first
			// weapon, equip it, then run CardCTButton's handlers to open the card tab.
			TutorialManager.HandleTutorialUI(7, () =>
			{
				WeaponSelect.SelectCard(WeaponSelect.ListWeapon[0]);
				TutorialManager.HandleTutorialUI(7, () =>
				{
					WeaponSelect.ListWeapon[0].ButtonEquipOnClick();
					TutorialManager.HandleTutorialUI(7, () =>
					{
						var screen = TacticScreen.GetInstance();
						EventDelegate.Execute(screen.CardCTButton.OnFinished);
					});
				});
			});
		}

		private void ClearConfirm()
		{
			var title = "Clear Line Up";
			var message = "This action will clear your team's line up.\nAre you sure?";
			// ClearAll runs only on OK; Cancel passes null.
			GeneralPopUpConfirmation.ShowConfirmation(title, message, "OK", "Cancel", ClearAll, null);
		}

		private void ClearAll()
		{
			_data.ClearAll();
			Refresh();
		}

		public void RepairConfirm(string weaponGID)
		{
			PopupRepairSingle.Show(weaponGID, action =>
			{
				var weaponGIDs = new List<string>();
				weaponGIDs.Add(weaponGID);
				// A single repair reuses the multi path with a one-item list. The action comes
				// from the popup and runs after the local update.
				RepairWeaponMulti(weaponGIDs, action);
			});
		}

		public void RepairAllConfirm()
		{
			var weaponGIDs = new List<string>();
			int totalRepairPrice = 0;
			var maxDurability = BaseInstanceSystem<SystemStatic>.GetInstance().General.MaxDurability;

			var userInventory = SelfUserData.GetInstance().UserInventory;
			var listStaticWeapon = CollectionWeapons.GetInstance();

			// Sums the repair cost over every non-empty weapon slot in the lineup, skipping
			// weapons with no refill price or at full durability.
			foreach (var playerSeat in _data.SeatLineup)
				foreach (var weaponGID in playerSeat.Weapon)
				{
					if (string.IsNullOrEmpty(weaponGID))
						continue;

					var userWeapon = userInventory.WeaponList[weaponGID];
					var staticWeapon = listStaticWeapon.GetData(userWeapon.WeaponID);
					if (staticWeapon.RefillPrice <= 0)
						continue;

					if (userWeapon.Durability >= maxDurability)
						continue;

					// Cost is lost durability times refill price: max 100, durability 70 and price
					// 5 give 30 × 5 = 150.
					var durabilityLost = maxDurability - userWeapon.Durability;
					totalRepairPrice += durabilityLost * staticWeapon.RefillPrice;
					weaponGIDs.Add(weaponGID);
				}

			var weaponCount = weaponGIDs.Count;

			var charData = SelfUserData.GetInstance().UserCharData;
			// The whole total is checked up front; when BCoins fall short, nothing is sent and no
			// popup opens.
			if (charData.BCoins < totalRepairPrice)
			{
				GeneralPopUpConfirmation.ShowCostNotEnough("BCoins");
				return;
			}

			PopupRepairAll.Show(weaponCount, totalRepairPrice, action =>
			{
				RepairWeaponMulti(weaponGIDs, action);
			});
		}

		public void RepairWeaponMulti(List<string> weaponGIDs, System.Action action)
		{
			TacticRequestHandler.RefillWeapon(weaponGIDs, () =>
			{
				// The local update runs before action, so the caller's callback sees the refilled
				// weapons and the new balance.
				RepairWeaponMultiAfter(weaponGIDs);
				action();
			});
		}

		private void RepairWeaponMultiAfter(List<string> weaponGIDs)
		{
			var userData = SelfUserData.GetInstance();
			var charData = userData.UserCharData;
			var userInventory = userData.UserInventory;

			var maxDurability = BaseInstanceSystem<SystemStatic>.GetInstance().General.MaxDurability;
			var listStaticWeapon = CollectionWeapons.GetInstance();

			foreach (var weaponGID in weaponGIDs)
			{
				var userWeapon = userInventory.WeaponList[weaponGID];
				var weaponID = userWeapon.WeaponID;
				// Durability is read before RefillWeapon is called for the weapon. The deducted
				// amount uses the same formula as RepairAllConfirm.
				var durabilityLost = maxDurability - userWeapon.Durability;
				var staticWeapon = listStaticWeapon.GetData(weaponID);
				var refillPrice = staticWeapon.RefillPrice;
				var totalPrice = durabilityLost * refillPrice;

				userInventory.RefillWeapon(weaponGID);
				charData.ModifyBCoins(-totalPrice);
			}

			Refresh();
		}

		private void ShowRepairInfo()
		{
			Tooltip.ShowTooltip("Repair All Cost", string.Format("Amount of {0} needed to repair all equipped weapon in your team", "BCoins"));
		}

		public void OnClosePopupProfile()
		{
			var pool = CallbackPool.Instance;
			if (pool.UpdatedPlayerIDs.Count > 0)
			{
				LineupPlayers[SelectedPlayerIndex].Refresh();
				LineupDetail.Refresh();
				HomeAdditionalInfo.GetInstance().PlayerCostumeUpdateList.UnionWith(pool.UpdatedPlayerIDs);
			}

			// The set is cleared whether or not it was used, so the next profile popup starts from
			// empty.
			pool.UpdatedPlayerIDs.Clear();
		}
	}
}
