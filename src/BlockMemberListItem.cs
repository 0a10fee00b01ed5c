/*
 * Full member-list row that adds stamina, favourite-weapon icons, leader and line-up styling, both
 * side costumes and a dismiss button to the base row. The internal-view-closed callback is reused
 * three times: for the frame, for each costume popup, and as the action run after a dismissal.
 */
using System;
using UnityEngine;

namespace TELVILIO
{
    public class BlockMemberListItem : BlockMemberItem {

        [Header("Additional Information")]
        public BarVisual StaminaBar;
        public TacticWeaponIconDisplay[] Icons;
        public GameObject NewLabel;

        [Header("Additional Line Up")]
        public GameObject LeaderIcon;
        public UISprite BackgroundSprite;

        [Header("Skins")]
        public BlockMatchSkins CT;
        public BlockMatchSkins Tero;

        [Header("Dismiss")]
        public ButtonTELVILIO DismissButton;

        private Action _onDismiss;

        public override void UpdateView(SelfUserPlayerData playerData, EventDelegate.Callback onInternalViewClosed)
        {
            base.UpdateView(playerData, onInternalViewClosed);

            // Hides every weapon icon first, so a reused row shows no stale icons. The loop then
            // re-enables one per favourite weapon, which requires Icons to have at least that many
            // slots.
            DisableDynamicView();

            // Uses the single-argument overload, so stamina fills against the Max already set on
            // StaminaBar.
            StaminaBar.ChangeDisplay(_playerData.Stamina);
            for (int i = 0; i < _playerData.FavoriteWeapon.Count; i++)
            {
                Icons[i].gameObject.SetActive(true);
                Icons[i].ChangeDisplay(_playerData.FavoriteWeapon[i]);
            }

            CT.ChangeDisplay(playerData, onInternalViewClosed);
            Tero.ChangeDisplay(playerData, onInternalViewClosed);

            _onDismiss = delegate
            {
                onInternalViewClosed();
            };
            EventDelegate.Set(DismissButton.OnFinished, DismissPlayer);
        }

        void DisableDynamicView()
        {
            foreach (TacticWeaponIconDisplay icon in Icons)
            {
                icon.gameObject.SetActive(false);
            }
        }

        protected override void UpdateLineUpView(ProfileTeamData team)
        {
            base.UpdateLineUpView(team);

            bool isInLineup = team.IsInLineup(_playerData.DataID);
            // The player at line-up index zero is marked as leader.
            bool isLeader = team.GetLineupIndex(_playerData.DataID) == 0;
            LeaderIcon.SetActive(isLeader);
            UtilColor.SetBackgroundMemberColor(BackgroundSprite, isInLineup);
        }

        void DismissPlayer()
        {
            CallbackPool.Activate();
            UtilAction.DismissPlayer(_playerData, _onDismiss);
        }
    }
}
