/*
 * Ranked-play lobby popup. The static entry point loads the popup prefab and passes the close
 * callback to ShowRankedPlay, which refreshes the three content blocks and wires every button to
 * its handler. Each handler opens a further popup or screen. The play button opens the ranked team
 * setup, and this lobby closes itself when that setup popup closes with a match room ready. During
 * the forced ranked tutorial, the tutorial callback executes the play button's own handlers, so it
 * runs the same code as a tap.
 */
using UnityEngine;

namespace TELVILIO
{
	public class PopupRankedPlay : SimpleExtendPopup<PopupRankedPlay>
	{
		#region Fields
		[Header( "Contents" )]
		[ SerializeField ]	private BlockRankedSeason		_blockSeason;
		[ SerializeField ]	private BlockRankedSeasonReward	_blockSeasonReward;
		[ SerializeField ]	private BlockRankedMyTeam		_blockMyTeam;

		[Header( "Buttons" )]
		[ SerializeField ]	private ButtonTELVILIO				_buttonClose;
		[ SerializeField ]	private ButtonTELVILIO				_buttonHistory;
		[ SerializeField ]	private ButtonTELVILIO				_buttonPlay;
		[ SerializeField ]	private ButtonTELVILIO				_buttonRules;
		[ SerializeField ]	private ButtonTELVILIO				_buttonReward;
		[ SerializeField ]	private ButtonTELVILIO				_buttonRewardsInfo;
		[ SerializeField ]	private ButtonTELVILIO				_buttonTeamProfile;
		#endregion
		#region Methods
		public static void ShowPopupRankedPlay( EventDelegate.Callback onClose )
		{
			PopupRankedPlay popup = ScreenShowPopup( "Prefab UI/Popup Ranked Play" );
			popup.ShowRankedPlay( onClose );
		}
		public void ShowRankedPlay( EventDelegate.Callback onClose )
		{
			OnClose = onClose;

			_blockSeason.UpdateView();
			_blockSeasonReward.UpdateView();
			_blockMyTeam.UpdateView();

			// EventDelegate.Set replaces the button's handler list rather than adding to it.
			// Calling ShowRankedPlay again therefore still leaves one handler per button.
			EventDelegate.Set( _buttonClose.OnFinished, Close );
			EventDelegate.Set( _buttonHistory.OnFinished, OpenMatchHistory );
			EventDelegate.Set( _buttonPlay.OnFinished, OpenTeamSetup );
			EventDelegate.Set( _buttonRules.OnFinished, OpenRankedRules );
			EventDelegate.Set( _buttonReward.OnFinished, OpenRewardDetail );
			EventDelegate.Set( _buttonRewardsInfo.OnFinished, OpenRewardsInfo );
			EventDelegate.Set( _buttonTeamProfile.OnFinished, OpenTeamProfile );

			TutorialManager.HandleTutorialUI
			( 
				TutorialType.FORCE_PLAY_RANKED,
				() =>
				{
					EventDelegate.Execute( _buttonPlay.OnFinished );
				}
			);
		}

		private void OpenMatchHistory()
		{
			PopupMatchHistory.ShowPopup( null );
		}
		private void OpenTeamSetup()
		{
			// Closing the team setup closes this lobby only when a match room is ready. Backing
			// out of setup leaves the lobby open.
			PopupTeamSetup.ShowPopupRankedSetup( () =>
			{
				if( MatchRoomManager.IsReady )
				{
					Close();
				}
			} );
		}
		private void OpenTeamProfile()
		{
			PopupTeam.ShowTeam( SelfUserData.GetInstance().UserCharData, null );
		}
		private void OpenRankedRules()
		{
			PopupRankedPlayRules.ShowPopupRules( null );
		}
		private void OpenRewardDetail()
		{
			PopupCurrentReward.ShowPopup( null );
		}
		private void OpenRewardsInfo()
		{
			UtilScreen.ChangeScreen( (int)EnumScreen.RANKED_REWARDS );
		}
		#endregion
	}
}
