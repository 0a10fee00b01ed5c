/*
 * One lineup seat's card in the team setup content. Initialize instantiates the frame and the 3D
 * match skin objects. ChangeDisplay then fills the card from either the user's own player, with
 * weapons looked up in the inventory, or a mission bot player, with weapons from the weapon
 * collection, and picks the weapon the skin model will hold. The tab methods toggle which part is
 * visible, and the skin tabs dress the model for one side. When a profile popup reports changed
 * players, UpdatePlayerData reloads the player and redresses the model if a skin tab is open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
	public class PopupTeamSetupBlock : MonoBehaviour
	{
		#region Const
		private const int				_frameDepth			= 23;
		#endregion
		#region Fields
		public PopupTeamSetupContent			Content;
		//profile
		public PlayerCardTacticUI				PlayerCard;
		//frame
		public Transform						FrameContainer;
		public UISprite							Background;
		public UISprite							Foreground;
		public UISprite							Border;
		public GameObject						NoneLabel;
		//weapon
		public GameObject						WeaponsContainer;
		public PopupTeamSetupWeapon[]			Weapons;
		//skin
		public Transform						MatchContainer;
		public UILabel							SkinLabel;

		private PlayerFrameDisplay				_frame;
		private MatchSkinContainer				_matchSkin;
		private string							_equippedWeaponID;

		/// <summary>
		/// Grey is used for empty seats and empty weapon slots; the light color is used for filled
		/// seats.
		/// </summary>
		private readonly Color32				_noneColor = new Color32( 101, 101, 101, 255 );
		private readonly Color32				_normalColor = new Color32( 230, 231, 232, 255 );
		#endregion
		#region Properties
		public BasePlayerData PlayerData { get; private set; }
		#endregion
		#region Methods
		public void Initialize()
		{
			_frame			= UtilGeneral.InstantiateObject<PlayerFrameDisplay>( "Prefab UI/Player Frame", FrameContainer );
			_frame.SetDepth( _frameDepth );
			_matchSkin		= UtilGeneral.InstantiateObject<MatchSkinContainer>( "Prefab 3D/Match Skin Container", MatchContainer );
		}
		/// <summary>
		/// A null player greys out the block and hides everything but the none label, and
		/// TabProfile later leaves it that way because PlayerData is null. Player types other than
		/// the two handled here throw.
		/// </summary>
		public void ChangeDisplay( int index, ProfileTeamData.TeamSeat seatData, BasePlayerData playerData )
		{
			PlayerData = playerData;

			if( playerData == null )
			{
				ChangeBlockColor( true );
				NoneLabel.SetActive( true );
				FrameContainer.gameObject.SetActive( false );
				PlayerCard.gameObject.SetActive( false );
				WeaponsContainer.SetActive( false );
				_matchSkin.gameObject.SetActive( false );
				SkinLabel.gameObject.SetActive( false );
			}
			else
			{
				ChangeBlockColor( false );
				NoneLabel.SetActive( false );
				BasePlayerData.PlayerWeapon playerWeapon;
				if( playerData is SelfUserPlayerData )
				{
					PlayerCard.BaseDisplay( playerData, _frame, OnClosePopupProfile );
					PlayerCard.ChangeDisplayWithoutFrame( (SelfUserPlayerData)playerData );

					UserInventoryData inventory					= SelfUserData.GetInstance().UserInventory;
					playerWeapon								= new BasePlayerData.PlayerWeapon();

					// Five weapon slots are read by index, and FillWeaponData maps each index to
					// its slot field through EnumWeaponSlot.
					List<int> favWeapList = playerData.FavoriteWeapon;
					for( int i = 0; i < 5; ++i )
					{
						string weaponGID = seatData.Weapon[i];
						string weaponID;
						// A filled slot holds an inventory GID that is looked up in the user's
						// inventory. The weapon ID, not the GID, is what goes into the weapon
						// data.
						if( !string.IsNullOrEmpty( weaponGID ) )
						{
							UserInventoryData.InventoryWeapon invWpn = inventory.WeaponList[weaponGID];
							GameWeaponBase weapon				= inventory.DictWeponGID[weaponGID];

							Weapons[i].Set( invWpn, weapon, favWeapList );
							weaponID = weapon.WeaponID;
						}
						else
						{
							// In an empty slot, index 2 shows the default knife, marked favorite
							// when its type is in the player's favorites; other indices show as
							// empty. Either way the recorded ID stays empty, so the fallback below
							// picks the held weapon.
							string defaultIDWepon = string.Empty;
							switch( i )
							{
								case 0:
								case 1:
								case 3:
								case 4: { break; }
								default: case 2: { defaultIDWepon = ConstWeapon.DefaultKnife; } break;
							}
							if( !string.IsNullOrEmpty( defaultIDWepon ) )
							{
								GameWeaponBase weapon = CollectionWeapons.GetInstance().GetData( defaultIDWepon );
								bool isFavorite = favWeapList.Contains( weapon.WeaponType );
								Weapons[i].Set( weapon.Name, weapon.WeaponType, 1, true, isFavorite );
							}
							else
							{
								Weapons[i].Empty( _noneColor );
							}
							weaponID = string.Empty;
						}
						FillWeaponData( i, playerWeapon, weaponID );
					}
				}
				else if( playerData is GameMissionPlayer )
				{
					GameMissionPlayer player			= (GameMissionPlayer)playerData;
					playerWeapon						= new BasePlayerData.PlayerWeapon();
					PlayerCard.ChangeDisplayMission( player, _frame );

					CollectionWeapons R_weapons = CollectionWeapons.GetInstance();
					for( int i = 0; i < 5; ++i )
					{
						string weaponID		= seatData.Weapon[i];
						bool isDefault		= false;
						// A bot player's empty melee slot gets the default knife, and unlike for
						// own players, that ID is recorded in the weapon data.
						if( string.IsNullOrEmpty( weaponID ) && (EnumWeaponSlot)i == EnumWeaponSlot.MeleeWeapon )
						{
							weaponID	= ConstWeapon.DefaultKnife;
							isDefault	= true;
						}
						if( !string.IsNullOrEmpty( weaponID ) )
						{
							GameWeaponBase wpn = R_weapons.GetData( weaponID );
							Weapons[i].SetOpponent( wpn, isDefault );
						}
						else
						{
							Weapons[i].Empty( _noneColor );
						}
						FillWeaponData( i, playerWeapon, weaponID );
					}
				}
				else
				{
					throw new Exception( "Unknown Player Data" );
				}

				// The model holds the first filled one of main, secondary and knife, and falls
				// back to the default knife. Example: no main but a secondary gives the secondary.
				if( !string.IsNullOrEmpty( playerWeapon.Main ) )
				{
					_equippedWeaponID = playerWeapon.Main;
				}
				else if( !string.IsNullOrEmpty( playerWeapon.Secondary ) )
				{
					_equippedWeaponID = playerWeapon.Secondary;
				}
				else if( !string.IsNullOrEmpty( playerWeapon.Knife ) )
				{
					_equippedWeaponID = playerWeapon.Knife;
				}
				else
				{
					_equippedWeaponID = ConstWeapon.DefaultKnife;
				}

				SkinLabel.text	= playerData.Name;
				TabProfile();
			}
		}
		/// <summary>
		/// Indices that match none of the listed slots are ignored.
		/// </summary>
		private void FillWeaponData( int i, BasePlayerData.PlayerWeapon playerWeapon, string weaponID )
		{
			switch( (EnumWeaponSlot)i )
			{
				case EnumWeaponSlot.PrimaryWeapon:		{ playerWeapon.Main = weaponID; }		break;
				case EnumWeaponSlot.SecondaryWeapon:	{ playerWeapon.Secondary = weaponID; }	break;
				case EnumWeaponSlot.MeleeWeapon:		{ playerWeapon.Knife = weaponID; }		break;
				case EnumWeaponSlot.ExplosiveWeapon:	{ playerWeapon.Explosive1 = weaponID; }	break;
				case EnumWeaponSlot.ExplosiveWeapon2:	{ playerWeapon.Explosive2 = weaponID; }	break;
				default:																		break;
			}
		}


		/// <summary>
		/// Profile shows frame and card; the weapon tab keeps the frame and swaps the card for
		/// weapons; the skin tabs hide both and show the model and name. Each tab method returns
		/// early on an empty seat so its hidden state stays.
		/// </summary>
		public void TabProfile()
		{
			if( PlayerData == null )
			{
				return;
			}

			FrameContainer.gameObject.SetActive( true );
			PlayerCard.gameObject.SetActive( true );
			WeaponsContainer.SetActive( false );
			_matchSkin.gameObject.SetActive( false );
			SkinLabel.gameObject.SetActive( false );
		}
		public void TabWeapon()
		{
			if( PlayerData == null )
			{
				return;
			}

			FrameContainer.gameObject.SetActive( true );
			PlayerCard.gameObject.SetActive( false );
			WeaponsContainer.SetActive( true );
			_matchSkin.gameObject.SetActive( false );
			SkinLabel.gameObject.SetActive( false );
		}
		public void TabSkinCT()
		{
			if( PlayerData == null )
			{
				return;
			}

			FrameContainer.gameObject.SetActive( false );
			PlayerCard.gameObject.SetActive( false );
			WeaponsContainer.SetActive( false );
			_matchSkin.gameObject.SetActive( true );
			SkinLabel.gameObject.SetActive( true );
			ChangeCostumeCT();
		}
		public void TabSkinTero()
		{
			if( PlayerData == null )
			{
				return;
			}

			FrameContainer.gameObject.SetActive( false );
			PlayerCard.gameObject.SetActive( false );
			WeaponsContainer.SetActive( false );
			_matchSkin.gameObject.SetActive( true );
			SkinLabel.gameObject.SetActive( true );
			ChangeCostumeTero();
		}
		/// <summary>
		/// The costume ID is processed with the player's rarity class. The equipped weapon and its
		/// animation are reapplied after every costume change.
		/// </summary>
		private void ChangeCostumeCT()
		{
			string costumeID		= UtilCostume.GetProcessedMatchCostumeID( PlayerData.RarityClass, PlayerData.MatchData.Costume.CT, EnumCostume.MatchCT );
			_matchSkin.ChangeCostume( costumeID, false );
			_matchSkin.Current.ChangeWeapon( _equippedWeaponID );
			_matchSkin.Current.Viewer.SetWeaponAnim( _equippedWeaponID );
		}
		private void ChangeCostumeTero()
		{
			string costumeID		= UtilCostume.GetProcessedMatchCostumeID( PlayerData.RarityClass, PlayerData.MatchData.Costume.Tero, EnumCostume.MatchTero );
			_matchSkin.ChangeCostume( costumeID, false );
			_matchSkin.Current.ChangeWeapon( _equippedWeaponID );
			_matchSkin.Current.Viewer.SetWeaponAnim( _equippedWeaponID );
		}


		private void ChangeBlockColor( bool isNull )
		{
			if( isNull )
			{
				Background.color	= _noneColor;
				Foreground.color	= _noneColor;
				Border.color		= Color.black;
			}
			else
			{
				Background.color	= _normalColor;
				Foreground.color	= _normalColor;
				Border.color		= Color.white;
			}
		}

		/// <summary>
		/// Updates only when this block's own player is among the updated IDs.
		/// </summary>
		private void OnClosePopupProfile()
		{
			CallbackPool callback = CallbackPool.Instance;
			if( callback.UpdatedPlayerIDs.Count > 0 )
			{
				foreach( string playerID in callback.UpdatedPlayerIDs )
				{
					if( PlayerData.PlayerID.Equals( playerID ) )
					{
						UpdatePlayerData( playerID );
					}
				}
			}
		}

		/// <summary>
		/// Reloads the player from the user's own data. The model is redressed only when a skin tab
		/// is open; the card and weapons are not redrawn.
		/// </summary>
		public void UpdatePlayerData( string playerID )
		{
			PlayerData = SelfUserData.GetInstance().GetPlayer( playerID );
			if( Content.TabIndex == PopupTeamSetupContent.TabCT )
			{
				ChangeCostumeCT();
			}
			else if( Content.TabIndex == PopupTeamSetupContent.TabTero )
			{
				ChangeCostumeTero();
			}
		}
		#endregion
	}
}
