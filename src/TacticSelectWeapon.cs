/*
 * A popup for choosing which weapon goes into one slot of one lineup seat. Initialize must run
 * first, because Show reads the shared TacticData and later calls back into the TacticLineup. Show
 * displays the weapon currently in that slot. For the main slot it also turns on weapon-type
 * filter buttons. RefreshSelection then fetches the candidate weapon IDs, reuses or clones cards
 * from a pooled list, and lays them out in a row. Tapping a card reveals its equip button.
 * Equipping or unequipping closes the popup and sends the new weapon ID, or an empty string, to
 * the lineup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace TELVILIO
{
    public class TacticSelectWeapon : MonoBehaviour
    {
        /// <summary>
        /// CardWidth is the horizontal step between cards and the per-card unit for the container's
        /// width. ContainerWidth is the smallest width the container ever gets.
        /// </summary>
        const int CardWidth = 190;
        const int ContainerWidth = 1000;

        /// <summary>
        /// SelectedSeatIndex indexes _data.SeatLineup, and SelectedWeaponIndex indexes that seat's
        /// Weapon array. Judging by the labels in Show, index 0 is main, 1 secondary, 2 melee, and
        /// 3 and 4 explosive.
        /// </summary>
        public int SelectedSeatIndex { get; private set; }
        public int SelectedWeaponIndex { get; private set; }

        public ButtonTELVILIO ButtonClose;
        public ButtonTELVILIO ButtonShop;
        public UILabel LabelSelect;


        [Header("Current Content")]
        public GameObject BlockCurrentEmpty;
        public DisplayWeapon CurrentWeapon;
        public ButtonTELVILIO ButtonUnequip;

        [Header("Scroll Content")]
        public GameObject BlockListEmpty;
        public UIScrollView ScrollView;
        public UIWidget Container;
        /// <summary>
        /// A pool of cards reused across refreshes. Element 0 serves as the template for cloning,
        /// so the list must hold at least one card whenever more are needed.
        /// </summary>
        public List<TacticWeaponSelectItem> ListWeapon;
        

        //Weapon Type
        public GameObject BlockMainCategory;
        public ButtonTELVILIO ButtonRifle;
        public ButtonTELVILIO ButtonSMG;
        public ButtonTELVILIO ButtonShotgun;
        public ButtonTELVILIO ButtonSniper;

        //Selection Mark
        public BlockNotifToggleVisual ToggleRifle;
        public BlockNotifToggleVisual ToggleSMG;
        public BlockNotifToggleVisual ToggleShotgun;
        public BlockNotifToggleVisual ToggleSniper;

        TacticData _data;
        TacticLineup _lineupControl;

        //Variable
        List<string> _availableWeapon;
        /// <summary>
        /// Maps each weapon ID to its card. It is rebuilt on every RefreshItem and read by
        /// RefreshContent.
        /// </summary>
        Dictionary<string, TacticWeaponSelectItem> _weaponCards;
        TacticWeaponSelectItem _selectedCard;
        /// <summary>
        /// Weapon-type filter used only for the main slot: 1 rifle, 2 sniper, 3 SMG, 4 shotgun. It
        /// is -1 when the slot is not the main one.
        /// </summary>
        int _mainType;


        void Awake()
        {
            EventDelegate.Set(ButtonClose.OnFinished, Close);
            EventDelegate.Set(ButtonShop.OnFinished, GoToShop);

            EventDelegate.Set(ButtonRifle.OnFinished, SelectTypeRifle);
            EventDelegate.Set(ButtonSMG.OnFinished, SelectTypeSMG);
            EventDelegate.Set(ButtonShotgun.OnFinished, SelectTypeShotgun);
            EventDelegate.Set(ButtonSniper.OnFinished, SelectTypeSniper);

        }

        /// <summary>
        /// Must be called before Show, since Show, the refresh methods and the equip actions all
        /// dereference _data and _lineupControl.
        /// </summary>
        public void Initialize(TacticLineup lineup)
        {
            _data = TacticData.GetInstance();
            _lineupControl = lineup;
        }

        public void Show(int seatIndex, int weaponIndex)
        {
            string labelActionType = string.Empty;
            // Any index outside 0 to 4 leaves the label empty.
            switch (weaponIndex)
            {
                case 0:
                    labelActionType = "Select Main Weapon";
                    break;
                case 1:
                    labelActionType = "Select Secondary Weapon";
                    break;
                case 2:
                    labelActionType = "Select Melee Weapon";
                    break;
                case 3:
                case 4:
                    labelActionType = "Select Explosive Weapon";
                    break;
            }

            LabelSelect.text = labelActionType;

            gameObject.SetActive(true);
            bool unlockedShop = SelfUserData.GetInstance().UserCharData.IsFeatureUnlocked("Shop");
            ButtonShop.gameObject.SetActive(unlockedShop);


            SelectedSeatIndex = seatIndex;
            SelectedWeaponIndex = weaponIndex;
            _selectedCard = null;

            bool isDefaultKnife = false;

            ProfileTeamData.TeamSeat seat = _data.SeatLineup[seatIndex];
            string weaponGID = seat.Weapon[weaponIndex];
            // An empty melee slot still shows the default knife. Because the knife is not really
            // equipped, the unequip button stays hidden for it.
            if (string.IsNullOrEmpty(weaponGID) && weaponIndex == 2)
            {
                weaponGID = ConstWeapon.DefaultKnife;
                isDefaultKnife = true;
            }

            if (string.IsNullOrEmpty(weaponGID))
            {
                CurrentWeapon.gameObject.SetActive(false);
                BlockCurrentEmpty.gameObject.SetActive(true);
                ButtonUnequip.gameObject.SetActive(false);
            }
            else
            {
                CurrentWeapon.gameObject.SetActive(true);
                BlockCurrentEmpty.gameObject.SetActive(false);
                ButtonUnequip.gameObject.SetActive(!isDefaultKnife);

                string playerGID = _data.SeatLineup[seatIndex].PlayerID;
                SelfUserPlayerData player = null;
                if (!string.IsNullOrEmpty(playerGID))
                {
                    player = SelfUserData.GetInstance().GetPlayer(playerGID);
                }

                if (isDefaultKnife)
                {
                    CurrentWeapon.ChangeDefaultKnife(weaponIndex, player);
                }
                else
                {
                    CurrentWeapon.ChangeDisplay(weaponIndex, weaponGID, player);
                }

                // Unequip is wired only when something is displayed. When the slot is empty, the
                // button is hidden anyway.
                EventDelegate.Set(ButtonUnequip.OnFinished, ClearCard);
            }

            // Every time the main slot is opened, the filter starts on rifles, whatever type was
            // chosen last time.
            if (SelectedWeaponIndex == 0)
            {
                BlockMainCategory.SetActive(true);
                ToggleRifle.Select();
                _mainType = 1;

            }
            else
            {
                BlockMainCategory.SetActive(false);
                _mainType = -1;
            }
            
            RefreshSelection();
        }

        public void GoToShop()
        {
            int type = _mainType;
            // Non-main slots have no type filter, so the shop's quick-access type comes from the
            // slot index instead.
            if (_mainType == -1)
            {
                type = UtilWeapon.GetNonMainWeaponTypeByWeaponIndex(SelectedWeaponIndex);
            }

            ShopScreen.SetWeaponQuickAccess(type);
            BaseExtendScreen<TacticScreen>.GetInstance().SaveAndGoToShop();
        }

        void RefreshSelection()
        {
            RefreshData();
            RefreshItem();
            RefreshContent();
            // The order matters. RefreshItem needs the list that RefreshData fills, and
            // RefreshContent looks cards up in the dictionary that RefreshItem builds.
            ScrollView.ResetPosition();
        }

        void SelectTypeRifle()
        {
            ToggleRifle.Select();
            _mainType = 1; //Rifle
            RefreshSelection();
        }

        void SelectTypeSMG()
        {
            ToggleSMG.Select();
            _mainType = 3; //SMG
            RefreshSelection();
        }

        void SelectTypeShotgun()
        {
            ToggleShotgun.Select();
            _mainType = 4; //Shotgun
            RefreshSelection();
        }

        void SelectTypeSniper()
        {
            ToggleSniper.Select();
            _mainType = 2; //Sniper
            RefreshSelection();
        }

        void RefreshData()
        {
            if (SelectedWeaponIndex == 0)
            {
                _availableWeapon = _data.GetWeaponByWeaponType(_mainType);
            }
            else
            {
                _availableWeapon = _data.GetWeaponByWeaponIndex(SelectedWeaponIndex);
            }
        }

        void RefreshItem()
        {
            string playerID = _data.SeatLineup[SelectedSeatIndex].PlayerID;
            SelfUserPlayerData player = null;
            if (!string.IsNullOrEmpty(playerID))
            {
                player = SelfUserData.GetInstance().GetPlayer(playerID);
            }

            _weaponCards = new Dictionary<string, TacticWeaponSelectItem>();

			// Clones cards only when there are more weapons than pooled cards. For example, 4
			// pooled cards and 6 weapons add cards for indices 4 and 5.
			for (int i = ListWeapon.Count; i < _availableWeapon.Count; i++)
			{
				TacticWeaponSelectItem card = UtilGeneral.InstantiateObject<TacticWeaponSelectItem>(ListWeapon[0].gameObject, Container.transform);
				ListWeapon.Add(card);
			}

			int j = 0;
            for (; j < _availableWeapon.Count; j++)
            {
                TacticWeaponSelectItem card = ListWeapon[j];
                string weaponGID = _availableWeapon[j];

                card.gameObject.SetActive(true);
                card.Display.ChangeDisplay(SelectedWeaponIndex, weaponGID, player);

                // Both card and weaponGID are declared inside the loop body, so each callback
                // captures its own card and ID rather than the last ones.
                card.Display.SetActionSelect(() =>
                {
                    SelectCard(card);
                });

                card.SetActionEquip(() =>
                {
                    AssignCard(weaponGID);
                });

                card.ShowEquip(false);

                // Dictionary.Add throws if the available list repeats a weapon ID.
                _weaponCards.Add(weaponGID, card);
            }

            // Pooled cards left over from a longer earlier list are hidden, not destroyed.
            for (; j < ListWeapon.Count; j++)
            {
                ListWeapon[j].gameObject.SetActive(false);
            }

            // With 7 weapons the width is 7 × 190 = 1330. With 3 weapons, 570 is below the
            // minimum, so the width stays 1000.
            Container.width = Mathf.Max(ContainerWidth, _availableWeapon.Count * CardWidth);
            BlockListEmpty.SetActive(_availableWeapon.Count == 0);
        }

        void RefreshContent()
        {
            int i = 0;
            foreach (string weaponGID in _availableWeapon)
            {
                TacticWeaponSelectItem card = _weaponCards[weaponGID];
                card.transform.localPosition = new Vector3(i * CardWidth, 0, 0);
                i++;
            }
        }

        /// <summary>
        /// Hides the previous card's equip button first, so at most one card shows it at a time.
        /// </summary>
        public void SelectCard(TacticWeaponSelectItem card)
        {
            if (_selectedCard != null)
            {
                _selectedCard.ShowEquip(false);
            }

            _selectedCard = card;
            _selectedCard.ShowEquip(true);
        }

        public void AssignCard(string weaponGID)
        {
            MainLoader.PlaySFX(UtilSound.GetInstance().GetAudio(UtilSound.SFXType.EquipWeapon));
            // Close only deactivates the object, so SelectedSeatIndex and SelectedWeaponIndex are
            // still valid for the ChangeWeapon call that follows.
            Close();

            _lineupControl.ChangeWeapon(SelectedSeatIndex, SelectedWeaponIndex, weaponGID);
        }

        public void ClearCard()
        {
            MainLoader.PlaySFX(UtilSound.GetInstance().GetAudio(UtilSound.SFXType.UnequipWeapon));
            Close();

            // An empty weapon ID marks the slot as cleared. This matches how Show treats an empty
            // slot.
            _lineupControl.ChangeWeapon(SelectedSeatIndex, SelectedWeaponIndex, string.Empty);
        }

        private void Close()
        {
            gameObject.SetActive(false);
        }
    }
}
