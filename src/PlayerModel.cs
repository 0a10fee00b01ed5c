/*
 * Holds one player's combat state for a match: a single pool made of health plus armor, the weapon
 * slots built from weapon settings, and the weapon currently held. LoadModel must run first, since
 * it resets health and armor, wraps each setting in a PlayerWeapon and picks the first switchable
 * slot with ammo. Damage drains armor before health, and the slot checks read the ammo counters
 * kept by the nested PlayerWeapon. Grenades sit outside the switchable list and are cleared from
 * their slot once used.
 */
namespace TELVILIO
{
	using UnityEngine;
	using System.Linq;
	using System.Collections.Generic;

	public class PlayerModel
	{
		public bool HaveBomb;
		public PlayerWeapon CurrentWeapon;
		public PlayerWeapon MainWeapon;
		public PlayerWeapon SecondaryWeapon;
		public PlayerWeapon KnifeWeapon;
		public PlayerWeapon Grenade1;
		public PlayerWeapon Grenade2;

		private int _health;
		private int _armor;
		private int _maxArmor;
		private bool _infiniteAmmo;

		private PlayerWeapon[] _weaponList;

		/// <summary>
		/// The maximum includes the armor granted at load, so the percent is measured against the
		/// full pool; armor 50 gives 150.
		/// </summary>
		public int MaxHealth { get { return 100 + _maxArmor; } }

		public PlayerWeapon[]	Weapons			{ get { return _weaponList; } }

		public int GetHealthValue()
		{
			// Health can go below zero after heavy damage, so the sum is clamped to keep the
			// reported value from going negative.
			return Mathf.Max( 0, _health + _armor );
		}

		public float GetHealthPercent()
		{
			int hp = GetHealthValue();
			// Example: armor 25 at load gives MaxHealth 125; after 60 damage armor is 0 and health
			// 65, giving 65 / 125 = 0.52.
			return (float)hp / (float)MaxHealth;
		}

		public void ApplyDamage(int damage)
		{
			// Armor absorbs first, up to what remains of it, and only the rest reaches health;
			// armor 30 and damage 50 leave armor 0 and take 20 from health.
			int armorDamageValue = Mathf.Min( _armor, damage );
			int damageHealth = damage - armorDamageValue;

			_health	-= damageHealth;
			_armor -= armorDamageValue;
		}

		public bool IsDead()
		{
			// Only health is checked, because armor is always drained before health drops.
			return _health <= 0;
		}

		public bool IsWeaponAvailable( WeaponType type )
		{
			switch( type )
			{
			// Asks whether a slot ranked above the current one has ammo: from main there is none,
			// from secondary only main counts, and from the knife main or secondary counts. Any
			// other current weapon, such as null, gives false.
			case WeaponType.Available:
				if( MainWeapon == CurrentWeapon )
				{
					return false;
				}
				else if( SecondaryWeapon == CurrentWeapon )
				{
					return IsWeaponAvailable( WeaponType.Main );
				}
				else if( KnifeWeapon == CurrentWeapon )
				{
					return IsWeaponAvailable(  WeaponType.Main ) || IsWeaponAvailable(  WeaponType.Secondary );
				}
				else
				{
					return false;
				}
			case WeaponType.Main:
				// A slot counts only if it is filled and has ammo left in total; a knife has
				// int.MaxValue, so it passes whenever present.
				return MainWeapon != null ? MainWeapon.BulletTotal > 0 : false;
			case WeaponType.Secondary:
				return SecondaryWeapon != null ? SecondaryWeapon.BulletTotal > 0 : false;
			case WeaponType.Knife:
				return KnifeWeapon != null ? KnifeWeapon.BulletTotal > 0 : false;
			}

			return false;
		}

		public void LoadModel( List<GameWeaponBase> weaponSetting, List<int> favWeapons, int armor, bool infAmmo )
		{
			_health = 100;
			_armor = armor;
			_maxArmor = armor;
			_infiniteAmmo = infAmmo;

			// The settings are copied so that filling in the default knife leaves the caller's
			// list unchanged. Indexes are slots: 0 main, 1 secondary, 2 knife, 3 and 4 grenades,
			// so at least five entries are required.
			List<GameWeaponBase> weaponAdjust = new List<GameWeaponBase>( weaponSetting );
			if( weaponAdjust[ 2 ] == null )
			{
				weaponAdjust[ 2 ] = BaseCollectionSystem<CollectionWeapons, GameWeaponBase>.GetInstance().GetData( ConstWeapon.DefaultKnife );
			}

			SetWeapon( ref MainWeapon, weaponAdjust[ 0 ], favWeapons );
			SetWeapon( ref SecondaryWeapon, weaponAdjust[ 1 ], favWeapons );
			SetWeapon( ref KnifeWeapon, weaponAdjust[ 2 ], favWeapons );
			SetWeapon( ref Grenade1, weaponAdjust[ 3 ], favWeapons );
			SetWeapon( ref Grenade2, weaponAdjust[ 4 ], favWeapons );

			// Only the three switchable slots are listed, and their order sets the priority
			// ChangeWeaponAvailable uses.
			_weaponList = new PlayerWeapon[] { MainWeapon, SecondaryWeapon, KnifeWeapon };
			ChangeWeaponAvailable();
		}

		private void SetWeapon( ref PlayerWeapon slotWeapon, GameWeaponBase weaponAdjust, List<int> favWeapons )
		{
			if( weaponAdjust == null ) { slotWeapon = null; }
			else { slotWeapon = new PlayerWeapon( weaponAdjust, favWeapons ); }
		}

		public void Shoot()
		{
			// With infinite ammo, only the knife updates its counters; otherwise the current
			// weapon always spends. CurrentWeapon must be set first.
			if( !_infiniteAmmo || CurrentWeapon == KnifeWeapon )
			{
				CurrentWeapon.Shoot();
			}
		}

		private void ChangeWeaponAvailable()
		{
			// If no slot has ammo, CurrentWeapon keeps its old value.
			foreach( PlayerWeapon weapon in _weaponList )
			{
				if( weapon != null && weapon.BulletTotal > 0 )
				{
					CurrentWeapon = weapon;
					break;
				}
			}
		}

		public void ChangeWeapon( WeaponType type )
		{
			switch( type )
			{
			case WeaponType.Main:
				CurrentWeapon = MainWeapon;
				break;
			case WeaponType.Secondary:
				CurrentWeapon = SecondaryWeapon;
				break;
			case WeaponType.Knife:
				CurrentWeapon = KnifeWeapon;
				break;
			case WeaponType.Available:
				ChangeWeaponAvailable();
				break;
			}
		}

		public bool HaveHE()
		{
			return GetHE() != null;
		}

		public PlayerWeapon GetHE()
		{
			// Grenade1 is preferred when both slots hold an explosive of type 1.
			if( Grenade1 != null && Grenade1.ExplosiveType == 1 ) { return Grenade1; }
			if( Grenade2 != null && Grenade2.ExplosiveType == 1 ) { return Grenade2; }
			return null;
		}

		public void UseExplosive( PlayerWeapon explosive )
		{
			// Matching is by reference; an explosive held in neither slot changes nothing.
			if( Grenade1 == explosive )
			{
				Grenade1 = null;
			}
			else if( Grenade2 == explosive )
			{
				Grenade2 = null;
			}
		}

		// ------------------------------------------------------------------------
		// NESTED CLASSES
		// ------------------------------------------------------------------------
		
		public class PlayerWeapon
		{
			public int Damage;
			public int BulletMagazine;
			public int BulletTotal;

			public bool IsKnife;
			public bool IsExplosive;

			private GameWeaponBase _data;
			private GameWeaponGeneral.RangeData _knifeRange;

			public PlayerWeapon( GameWeaponBase weapon, List<int> favWeapons )
			{
				_data = weapon;

				// A favored weapon type gets 10 percent more damage, rounded up: 35 becomes 38.5,
				// then 39.
				if( favWeapons.Contains( _data.WeaponType ) )
				{
					Damage = Mathf.CeilToInt( _data.Damage * 1.1f );
				}
				else
				{
					Damage = _data.Damage;
				}

				IsKnife = _data.WeaponType == 6;
				IsExplosive = _data.WeaponType == 7;

				if( IsKnife )
				{
					BulletMagazine = 1;
					// The knife counts as unlimited, and its three range bands all collapse to its
					// short range.
					BulletTotal = int.MaxValue;

					float range = ( _data as GameWeaponGeneral ).Range.Short;

					_knifeRange = new GameWeaponGeneral.RangeData();
					_knifeRange.Short = range;
					_knifeRange.Best = range;
					_knifeRange.Long = range;
				}
				else if( IsExplosive )
				{
					// NOOP
				}
				else
				{
					// Explosives skip this branch, so their counters stay 0.
					BulletMagazine = Magazine;
					BulletTotal = MaxAmmo;
				}
			}

			#region COPY REFERENCE
			public string		Name			{ get { return _data.Name; } }
			public float		SoundDistance	{ get { return _data.SoundDistance; } }
			public int			WeaponType		{ get { return _data.WeaponType; } }
			public string		WeaponID		{ get { return _data.WeaponID; } }
			public int			AnimType		{ get { return _data.AnimType; } }
			public int			MoveBoost		{ get { return _data.MoveBoost; } }
			#endregion

			/// <summary>
			/// Except where the knife is handled, these properties require general weapon data, and
			/// the last two require explosive data; for other data the cast yields null.
			/// </summary>
			public int			Magazine		{ get { return IsKnife ? 1 : ( _data as GameWeaponGeneral ).Magazine ; } }
			public GameWeaponGeneral.RangeData Range	{ get { return IsKnife ? _knifeRange : ( _data as GameWeaponGeneral ).Range ; } }
			public int			MaxAmmo			{ get { return ( _data as GameWeaponGeneral ).MaxAmmo ; } }
			public GameWeaponGeneral.RangeData Accuracy	{ get { return ( _data as GameWeaponGeneral ).Accuracy ; } }
			public float		FireRate		{ get { return ( _data as GameWeaponGeneral ).FireRate ; } }
			public float		ReloadTime		{ get { return ( _data as GameWeaponGeneral ).ReloadTime ; } }
			public int			EffectType		{ get { return ( _data as GameWeaponExplosive ).EffectType ; } }
			public int			ExplosiveType	{ get { return ( _data as GameWeaponExplosive ).ExplosiveType ; } }

			public bool IsNeedReload()
			{
				// Reload is needed only when the magazine is not full and more ammo exists than is
				// loaded: with magazine 30, 5 loaded and 5 in total, it returns false.
				return BulletMagazine < Magazine && BulletMagazine < BulletTotal;
			}
			
			public void Shoot()
			{
				BulletMagazine--;
				if (!IsKnife)
					BulletTotal--;
			}
			
			public void Reload()
			{
				// BulletTotal includes the loaded rounds, so the magazine is filled to the smaller
				// of the two; a total of 12 with magazine 30 loads 12.
				BulletMagazine = Mathf.Min( Magazine, BulletTotal );
			}

			public GameWeaponBase GetData()
			{
				return _data;
			}
		}

		public enum WeaponType
		{
			None = 0,
			Main = 1,
			Secondary = 2,
			Knife = 3,
			Available = 4,
		}
	}
}
