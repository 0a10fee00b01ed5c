/*
 * Fills the everyday outfit popup with a player's name, a 3D figure, four slot cards and an array
 * of processed costume IDs. Initialized builds each card from the raw costume ID but stores IDs
 * processed by UtilCostume.GetProcessedGHCostumeID in CurrentCostumeID. ChangeSkin updates one
 * slot at a time: the figure part, the card and the stored processed ID. For another user's
 * player, the slot buttons are disabled and default slots show their default label in place of the
 * add button.
 */
using UnityEngine;

namespace TELVILIO
{
    /// <summary>
    /// Everyday outfit popup for the four pellano slots, with buttons active only on the viewer's
    /// own player.
    /// </summary>
    public class PopupEverydayLooks : MonoBehaviour
    {
        public PopupProfileController Controller;
        public UILabel Name;

        public BlockSkinBase Head;

        public BlockSkinBase Torso;
        public BlockSkinBase Bottom;
        public BlockSkinBase Footwear;

        public Transform Container;

        [HideInInspector]
        public string[] CurrentCostumeID;

        public void Initialized( OtherUserPlayerData playerData )
        {
            // bugfix face mirrored
            Container.rotation = Quaternion.Euler( 0, 180, 0 );

            Name.text = playerData.Name;
            Controller.FigureContainer.InitCustomFigure( playerData );

            var ghCostume = playerData.PellaNo.Costume;
            Head.ChangeDisplay( ghCostume.Head, EnumCostume.PellanoHead );
            Torso.ChangeDisplay( ghCostume.Shirt, EnumCostume.PellanoTorso );
            Bottom.ChangeDisplay( ghCostume.Short, EnumCostume.PellanoBottom );
            Footwear.ChangeDisplay( ghCostume.Shoes, EnumCostume.PellanoFootwear );

            // A fresh array on each call discards the processed IDs of any previously shown
            // player.
            CurrentCostumeID = new string[5];

            // we make sure that if it's ForceOther, the id is processed without checking isSelf.
            var isSelf = ( Controller.ProfType == PopupProfileController.ProfileType.ForceOther ) ? true : Controller.IsSelfData;
            CurrentCostumeID[1] = UtilCostume.GetProcessedGHCostumeID( playerData.PellaNo.Costume.Head, EnumCostume.PellanoHead, playerData.PlayerID, isSelf );
            CurrentCostumeID[2] = UtilCostume.GetProcessedGHCostumeID( playerData.PellaNo.Costume.Shirt, EnumCostume.PellanoTorso, playerData.PlayerID, isSelf );
            CurrentCostumeID[3] = UtilCostume.GetProcessedGHCostumeID( playerData.PellaNo.Costume.Short, EnumCostume.PellanoBottom, playerData.PlayerID, isSelf );
            CurrentCostumeID[4] = UtilCostume.GetProcessedGHCostumeID( playerData.PellaNo.Costume.Shoes, EnumCostume.PellanoFootwear, playerData.PlayerID, isSelf );

            // Slot buttons are enabled only for the viewer's own player, even when ProfType is
            // ForceOther.
            SetEnableButton( Controller.IsSelfData );
            // Buttons are already disabled here, so for default slots this only swaps the add icon
            // for the default label.
            if ( Controller.IsSelfData == false )
            {
                Head.DisablePlusButtonIfDefault( ghCostume.Head );
                Torso.DisablePlusButtonIfDefault( ghCostume.Shirt );
                Bottom.DisablePlusButtonIfDefault( ghCostume.Short );
                Footwear.DisablePlusButtonIfDefault( ghCostume.Shoes );
            }
        }

        public void SetActiveContainer( bool isActive )
        {
            Container.gameObject.SetActive( isActive );
        }

        public void ChangeSkin( string costumeID, EnumCostume costumeType, string playerID )
        {
            // The figure changes before the type check, so an unrecognised type still changes the
            // figure and only logs an error afterwards.
            Controller.FigureContainer.ChangeOneCostumePart( playerID, costumeID, costumeType );

            switch ( costumeType )
            {
                case EnumCostume.PellanoHead:
                    Head.ChangeDisplay( costumeID, costumeType );
                    // Unlike Initialized, this uses IsSelfData directly and doesn't apply the
                    // ForceOther override.
                    CurrentCostumeID[1] = UtilCostume.GetProcessedGHCostumeID( costumeID, EnumCostume.PellanoHead, playerID, Controller.IsSelfData );
                    break;

                case EnumCostume.PellanoTorso:
                    Torso.ChangeDisplay( costumeID, costumeType );
                    CurrentCostumeID[2] = UtilCostume.GetProcessedGHCostumeID( costumeID, EnumCostume.PellanoTorso, playerID, Controller.IsSelfData );
                    break;

                case EnumCostume.PellanoBottom:
                    Bottom.ChangeDisplay( costumeID, costumeType );
                    CurrentCostumeID[3] = UtilCostume.GetProcessedGHCostumeID( costumeID, EnumCostume.PellanoBottom, playerID, Controller.IsSelfData );
                    break;

                case EnumCostume.PellanoFootwear:
                    Footwear.ChangeDisplay( costumeID, costumeType );
                    CurrentCostumeID[4] = UtilCostume.GetProcessedGHCostumeID( costumeID, EnumCostume.PellanoFootwear, playerID, Controller.IsSelfData );
                    break;

                default:
                    Debug.LogError( string.Format( "EnumCostume: {0} not recognize.", costumeType ) );
                    break;
            }
        }

        private void SetEnableButton( bool isSelf )
        {
            // Each card's own GameObject must carry a ButtonTELVILIO component, or GetComponent
            // returns null and this line throws.
            Head.GetComponent<ButtonTELVILIO>().isEnabled = isSelf;
            Torso.GetComponent<ButtonTELVILIO>().isEnabled = isSelf;
            Bottom.GetComponent<ButtonTELVILIO>().isEnabled = isSelf;
            Footwear.GetComponent<ButtonTELVILIO>().isEnabled = isSelf;
        }
    }
}
