/*
 * Extends the costume card into a selectable entry of a skin list that a SelectSkinContainer owns.
 * Selecting a card asks the container to clear the previous selection. It then offers unequip or
 * equip, depending on whether this costume is the container's current one, and previews the
 * costume on the match skin model or on the pellano figure. Once the card becomes visible, Update
 * adds its ID to the controller's revealed set, once per ChangeDisplay call.
 */
using UnityEngine;

namespace TELVILIO
{
    public class BlockSkinSelect : BlockSkinBase
    {
        public SelectSkinContainer Container;

        public GameObject UnequipSelection;
        public GameObject EquipSelection;
        public GameObject EquippedObject;
        public UIWidget Widget;
        public GameObject NewLabel;
        private string _costumeID;
        private EnumCostume _costumeType;
        private bool _isMatchSkin;
        private bool _checkRevealed = false;

        void Update()
        {
            // Runs every frame until the card has a non-empty ID and its widget is visible.
            // ChangeDisplay clears the flag, so a reused card reports its new ID too.
            if ( string.IsNullOrEmpty( _costumeID ) == false && _checkRevealed == false && Widget.isVisible == true )
            {
                Container.Controller.RevealedSkin.Add( _costumeID );
                _checkRevealed = true;
            }
        }

        public override void ChangeDisplay( string idCostume, EnumCostume type )
        {
            base.ChangeDisplay( idCostume, type );

            _costumeID = idCostume;
            _costumeType = type;
            _checkRevealed = false;

            var isRevealed = SystemPersistence.GetInstance().User.RevealedItem.IsItemRevealed( "UserRevealedSkin", idCostume );
            // The NEW label shows while persistence has not recorded this ID under the
            // "UserRevealedSkin" key.
            NewLabel.SetActive( isRevealed == false );

            _isMatchSkin = UtilCostume.IsMatchType( type );

            // Both choices stay hidden until SelectSkin picks the one that applies.
            SetActiveSelection( false );
        }

        public void SelectSkin()
        {
            Container.DisablePrevBlock( this );

            if ( Container.CurrentCostumeID == _costumeID )
            {
                UnequipSelection.SetActive( true );
            }

            else
            {
                EquipSelection.SetActive( true );
            }

            if ( _isMatchSkin == true )
            {
                var matchSkinContainer = Container.Controller.MatchSkinContainer;
                matchSkinContainer.ChangeCostume( _costumeID, true );

                var matchController = matchSkinContainer.Current;
                // Resets the previewed model's weapon animation to index 0, then hides the weapon.
                matchController.Viewer.SetWeaponAnim( 0 );
                matchController.HideWeapon();
            }

            else
            {
                var playerID = Container.Controller.Simulation.GetData().PlayerID;
                Container.Controller.FigureContainer.ChangeOneCostumePart( playerID, _costumeID, _costumeType );
            }
        }

        public void EquipSkin()
        {
            Container.ChangeSkinAndSave( _costumeID );
        }

        public void UnequipSkin()
        {
            // An empty ID unequips the slot, and BlockSkinBase treats an empty ID as the default
            // state.
            Container.ChangeSkinAndSave( string.Empty );
        }

        public void SetActiveSelection( bool isActive )
        {
            UnequipSelection.SetActive( isActive );
            EquipSelection.SetActive( isActive );
        }

        public void SetActiveEquipObject( bool isActive )
        {
            EquippedObject.SetActive( isActive );
        }
    }
}
