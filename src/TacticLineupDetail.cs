/*
 * Shows the lineup seat chosen in TacticLineup: the player's identity and OVR/OFF stats, and that
 * seat's five weapon slots with their low-durability repair state. Initialize must run first,
 * since it stores the TacticLineup controller and the TacticData singleton that every refresh
 * reads. Each refresh takes the seat at the controller's SelectedPlayerIndex from
 * TacticData.SeatLineup and looks up the player and weapons in SelfUserData. Changes go back to
 * the controller through SubstitutePlayer, SubstituteWeapon and RepairConfirm.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TELVILIO
{
    //タクティックメニュー パーソナル編集 個人の詳細情報
    public class TacticLineupDetail : MonoBehaviour
    {
        [Header("Player")]
        public GameObject BlockPlayer;
        public GameObject BlockEmpty;
        public ButtonTELVILIO ButtonPlayer;
        public ButtonTELVILIO ButtonEmpty;
        public PlayerFrameDisplay FramePlayer;
        public UILabel LabelName;
        public UISprite IconGender;
        public UISprite IconFlag;
        public TacticWeaponIconDisplay[] FavoriteWeapons;
        public ChartAttrDisplay ChartOVR;
        public UILabel LabelOVR;
        [SerializeField]
        private UILabel LabelOffense;

        [Header("Weapon")]
        public DisplayWeapon[] DisplayWeapons;
        public DisplayWeaponEmpty[] DisplayEmpty;
        public ButtonTELVILIO[] ButtonRepairs;
        public GameObject[] BlockNonRepairs;

        private TacticData _data;
        private TacticLineup _lineupControl;

        /// <summary>
        /// Must be called before Refresh. EventDelegate.Set replaces any earlier handlers, and a
        /// filled seat and an empty seat both lead to the same SubstitutePlayer action.
        /// </summary>
        public void Initialize( TacticLineup lineup )
        {
            _lineupControl = lineup;
            _data = TacticData.GetInstance();

            EventDelegate.Set( ButtonPlayer.OnFinished, _lineupControl.SubstitutePlayer );
            EventDelegate.Set( ButtonEmpty.OnFinished, _lineupControl.SubstitutePlayer );
        }

        public void Refresh()
        {
            RefreshPlayer();
            RefreshWeapon();
        }

        public void RefreshPlayer()
        {
            // SelectedPlayerIndex must be a valid index into SeatLineup.
            int index = _lineupControl.SelectedPlayerIndex;
            string playerID = _data.SeatLineup[index].PlayerID;
            // On an empty seat the player widgets keep their earlier values and are only hidden.
            if( string.IsNullOrEmpty( playerID ) )
            {
                BlockPlayer.SetActive( false );
                BlockEmpty.SetActive( true );
                return;
            }

            BlockPlayer.SetActive( true );
            BlockEmpty.SetActive( false );

            // The result is used without a null check, so the seat's PlayerID must exist in
            // SelfUserData.
            SelfUserPlayerData playerData = SelfUserData.GetInstance().GetPlayer( playerID );
            FramePlayer.ChangeDisplay( playerData, false, true, true, _lineupControl.OnClosePopupProfile );
            FramePlayer.HideProfileDismiss();

            LabelName.text = playerData.Name;
            UtilImage.SetGender( IconGender, playerData.Gender );
            UtilImage.SetFlag( IconFlag, playerData.Nationality );
            UtilImage.SetFavoriteWeapon( FavoriteWeapons, playerData.FavoriteWeapon );
            ChartOVR.CreateTriangle( playerData );
            LabelOVR.text = string.Format( "OVR {0}", playerData.CurrentAttr.GetOverall() );
            LabelOffense.text = string.Format( "OFF {0}", playerData.CurrentAttr.GetOffense() );
        }

        public void RefreshWeapon()
        {
            // 参照
            SelfUserData userData = SelfUserData.GetInstance();
            UserInventoryData inventory = userData.UserInventory;
            // The loop below reads Weapon[0] to Weapon[4], so each seat's list needs at least five
            // entries.
            ProfileTeamData.TeamSeat selectData = _data.SeatLineup[_lineupControl.SelectedPlayerIndex];
            List<string> weaponGIDs = selectData.Weapon;

            // プレイヤー参照 (いない時、nullが入る)
            SelfUserPlayerData player = null;
            if( !string.IsNullOrEmpty( selectData.PlayerID ) )
            {
                player = userData.GetPlayer( selectData.PlayerID );
            }

            for( int i = 0; i < 5; i++)
            {
                string weaponGID = weaponGIDs[i];
                // Only the third slot (i == 2) falls back to the default knife. An empty slot 2
                // shows the knife, while an empty slot 0 shows the DisplayEmpty placeholder.
                bool isDefaultKnife = string.IsNullOrEmpty( weaponGID ) && i == 2;

                // タグ切り連動で変化するパーツの初期化
                int index = i;
                // All four parts are reset so that a repair button or block from the previously
                // selected seat does not stay visible.
                DisplayWeapons[i].gameObject.SetActive( false );
                DisplayEmpty[i].gameObject.SetActive( false );
                ButtonRepairs[i].gameObject.SetActive( false );
                BlockNonRepairs[i].gameObject.SetActive( false );

                // 武器表示
                if( !string.IsNullOrEmpty( weaponGID ) || isDefaultKnife )
                {
                    DisplayWeapons[i].gameObject.SetActive( true );

                    if( isDefaultKnife )
                    {
                        DisplayWeapons[i].ChangeDefaultKnife( index, player );
                    }
                    else
                    {
                        DisplayWeapons[i].ChangeDisplay( index, weaponGID, player );
                    }
                    DisplayWeapons[i].SetActionSelect( delegate { _lineupControl.SubstituteWeapon( index ); } );

                    if( !isDefaultKnife )
                    {
                        // Only real weapons are checked here. weaponGID must be a key in
                        // inventory.WeaponList.
                        UserInventoryData.InventoryWeapon invWeapon = inventory.WeaponList[weaponGID];
                        int durability = invWeapon.Durability;
                        // A durability of 3 or less shows a repair state. For example, durability
                        // 3 enters this branch and durability 4 shows neither a button nor a
                        // block.
                        if( durability <= 3 )
                        {
                            GameWeaponBase weaponData = inventory.GetWeaponByGID( weaponGID );
                            int value = weaponData.RefillPrice;

                            // 消耗品である = 価があり、修理可能
                            if( value > 0 )
                            {
                                ButtonRepairs[i].gameObject.SetActive( true ); //石uボタンを表示
                                // Set replaces the button's previous handler, so repeated
                                // refreshes do not stack repair calls.
                                EventDelegate.Set( ButtonRepairs[i].OnFinished, delegate
                                {
                                    string gid = weaponGID;
                                    _lineupControl.RepairConfirm( gid );
                                } );
                            }
                            // 消耗品ではない (修理不可)
                            else
                            {
                                BlockNonRepairs[i].gameObject.SetActive( true );
                            }
                        }
                    }
                }
                else
                {
                    DisplayEmpty[i].gameObject.SetActive( true );
                    DisplayEmpty[i].ChangeDisplay( index );
                    DisplayEmpty[i].SetActionSelect( delegate { _lineupControl.SubstituteWeapon( index ); } );
                }
            }
        }


    }
}
