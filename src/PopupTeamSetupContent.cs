/*
 * Holds the seat blocks and tab toggles of the team setup popup. Init fills the blocks by index
 * from the team's seats and a player list, then resets to the profile tab. Each Change*Tab method
 * marks its toggle and switches every block to that view. TabIndex tells the blocks which skin is
 * open.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
	public class PopupTeamSetupContent : MonoBehaviour
	{
		/// <summary>
		/// These constants also index into Tabs, so the Tabs order must match them.
		/// </summary>
		public const int				TabProfile	= 0;
		public const int				TabWeapon	= 1;
		public const int				TabCT		= 2;
		public const int				TabTero		= 3;

		public PopupTeamSetupBlock[]	Block;
		public BlockToggleVisual[]		Tabs;
		private BlockToggleVisual		_currentTab;

		public int TabIndex { get; private set; }

		public void Initialize()
		{
			foreach( PopupTeamSetupBlock block in Block )
			{
				block.Initialize();
			}
		}
		public void Init( SelfUserCharData.SelfTeamData team, List<SelfUserPlayerData> playerList )
		{
			// Only as many blocks as there are players are refreshed. Block and the seat list must
			// be at least as long as playerList.
			for( int i = 0; i < playerList.Count; ++i )
			{
				Block[i].ChangeDisplay( i, team.SeatLineup[i], playerList[i] );
			}
			ChangeProfileTab();
		}
		public void Init( GameMissionTeam.BotTeamData team, List<GameMissionPlayer> playerList )
		{
			for( int i = 0; i < playerList.Count; ++i )
			{
                Block[i].ChangeDisplay( i, team.BotSeat[i], playerList[i] );
			}
			ChangeProfileTab();
		}

		public void ChangeProfileTab()
		{
			ChangeToggle( TabProfile );
			foreach( PopupTeamSetupBlock block in Block )
			{
				block.TabProfile();
			}
		}
		public void ChangeWeaponTab()
		{
			ChangeToggle( TabWeapon );
			foreach( PopupTeamSetupBlock block in Block )
			{
				block.TabWeapon();
			}
		}
		public void ChangeCTTab()
		{
			ChangeToggle( TabCT );
			foreach( PopupTeamSetupBlock block in Block )
			{
				block.TabSkinCT();
			}
		}
		public void ChangeTeroTab()
		{
			ChangeToggle( TabTero );
			foreach( PopupTeamSetupBlock block in Block )
			{
				block.TabSkinTero();
			}
		}

		public PopupTeamSetupBlock GetBlock( string playerID )
		{
			foreach( PopupTeamSetupBlock block in Block )
			{
				if( block.PlayerData != null && block.PlayerData.PlayerID.Equals( playerID ) )
				{
					return block;
				}
			}
			return null;
		}
		/// <summary>
		/// Deselects the previous toggle first; on the first call none is selected, so that step is
		/// skipped.
		/// </summary>
		private void ChangeToggle( int toggleIndex )
		{
			if( _currentTab != null )
			{
				_currentTab.Deselect();
			}

			TabIndex		= toggleIndex;
			_currentTab		= Tabs[toggleIndex];
			_currentTab.Select();
		}
	}
}
