/*
 * Team setup popup shared by ranked, mission, cup and mission-opponent views. Each view is chosen
 * through one of four static entry points that load a prefab and call the matching private Show
 * method. The own-team modes store the user and character data, and SetupData then builds the
 * lineup, validates it, and fills the content blocks and the header. Play walks a chain of warning
 * checks, each of which either continues at once or waits for a confirmation popup, before
 * PlayMatch starts a ranked, cup or mission match. Matchmaking callbacks move the UI between
 * searching, creating and idle states.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
	public class PopupTeamSetup : LayerExtendPopup<PopupTeamSetup>
	{
		#region Consts
		private const float		_delay							= 2f;
		/// <summary>
		/// {0} takes the count of missing members and {1} the plural suffix from
		/// UtilTextFormat.CheckPlural.
		/// </summary>
		private const string	_errorMessage1					= "Can't play match.\nAssign {0} more member{1}.";
		/// <summary>
		/// {0} takes the rules text returned by UtilMission.GetRulesInfo.
		/// </summary>
		private const string	_errorMessage2					= "Can't play match.\nPlease follow rules.\n*{0}.";
		private const string	_warningStaminaHeader			= "Low Stamina Alert";
		private const string	_warningStaminaContent			= "It seems that your team are low on ST (Stamina). They may perform badly at this point. Continue to battle?";
		private const string	_warningStaminaLabelYes			= "Yeah!!";
		private const string	_warningStaminaLabelNo			= "Nope";
		#endregion
		#region Fields
		public PopupTeamSetupHeader	Header;
		public PopupTeamSetupContent	Content;
		[Header( "Team Setup" )]
		public UILabel					TitleLabel;

		public ButtonTELVILIO				BattleButton;
		public ButtonTELVILIO				CloseButton;
		public GameObject				CancelButton;
		public GameObject				LoadingAnimation;
		public UILabel					LoadingLabel;
		public UILabel					ErrorMessage;

		private TeamType				_teamType;
		private bool					_initialized	= false;
		private string					_worldID;
		private string					_stageID;
		/// <summary>
		/// Starts true, so modes other than mission setup never trip the mission rules branch in
		/// SetErrorMessage.
		/// </summary>
		private bool					_missionRulesOK	= true;
		private string					_cupID;
		private int						_cupStage;
		private GameCup					_activeCup;
		private SelfUserData			_userData;
		private SelfUserCharData		_charData;

		/// <summary>
		/// Built fresh by each Show method. GoToTactic hands it to the tactic screen as PrevData.
		/// </summary>
		private SetupTacticData			_setupTacticData;

		/// <summary>
		/// Holds the ordered warning checks for the current Play call, with the index of the one
		/// that is running; CheckNextMatchWarning advances through them.
		/// </summary>
		private EventDelegate.Callback[] _matchWarningChecks;
		private int						_matchWarningCurrent;
		#endregion
		#region Enums
		public enum TeamType : int
		{ 
			RankedSetup, 
			MissionSetup,
			MissionOpponent,
			CupSetup
		}
		#endregion
		#region Methods
		public static void ShowPopupRankedSetup( EventDelegate.Callback onClose )
		{
			PopupTeamSetup popup = ScreenShowPopup( "Prefab UI/Popup Team Setup" );
			popup.ShowRankedSetup( onClose );
		}
		public static void ShowPopupMissionSetup( string worldID, string stageID, bool rulesOK )
		{
			PopupTeamSetup popup = ScreenShowPopup( "Prefab UI/Popup Team Setup" );
			popup.ShowMissionSetup( worldID, stageID, rulesOK );
		}
		public static void ShowPopupMissionOpponent( GameMissionTeam team, string worldID, string stageID )
		{
			PopupTeamSetup popup = ScreenShowPopup( "Prefab UI/Popup Opponent Team Details" );
			popup.ShowMissionOpponent( team, worldID, stageID );
		}
		public static void ShowPopupCupSetup( string cupID, int cupStage, EventDelegate.Callback onClose )
		{
			PopupTeamSetup popup = ScreenShowPopup( "Prefab UI/Popup Team Setup" );
			popup.ShowCupSetup( cupID, cupStage, onClose );
		}

		/// <summary>
		/// The tactic data is built and the view filled first, and the close callback is stored
		/// only after that. In the forced ranked tutorial, the tutorial callback starts the
		/// tutorial match directly, which skips the warning checks and the searching UI.
		/// </summary>
		private void ShowRankedSetup( EventDelegate.Callback onClose )
		{
			_setupTacticData				= new SetupTacticData();
			_setupTacticData.PopupType		= TeamType.RankedSetup;

			TitleLabel.text = "Ranked Play Team Setup";

			SelfUserData		userdata	= SelfUserData.GetInstance();
			SelfUserCharData	charData	= userdata.UserCharData;
			ShowSetup( TeamType.RankedSetup, userdata, charData );
			OnClose = onClose;
			TutorialManager.HandleTutorialUI
			( 
				TutorialType.FORCE_PLAY_RANKED,
				() =>
				{
					PlayRankedWithoutDelay();
				}
			);
		}
		/// <summary>
		/// Mission setup sets OnClose to null, so this mode passes no caller close callback. The
		/// forced mission tutorial calls Play, so it still runs the warning checks.
		/// </summary>
		private void ShowMissionSetup( string worldID, string stageID, bool rulesOK )
		{
			_setupTacticData							= new SetupTacticData();
			_setupTacticData.PopupType					= TeamType.MissionSetup;
			_setupTacticData.MissionData				= new TacticMissionData();
			_setupTacticData.MissionData.WorldID		= worldID;
			_setupTacticData.MissionData.StageID		= stageID;
			_worldID									= worldID;
			_stageID									= stageID;
			// Stored before ShowSetup because SetupData's SetErrorMessage reads it to decide
			// whether to block the battle button.
			_missionRulesOK								= rulesOK;

			TitleLabel.text = "Mission Team Setup";

			SelfUserData		userdata		= SelfUserData.GetInstance();
			SelfUserCharData	charData		= userdata.UserCharData;
			ShowSetup( TeamType.MissionSetup, userdata, charData );
			OnClose = null;

			if( BattleButton.isEnabled && !rulesOK )
			{
				GameMissionWorld	world	= CollectionMissionWorld.GetInstance().GetData( worldID );
				ErrorMessage.text			= string.Format( _errorMessage2, UtilMission.GetRulesInfo( world.RulesID ) );
				ErrorMessage.gameObject.SetActive( true );
				BattleButton.isEnabled		= false;
			}
			TutorialManager.HandleTutorialUI
			( 
				TutorialType.FORCE_PLAY_MISSION, 
				() =>
				{
					Play(); 
				}
			);
		}
		/// <summary>
		/// The opponent view takes bot data only. It skips ShowSetup and does not assign _userData
		/// or _charData, the fields OnEnable checks before rebuilding. Initialize still runs so the
		/// blocks have their frame and skin objects before Content.Init.
		/// </summary>
		private void ShowMissionOpponent( GameMissionTeam opponent, string worldID, string stageID )
		{
			_setupTacticData							= new SetupTacticData();
			_setupTacticData.PopupType					= TeamType.MissionOpponent;
			_setupTacticData.MissionData				= new TacticMissionData();
			_setupTacticData.MissionData.WorldID		= worldID;
			_setupTacticData.MissionData.StageID		= stageID;
			_teamType									= TeamType.MissionOpponent;

			Initialize();

			Header.InitMissionOpponent( opponent, worldID );
			Content.Init( opponent.TeamData, opponent.Players );
		}
		/// <summary>
		/// The cup is loaded before ShowSetup because SetErrorMessage and the cup header both read
		/// _activeCup.
		/// </summary>
		private void ShowCupSetup( string cupID, int cupStage, EventDelegate.Callback onClose )
		{
			_setupTacticData				= new SetupTacticData();
			_setupTacticData.PopupType		= TeamType.CupSetup;

			_cupID							= cupID;
			_cupStage						= cupStage;
			_activeCup						= CollectionCup.GetInstance().GetData( cupID );

			TitleLabel.text = "Cup Play Team Setup";

			SelfUserData		userdata	= SelfUserData.GetInstance();
			SelfUserCharData	charData	= userdata.UserCharData;
			ShowSetup( TeamType.CupSetup, userdata, charData );
			OnClose = onClose;
		}


		/// <summary>
		/// Initialize must come before SetupData: Content.Init calls ChangeDisplay, which uses the
		/// frame and skin objects that block Initialize creates.
		/// </summary>
		private void ShowSetup( TeamType teamType, SelfUserData userData, SelfUserCharData charData )
		{
			Initialize();

			_teamType	= teamType;
			_userData	= userData;
			_charData	= charData;
			SetupData();
		}
		/// <summary>
		/// The _initialized guard makes the block prefabs get instantiated once per popup, even
		/// when several Show calls reuse it.
		/// </summary>
		public void Initialize()
		{
			if( !_initialized )
			{
				Content.Initialize();
				_initialized = true;
			}
		}

		/// <summary>
		/// Rebuilds the view whenever the popup is re-enabled, so a lineup changed meanwhile is
		/// shown. It is skipped until a Show method has set both data fields.
		/// </summary>
		private void	OnEnable()
		{
			if( _userData != null && _charData != null )
			{
				SetupData();
			}
		}


		/// <summary>
		/// Walks every seat in order. lineupList keeps the GetPlayer result for each seat, empty
		/// ones included, so block indices match seat indices and ChangeDisplay greys out null
		/// entries. lineup holds only the filled IDs and feeds the five-member check. Example:
		/// seats A, empty, B, C, D give five list entries but four IDs, so one more member is
		/// requested.
		/// </summary>
		private void SetupData()
		{
			List<SelfUserPlayerData>	lineupList	= new List<SelfUserPlayerData>();
				List<string>				lineup		= new List<string>();
				foreach( ProfileTeamData.TeamSeat seat in _charData.Team.SeatLineup )
				{
					string PlayerID = seat.PlayerID;
					if( !string.IsNullOrEmpty( PlayerID ) )
					{
						lineup.Add( PlayerID );
					}
					SelfUserPlayerData player		= _userData.GetPlayer( PlayerID );
					lineupList.Add( player );
				}

			ResetUI();
			{
				bool errored		= SetErrorMessage( lineup );
				BattleButton.isEnabled	= !errored;
				Content.Init( _userData.UserCharData.Team, lineupList );
				// The header follows the mode; MissionOpponent has no case here.
				switch( _teamType )
				{
					case TeamType.RankedSetup:	{ Header.InitRankedSetup( _charData, _userData.UserInventory ); }							break;
					case TeamType.MissionSetup:	{ Header.InitMissionSetup( _charData, _userData.UserInventory, _worldID ); }				break;
					case TeamType.CupSetup:		{ Header.InitCupSetup( _charData, _userData.UserInventory, _activeCup ); }					break;
				}
			}
		}

		private void ResetUI()
		{
			Header.SetButtonsActive( true );

			BattleButton.gameObject.SetActive( true );
			BattleButton.isEnabled		= true;
			CloseButton.isEnabled		= true;
			CancelButton.SetActive( false );
			LoadingAnimation.SetActive( false );
		}

		
		/// <summary>
		/// The index starts at -1 because CheckNextMatchWarning increments before reading, so the
		/// first call runs check 0. PlayMatch runs once every check has passed.
		/// </summary>
		public void Play()
		{
			_matchWarningCurrent = -1;
			_matchWarningChecks = new EventDelegate.Callback[ ] { CheckLowStamina, CheckExpiringWeapon };

			CheckNextMatchWarning();
		}
		/// <summary>
		/// Each check calls back here either directly or through a popup's accept callback. The
		/// other callback is null, so only accepting moves the chain on.
		/// </summary>
		private void CheckNextMatchWarning()
		{
			++_matchWarningCurrent;
			if( _matchWarningCurrent < _matchWarningChecks.Length )
			{
				_matchWarningChecks[_matchWarningCurrent]();
			}
			else
			{
				PlayMatch();
			}
		}

		private void CheckLowStamina()
		{
			// Team stamina at or above 0.5 passes silently. Below it, the user must confirm before
			// the chain continues.
			if( _userData.GetTeamStaminaPercentage() >= 0.5f )
			{
				CheckNextMatchWarning();
				return;
			}

			GeneralPopUpConfirmation.ShowConfirmation( _warningStaminaHeader, _warningStaminaContent, _warningStaminaLabelYes, _warningStaminaLabelNo, () => CheckNextMatchWarning(), null );
		}

		private void CheckExpiringWeapon()
		{
			if( !_userData.IsAnyWeaponNearExpired() )
			{
				CheckNextMatchWarning();
				return;
			}

			PopupWeaponExpireWarning.ShowPopupWarning( () => CheckNextMatchWarning(), null );
		}

		/// <summary>
		/// Any mode other than ranked or cup falls through to a mission match.
		/// </summary>
		private void PlayMatch()
		{
			if( _teamType == TeamType.RankedSetup )
			{
				PlayRanked();
			}
			else if( _teamType == TeamType.CupSetup )
			{
				PlayCup();
			}
			else
			{
				PlayMission();
			}
		}

		/// <summary>
		/// Only the ranked branch activates CallbackPool before opening the team popup. Both the
		/// ranked and cup branches pass OnClosePopupTeam, which reads
		/// CallbackPool.Instance.UpdatedPlayerIDs to refresh changed blocks. MissionOpponent does
		/// nothing.
		/// </summary>
		public void OpenTeamProfile()
		{
			if( _teamType == TeamType.RankedSetup )
			{
				CallbackPool.Activate();
				PopupTeam.ShowTeam( SelfUserData.GetInstance().UserCharData, OnClosePopupTeam );
			}
			else if( _teamType == TeamType.MissionSetup )
			{
				PopupTeam.ShowTeam( SelfUserData.GetInstance().UserCharData, null );
			}
			else if( _teamType == TeamType.CupSetup )
			{
				PopupTeam.ShowTeam( SelfUserData.GetInstance().UserCharData, OnClosePopupTeam );
			}
		}

		/// <summary>
		/// The tactic data is handed over only when team setup is the current screen on the stack.
		/// </summary>
		public void GoToTactic()
		{
			if( ScreenData.GetInstance().GetStackCurrent() == (int)EnumScreen.TEAM_SETUP )
			{
				ScreenData.GetInstance().PrevData = _setupTacticData;
			}

			UtilScreen.ChangeScreen( (int)EnumScreen.TEAM_TACTIC );
		}

		/// <summary>
		/// Runs the checks in order, and the first match wins: fewer than five filled seats, then
		/// an FFA cup whose rules fail, then a mission whose rules were reported as failed.
		/// Example: three filled seats give "Assign 2 more member" plus the CheckPlural suffix. The
		/// label is shown only when a check applies.
		/// </summary>
		private bool SetErrorMessage( List<string> lineup )
		{
			bool errored = false;

			if( lineup.Count < 5 )
			{
				int amountRequired = 5 - lineup.Count;
				string errorMessage = string.Format( _errorMessage1, amountRequired, UtilTextFormat.CheckPlural( amountRequired ) );

				SetErrorMessage( errorMessage );
				errored = true;
			}
			else if( _teamType == TeamType.CupSetup && _activeCup.Type.Equals( "FFA" ) && !UtilMission.CheckRules( _activeCup.RulesID ) )
			{
				string errorMessage = string.Format( _errorMessage2, UtilMission.GetRulesInfo( _activeCup.RulesID ) );

				SetErrorMessage( errorMessage );
				errored = true;
			}
			else if( _teamType == TeamType.MissionSetup && !_missionRulesOK )
			{
				GameMissionWorld	world	= CollectionMissionWorld.GetInstance().GetData( _worldID );
				SetErrorMessage( string.Format( _errorMessage2, UtilMission.GetRulesInfo( world.RulesID ) ) );
				errored = true;
			}
			ErrorMessage.gameObject.SetActive( errored );
			return errored;
		}
		private void SetErrorMessage( string errorMessage )
		{
			ErrorMessage.text = errorMessage;
		}
		public void PlayMission()
		{ 
			AnalyticManager.LogFunnelDirect( "funnel_tutorial", "fevt_act_playmatchmission" );

			Close();
			MatchRoomManager.StartMissionMatch( _stageID ); 
		}
		/// <summary>
		/// Restores the idle UI, then cancels matchmaking.
		/// </summary>
		public void Cancel()
		{
			ResetUI();
			MatchRoomManager.CancelStart();
		}

		/// <summary>
		/// Locks both buttons without showing the searching UI. The tutorial match uses the same
		/// create, enter and failure callbacks as ranked.
		/// </summary>
		private void PlayRankedWithoutDelay()
		{
			BattleButton.isEnabled = false;
			CloseButton.isEnabled = false;

			AnalyticManager.LogFunnelDirect( "funnel_tutorial", "fevt_act_playmatchranked" );
			MatchRoomManager.StartRankedTutorial( OnCreateMatch, OnEnterMatch, OnFailed );
		}
		/// <summary>
		/// Hides the header buttons and battle button, and shows cancel and the searching animation
		/// while matchmaking runs. OnFailed or Cancel restores them through ResetUI.
		/// </summary>
		private void PlayRanked()
		{
			Header.SetButtonsActive( false );

			BattleButton.gameObject.SetActive( false );
			CancelButton.SetActive( true );
			CloseButton.isEnabled = false;
			
			LoadingLabel.text = "Finding Opponent...";
			LoadingAnimation.SetActive( true );

			MatchRoomManager.StartRankedMatch( OnCreateMatch, OnEnterMatch, OnFailed );
		}
		private void PlayCup()
		{
			Header.SetButtonsActive( false );

			BattleButton.gameObject.SetActive( false );
			CancelButton.SetActive( true );
			CloseButton.isEnabled = false;

			LoadingLabel.text = "Finding Opponent...";
			LoadingAnimation.SetActive( true );

			MatchRoomManager.StartCupMatch( _cupID, _cupStage, OnCreateMatch, OnEnterMatch, OnFailed );
		}

		private void OnCreateMatch()
		{
			LoadingLabel.text = "Creating match...";
		}
		private void OnEnterMatch()
		{
			Close();
		}
		private void OnFailed()
		{
			ResetUI();
		}

		/// <summary>
		/// Refreshes only blocks whose current player is in the updated list. GetBlock returns null
		/// for players not shown, and those are skipped.
		/// </summary>
		private void OnClosePopupTeam()
		{
			CallbackPool callback = CallbackPool.Instance;
			if( callback.UpdatedPlayerIDs.Count > 0 )
			{
				foreach( string playerID in callback.UpdatedPlayerIDs )
				{
					PopupTeamSetupBlock block = Content.GetBlock( playerID );
					if( block != null )
					{
						block.UpdatePlayerData( playerID );
					}
				}
			}
		}
		#endregion

		/// <summary>
		/// Passed to the tactic screen. MissionData is set only by the two mission modes.
		/// </summary>
		public class SetupTacticData
		{
			public TeamType			PopupType;
			public TacticMissionData MissionData;
		}
		public class TacticMissionData
		{
			public string StageID;
			public string WorldID;
		}
	}
}
