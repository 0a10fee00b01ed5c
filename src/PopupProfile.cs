/*
 * Drives the player profile panel. It fills labels, bars, weapon icons and traits, plus a chart
 * and a frame created on first use, and offers own-player actions: dismiss, reveal potential and
 * drill. Revealing potential runs as a chain of callbacks. The reveal popup's success records the
 * newly revealed attributes, disables buttons and marks the player as updated in CallbackPool. The
 * big-eye tween then plays forward, then in reverse one frame later. Next the chart and attribute
 * bars animate, and finally the buttons are re-enabled and an information popup appears. Self-only
 * actions read _currentPlayerData, which Initialized assigns only for self data, while the role
 * tooltip reads _displayedPlayerData, which is set for every player.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TELVILIO
{
    public class PopupProfile : MonoBehaviour
    {
        /// <summary>
        /// {0} is the remaining free-try count, so 3 shows as "3x" in green NGUI markup.
        /// </summary>
        private const string _freeTryFormat = "Free Try\n[c][A8FF54FF]{0}x[-][/c]";
        private const string _textFormat = "You can now forsee how far {0} can grow.\n";

        private const string _textCompleteFormat = "[c][e900c5FF]All potential revealed. The triangle of talent appeared!![-][/c]";
        /// <summary>
        /// {0} is the count of revealed attributes out of nine, so 4 yields "4 of 9 potential
        /// revealed."
        /// </summary>
        private const string _textNotCompleteFormat = "[c][e900c5FF]{0} of 9 potential revealed.[-][/c]";
        /// <summary>
        /// The chart and the frame both get this depth when they are first created.
        /// </summary>
        private const int _itemDepth = 19;

        public PopupProfileController Controller;
        public Transform FrameLocation;
        public Transform ChartLocation;
        public UISprite Nationality;
        public UISprite Gender;
        public UILabel Name;
        public UILabel Fans;
        public UILabel OVR;
        public UILabel OFF;
        public UILabel KillCount;
        public BarVisual StaminaBar;
        public BarVisual XPBar;

        public TacticWeaponIconDisplay[] Icons;
        public UILabel Contract;
        public UILabel GamesLeftLabel;

        public BarAttrContainer BarContainer;

        public UISprite WhiteGround;
        public UISprite BigEyeSprite;
        public Transform BigEyeTransform;
        public UIPlayTween BigEyePlayTween;
        public PlayerTraitInfoContainer TraitContainer;

        [SerializeField]
        private UILabel _freeTryText;

        [Header( "===Button===" )]
        public ButtonTELVILIO DismissButton;

        public ButtonTELVILIO SeePotentialButton;
        public ButtonTELVILIO DrillButton;
        public ButtonTELVILIO PromoteButton;
        public ButtonTELVILIO CloseButton;
        public ButtonTELVILIO RoleButton;

        [SerializeField]
        private UILabel RoleLabel;

        /// <summary>
        /// Assigned only when the displayed player is the user's own; otherwise it keeps its
        /// previous value and is never cleared.
        /// </summary>
        private SelfUserPlayerData _currentPlayerData;
        private OtherUserPlayerData _displayedPlayerData;
        private ChartAttrDisplay _chart;
        private PlayerFrameDisplay _frame;
        /// <summary>
        /// Indices of the newly revealed attributes, filled on reveal success and consumed by
        /// RevealPotentialStats.
        /// </summary>
        private List<int> _idxRevealedPotential;

        void Awake()
        {
            // Wired once in Awake. The handler reads _displayedPlayerData, so a click before the
            // first Initialized would hit a null reference.
            EventDelegate.Set( RoleButton.OnFinished, ShowRoleInfo );
        }

        public void Initialized( OtherUserPlayerData playerData )
        {
            DismissButton.gameObject.SetActive( Controller.IsSelfData );
            SeePotentialButton.gameObject.SetActive( Controller.IsSelfData );
            DrillButton.gameObject.SetActive( Controller.IsSelfData );

            if ( Controller.IsSelfData )
            {
                _currentPlayerData = ( SelfUserPlayerData )playerData;

                var userCharData = SelfUserData.GetInstance().UserCharData;
                var isCharFeatureUnlocked = userCharData.IsFeatureUnlocked( "SeePotential" );
                var attr = _currentPlayerData.GetMaxOrUnlockedAttr();
                // Disabled once nine or more attributes are maxed or unlocked; for example, a
                // count of 9 disables it even with the feature unlocked. Below that count, the
                // feature unlock decides.
                SeePotentialButton.isEnabled = attr.Count() >= 9 ? false : isCharFeatureUnlocked;

                // The free-try label needs both an enabled button and at least one free view left.
                var freeTryEnabled = SeePotentialButton.isEnabled && userCharData.AdditionalData.PotentialView > 0;

                _freeTryText.gameObject.SetActive( freeTryEnabled );
                if ( freeTryEnabled )
                {
                    _freeTryText.text = string.Format( _freeTryFormat, userCharData.AdditionalData.PotentialView );
                }

                DrillButton.isEnabled = userCharData.IsFeatureUnlocked( "Training" );
            }

            else
            {
                _freeTryText.gameObject.SetActive( false );
            }

            // The chart and frame are instantiated on the first call and reused with new data
            // afterwards.
            if ( _chart == null )
            {
                _chart = UtilGeneral.InstantiateObject<ChartAttrDisplay>( "Prefab UI/Chart Triangle", ChartLocation );
                _chart.DepthControl.SetDepth( _itemDepth );
            }

            _chart.CreateTriangle( playerData );

            if ( _frame == null )
            {
                _frame = UtilGeneral.InstantiateObject<PlayerFrameDisplay>( "Prefab UI/Player Frame", FrameLocation );
                _frame.SetDepth( _itemDepth );
            }

            _frame.ChangeDisplay( playerData, true, false, false, null );

            UtilImage.SetFlag( Nationality, playerData.Nationality );
            UtilImage.SetGender( Gender, playerData.Gender );
            Name.text = playerData.Name;
            OVR.text = string.Format( "OVR {0}", playerData.CurrentAttr.GetOverall() );
            OFF.text = string.Format( "OFF {0}", playerData.CurrentAttr.GetOffense() );
            KillCount.text = string.Format( "Killcount: {0}", playerData.MatchStats.Kill );

            StaminaBar.ChangeDisplay( playerData.Stamina );
            XPBar.ChangeDisplay( playerData.CurrentExp, playerData.GetMaxExp() );

            // Shows at most Icons.Length favourites. Surplus icons are hidden, and favourites
            // beyond the icon count are not displayed.
            for ( var i = 0; i < Icons.Length; i++ )
            {
                if ( i < playerData.FavoriteWeapon.Count )
                {
                    Icons[i].gameObject.SetActive( true );
                    Icons[i].ChangeDisplay( playerData.FavoriteWeapon[i] );
                }

                else
                {
                    Icons[i].gameObject.SetActive( false );
                }
            }

            // Passes the current costume list so the attribute labels include apparel bonuses.
            BarContainer.Initialize( playerData, Controller.IsSelfData, Controller.Simulation.GetData().PellanoCostume );

            TraitContainer.SetTraits( playerData.Traits );

            // Resets the big-eye overlay to invisible at scale one, so a later reveal starts from
            // the tween's base state.
            WhiteGround.alpha = 0;
            BigEyeSprite.alpha = 0;
            BigEyeTransform.localScale = new Vector3( 1f, 1f, 1f );
            _displayedPlayerData = playerData;
            // PlayerRoleDict must contain the role, or the indexer throws.
            RoleLabel.text = string.Format( "{0}", ConstPlayer.PlayerRoleDict[playerData.PlayerRole] );
        }

        public void DismissPlayer()
        {
            UtilAction.DismissPlayer( _currentPlayerData, () =>
                {
                    // close non essential in UI.
                    Controller.MainPanel.SetActive( false );
                    Controller.Popup3D.SetActive( false );
                    Controller.ClosePopup();
                }
            );
        }

        public void UnlockedPotentialConfirmation()
        {
            PopupRevealPotential.ShowPopup( _currentPlayerData, OnPopupRevealPotentialSuccess );
        }

        private void OnPopupRevealPotentialSuccess()
        {
            // Hidden after any successful reveal, whatever count remains; only the next
            // Initialized can show it again.
            if ( _freeTryText.gameObject.activeInHierarchy )
            {
                _freeTryText.gameObject.SetActive( false );
            }

            // Captured before the animations start, because RevealPotentialStats needs these
            // indices at the end of the tween chain.
            _idxRevealedPotential = BarContainer.CheckNewUnrevealedPotential( _currentPlayerData.Potential );
            SeePotentialButton.isEnabled = false;
            // Close stays disabled until OnPotentialRevealed re-enables it at the end of the
            // sequence.
            CloseButton.isEnabled = false;

            // Records the player in the pool; if the pool isn't activated, this only logs a
            // warning.
            CallbackPool.AddUpdatedPlayerID( _currentPlayerData.PlayerID );

            StartTransitionRevealPotential();
        }

        private void StartTransitionRevealPotential()
        {
            // Set replaces any earlier handler, so the forward play's finish leads into the
            // reverse.
            EventDelegate.Set( BigEyePlayTween.onFinished, StartReversePotential );
            BigEyePlayTween.Play( true );
            UtilSound.GetInstance().PlayClip( UtilSound.SFXType.BigEyeShow );
        }

        private void StartReversePotential()
        {
            StartCoroutine( ReverseBigEyePlayTween() );
        }

        private IEnumerator ReverseBigEyePlayTween()
        {
            // Waits one frame, so swapping the handler and playing in reverse happen outside the
            // forward tween's onFinished dispatch.
            yield return null;
            EventDelegate.Set( BigEyePlayTween.onFinished, RevealPotentialStats );
            BigEyePlayTween.Play( false );
        }

        private void RevealPotentialStats()
        {
            // When no stats are locked, the chart mesh animates and the full-reveal sound plays;
            // otherwise only the partial sound plays. The bars animate in both cases.
            if ( _currentPlayerData.Potential.CountLockedStats() == 0 )
            {
                _chart.ActivatePotentialMesh( StartAnimationPotential );
                UtilSound.GetInstance().PlayClip( UtilSound.SFXType.RevealAllPotential );
            }

            else
            {
                UtilSound.GetInstance().PlayClip( UtilSound.SFXType.RevealPartial );
            }

            BarContainer.ActivatePotentialBar( _idxRevealedPotential, OnPotentialRevealed );
        }

        private void StartAnimationPotential()
        {
            // Passes white first and the first bar's potential color second, so Attributes must
            // hold at least one entry.
            var from = BarContainer.Attributes[0].PotentialAttrBar.color;
            var to = Color.white;

            _chart.PlayPotentialAnim( to, from );
        }

        private void OnPotentialRevealed()
        {
            // The reveal button re-enables only while locked stats remain.
            var isRevealPotentialActive = _currentPlayerData.Potential.CountLockedStats() > 0;
            SeePotentialButton.isEnabled = isRevealPotentialActive;
            CloseButton.isEnabled = true;

            var textInformation = string.Format( _textFormat, _currentPlayerData.Name );
            var textAdditional = string.Empty;

            // Completion text when nothing is locked; otherwise the revealed count, for example "4
            // of 9".
            if ( _currentPlayerData.Potential.CountLockedStats() == 0 )
            {
                var textCompleted = _textCompleteFormat;
                textAdditional = string.Format( "{0} {1}", textInformation, textCompleted );
            }

            else
            {
                var textNotCompleted = string.Format( _textNotCompleteFormat, _currentPlayerData.Potential.Revealed.Count );
                textAdditional = string.Format( "{0} {1}", textInformation, textNotCompleted );
            }

            var textTitle = "Information";

            GeneralPopUpConfirmation.ShowInformation( textTitle, textAdditional, -10 );
        }

        public void DrillPlayer()
        {
            // Closes the profile first and then uses DataID, not PlayerID, as the drill target.
            Controller.Close();
            var playerID = _currentPlayerData.DataID;

            var memberListScreen = BaseExtendScreen<MemberListScreen>.GetInstance();
            // If the member list screen already exists, it switches tabs directly. Otherwise the
            // first tab is queued and the screen changes, with tactics saved first when a tactic
            // screen is open.
            if ( memberListScreen != null )
            {
                memberListScreen.GoToTabDrill( playerID );
            }

            else
            {
                System.Action tabDrill = delegate
                    {
                        MemberListScreenData.GetInstance().SetFirstTabDrill( playerID );
                        UtilScreen.ChangeScreen( EnumScreen.MemberListScreen );
                    };

                var tacticScreen = BaseExtendScreen<TacticScreen>.GetInstance();
                if ( tacticScreen == null )
                {
                    tabDrill();
                }

                else
                {
                    // SaveTactic receives the tab switch as its continuation, so the screen
                    // changes only through that call.
                    tacticScreen.SaveTactic( tabDrill );
                }
            }
        }

        private void ShowRoleInfo()
        {
            // Reads the player most recently shown, whether own or another user's.
            var name = ConstPlayer.PlayerRoleDict[_displayedPlayerData.PlayerRole];
            var desc = ConstPlayer.PlayerRoleInfo[_displayedPlayerData.PlayerRole];
            Tooltip.ShowTooltip( name, desc );
        }
    }
}
