/*
 * Shows a player's CT and Terrorist match skins through two slot cards, tab toggles, backgrounds
 * and the 3D match skin model that the profile controller holds. Initialized resolves both skin
 * IDs from the player's rarity class and stores them in CTSkinID and TeroSkinID. The tab methods
 * and ChangeCostume read those stored IDs later. Each Initialized call ends with the CT tab
 * selected. ChangeSkin replaces one stored ID and refreshes its card but leaves the displayed
 * model unchanged.
 */
using UnityEngine;

namespace TELVILIO
{
    public class PopupMatchSkins : MonoBehaviour
    {
        public PopupProfileController Controller;
        public UILabel Name;
        public SelectSkinContainer SelectSkin;
        public BlockToggleVisual TabCT;
        public BlockToggleVisual TabTero;
        public BlockSkinBase BlockCT;
        public BlockSkinBase BlockTero;
        public Transform Container;
        public GameObject BgCT;
        public GameObject BgTero;

        /// <summary>
        /// The setters are private, so only Initialized and ChangeSkin change these IDs.
        /// </summary>
        public string CTSkinID { get; private set;  }
        public string TeroSkinID { get; private set;  }

        private string _currentCostumeID;

        public void Initialized( OtherUserPlayerData playerData )
        {
            // bugfix face mirrored
            Container.rotation = Quaternion.Euler( 0, 180, 0 );

            Name.text = playerData.Name;

            var matchCostume = playerData.MatchData.Costume;
            var rarityClass = playerData.RarityClass;

            // The processed IDs, not the raw costume fields, feed both the cards and the model.
            CTSkinID = UtilCostume.GetProcessedMatchCostumeID( rarityClass, matchCostume.CT, EnumCostume.MatchCT );
            TeroSkinID = UtilCostume.GetProcessedMatchCostumeID( rarityClass, matchCostume.Tero, EnumCostume.MatchTero );

            BlockCT.ChangeDisplay( CTSkinID, EnumCostume.MatchCT );
            BlockTero.ChangeDisplay( TeroSkinID, EnumCostume.MatchTero );

            // Every open starts on the CT view.
            ChangeCostumeCT();
            SetEnableButton( Controller.IsSelfData );
            if ( Controller.IsSelfData == false )
            {
                BlockCT.DisablePlusButtonIfDefault( CTSkinID );
                BlockTero.DisablePlusButtonIfDefault( TeroSkinID );
            }
        }

        /// <summary>
        /// Opens the selection list filtered to a team; the ChangeCostume methods switch the
        /// previewed team instead.
        /// </summary>
        public void ChangeTabCT()
        {
            SelectSkin.Show( EnumCostume.MatchCT );
        }

        public void ChangeTabTero()
        {
            SelectSkin.Show( EnumCostume.MatchTero );
        }

        public void ChangeCostumeCT()
        {
            TabCT.Select();
            TabTero.Deselect();

            BgCT.SetActive( true );
            BgTero.SetActive( false );

            _currentCostumeID = CTSkinID;
            ChangeCostume( _currentCostumeID );
        }

        public void ChangeCostumeTero()
        {
            TabCT.Deselect();
            TabTero.Select();

            BgCT.SetActive( false );
            BgTero.SetActive( true );

            _currentCostumeID = TeroSkinID;
            ChangeCostume( _currentCostumeID );
        }

        /// <summary>
        /// Picks the stored ID for the given team. Any other type logs an error and leaves the
        /// model as it was.
        /// </summary>
        public void ChangeCostume( EnumCostume teamType )
        {
            if ( teamType == EnumCostume.MatchCT )
            {
                ChangeCostume( CTSkinID );
            }

            else if ( teamType == EnumCostume.MatchTero )
            {
                ChangeCostume( TeroSkinID );
            }

            else
            {
                Debug.LogError( "Team type not recognize." );
            }
        }

        private void ChangeCostume( string costumeID )
        {
            Controller.MatchSkinContainer.ChangeCostume( costumeID, true );

            var controller = Controller.MatchSkinContainer.Current;

            // Resets the weapon animation only when the animator is active and enabled; HideWeapon
            // runs in either case.
            if ( controller.Viewer.Anim.isActiveAndEnabled )
            {
                controller.Viewer.SetWeaponAnim( 0 );
            }

            controller.HideWeapon();
        }

        public void SetActiveContainer( bool isActive )
        {
            Container.gameObject.SetActive( isActive );
        }

        public void ChangeSkin( bool isTero, string costumeID )
        {
            if ( isTero == true )
            {
                // Only the stored ID and its card change here; a ChangeCostume call is needed to
                // show the new skin on the model.
                TeroSkinID = costumeID;
                BlockTero.ChangeDisplay( TeroSkinID, EnumCostume.MatchTero );
            }

            else
            {
                CTSkinID = costumeID;
                BlockCT.ChangeDisplay( CTSkinID, EnumCostume.MatchCT );
            }
        }

        private void SetEnableButton( bool isSelf )
        {
            BlockCT.GetComponent<ButtonTELVILIO>().isEnabled = isSelf;
            BlockTero.GetComponent<ButtonTELVILIO>().isEnabled = isSelf;
        }
    }
}
