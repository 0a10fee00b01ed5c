/*
 * One seat card in the lineup. It shows the player in seat _index with name, number, stamina bar
 * and 3D model, or an empty placeholder. Initialize sets the seat and the controller. Refresh then
 * loads PlayerData, raises or lowers the model and swaps between default and selected widgets by
 * comparing _index with the controller's SelectedPlayerIndex, and fills in the content. The
 * model's costume follows the controller's CostumeType. Its weapon is the first filled slot among
 * the seat's first three, or the default knife if those are empty. The Select and Remove buttons
 * hand their actions to TacticLineup.
 */
using UnityEngine;

namespace TELVILIO
{
    public class TacticLineupPlayer : MonoBehaviour
    {
        /// <summary>
        /// These are local Y values for Container3D: the selected card's model sits lower (0.8)
        /// than the default (0.92).
        /// </summary>
        private const float PosY3DDefault = 0.92f;
        private const float PosY3DSelected = 0.8f;

        public ButtonTELVILIO ButtonSelect;
        public GameObject BlockContent;
        public GameObject BlockEmpty;

        [Header("Select")]
        public Transform PosContent;
        public Transform PosDefault;
        public Transform PosSelected;
        public GameObject[] BlockDefaults;
        public GameObject[] BlockSelects;

        [Header("Empty")]
        public UILabel LabelNameEmpty;
        public UILabel LabelIndexEmpty;

        [Header("Content")]
        public ButtonTELVILIO ButtonRemove;
        public UILabel LabelNameDefault;
        public UILabel LabelNameSelected;
        public UILabel LabelIndexDefault;
        public UILabel LabelIndexSelected;
        public BarVisual BarStamina;

        [Header("3D")]
        public Transform Container3D;
        public ModelSkinContainer ModelSkin;

        /// <summary>
        /// Zero-based position in SeatLineup. Labels show it as _index + 1.
        /// </summary>
        private int _index;
        private TacticData _data;
        private TacticLineup _lineupControl;

        private bool _isSelected;

        /// <summary>
        /// Null for an empty seat and set only in Refresh. RefreshUI reads it without a check, so
        /// it is reached only from the non-null branch of RefreshContent.
        /// </summary>
        public SelfUserPlayerData PlayerData
        {
            get;
            private set;
        }

        /// <summary>
        /// The buttons are wired in Awake, apart from Initialize, but both handlers use
        /// _lineupControl, which Initialize sets.
        /// </summary>
        private void Awake()
        {
            EventDelegate.Set( ButtonSelect.OnFinished, Select );
            EventDelegate.Set( ButtonRemove.OnFinished, Remove );
        }

        /// <summary>
        /// Must be called before Refresh, with an index that is valid for SeatLineup.
        /// </summary>
        public void Initialize( int index, TacticLineup lineup )
        {
            _index = index;
            _lineupControl = lineup;
            _data = TacticData.GetInstance();
        }

        public void Refresh()
        {
            string playerID = _data.SeatLineup[_index].PlayerID;

            // Cached in _isSelected for RefreshSelect. Calling RefreshSelect on its own uses the
            // value from the last Refresh.
            _isSelected = ( ( _lineupControl.SelectedPlayerIndex == _index ) );

            // Only Y changes. X and Z keep their current values.
            Vector3 lacalPos = Container3D.transform.localPosition;
            if( _isSelected )
            {
                lacalPos.y = PosY3DSelected;
            }
            else
            {
                lacalPos.y = PosY3DDefault;
            }
            Container3D.transform.localPosition = lacalPos;

            if( string.IsNullOrEmpty( playerID ) )
            {
                PlayerData = null;
            }
            else
            {
                PlayerData = SelfUserData.GetInstance().GetPlayer( playerID );
            }

            // PlayerData is set first because RefreshContent branches on it.
            RefreshSelect();
            RefreshContent();
        }

        public void RefreshSelect()
        {
            if( _isSelected )
            {
                PosContent.localPosition = PosSelected.localPosition;
            }
            else
            {
                PosContent.localPosition = PosDefault.localPosition;
            }

            foreach( GameObject obj in BlockDefaults )
            {
                obj.SetActive( !_isSelected );
            }

            foreach( GameObject obj in BlockSelects )
            {
                obj.SetActive( _isSelected );
            }
        }

        public void RefreshContent()
        {
            if( PlayerData == null )
            {
                BlockContent.SetActive( false );
                BlockEmpty.SetActive( true );


                BarStamina.gameObject.SetActive( false );
                ModelSkin.gameObject.SetActive( false );

                // For example, _index 0 gives "Member 1" and the index label "1".
                string indexString = ( _index + 1 ).ToString();
                LabelNameEmpty.text = string.Format( "Member {0}", indexString );
                LabelIndexEmpty.text = indexString;
            }
            else
            {
                BlockContent.SetActive( true );
                BlockEmpty.SetActive( false );

                BarStamina.gameObject.SetActive( true );
                ModelSkin.gameObject.SetActive( true );

                // RefreshCostume finishes by calling RefreshWeapon, so the weapon is applied after
                // the model is loaded.
                RefreshUI();
                RefreshCostume();
            }
        }

        public void RefreshUI()
        {
            string indexString = ( _index + 1 ).ToString();
            LabelNameDefault.text = PlayerData.Name;
            LabelNameSelected.text = PlayerData.Name;
            LabelIndexDefault.text = indexString;
            LabelIndexSelected.text = indexString;

            BarStamina.ChangeDisplay( PlayerData.Stamina );
        }

        public void RefreshCostume()
        {
            // CTか左かを渡す
            switch( _lineupControl.CostumeType )
            {
                case 1:
                    RefreshCostumeGH();
                    break;
                case 2:
                    RefreshCostumeCT();
                    break;
                case 3:
                    RefreshCostumeTR();
                    break;
            }

            RefreshWeapon();
        }

        public void RefreshCostumeGH()
        {
            if( PlayerData == null )
            {
                return;
            }
            ModelSkin.InitPellanoModel( PlayerData.PlayerID );
        }

        public void RefreshCostumeCT()
        {
            if( PlayerData == null )
            {
                return;
            }
            // The costume ID comes from the player's rarity class and their saved CT costume.
            string costumeID = UtilCostume.GetProcessedMatchCostumeID( PlayerData.RarityClass, PlayerData.MatchData.Costume.CT, EnumCostume.MatchCT );
            ModelSkin.InitMatchModel( costumeID, false );
        }

        public void RefreshCostumeTR()
        {
            if( PlayerData == null )
            {
                return;
            }
            string costumeID = UtilCostume.GetProcessedMatchCostumeID( PlayerData.RarityClass, PlayerData.MatchData.Costume.Tero, EnumCostume.MatchTero );
            ModelSkin.InitMatchModel( costumeID, false );
        }

        public void RefreshWeapon()
        {
            if( PlayerData == null )
            {
                return;
            }

            // Type 1 uses the Pellano model, which gets no match weapon.
            if( _lineupControl.CostumeType == 1 )
            {
                return;
            }

            // Slots are checked in the order 0, 1, 2. For example, an empty slot 0 with slot 1
            // filled uses slot 1. If all three are empty, the default knife is used. Slots 3 and 4
            // are never read here.
            string weaponGID = _data.SeatLineup[_index].Weapon[0];
            if( string.IsNullOrEmpty( weaponGID ) )
            {
                weaponGID = _data.SeatLineup[_index].Weapon[1];
            }
            if( string.IsNullOrEmpty( weaponGID ) )
            {
                weaponGID = _data.SeatLineup[_index].Weapon[2];
            }

            string weaponID;
            if( string.IsNullOrEmpty( weaponGID ) )
            {
                weaponID = ConstWeapon.DefaultKnife;
            }
            else
            {
                // The seat stores inventory GIDs, but the model takes a weapon ID, which is looked
                // up in the user inventory.
                weaponID = SelfUserData.GetInstance().UserInventory.GetWeaponIDFromWeaponGID( weaponGID );
            }

            // This acts on MatchContainer.Current, the match model loaded by RefreshCostumeCT or
            // RefreshCostumeTR.
            ModelSkin.MatchContainer.Current.ChangeWeapon( weaponID );
            ModelSkin.MatchContainer.Current.Viewer.SetWeaponAnim( weaponID );
        }

        private void Select()
        {
            // The controller handles the selection. This card's raised or lowered state changes
            // only on its next Refresh.
            _lineupControl.SelectPlayer( _index );
        }

        private void Remove()
        {
            // An empty player ID clears the seat. The Refresh that follows redraws only this card.
            _lineupControl.ChangePlayer( _index, string.Empty );
            Refresh();
        }


    }
}
