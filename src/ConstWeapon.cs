/*
 * Defines integer codes for weapon types, loadout slot indexes, ranges and explosive kinds. It
 * maps a type code to its ID prefix and to its lowercase name. Two properties read tuning values
 * from the SystemStatic instance on every access.
 */
using UnityEngine;

namespace TELVILIO {
	/// <summary>
	/// Const weapon.
	/// </summary>
	public class ConstWeapon {
		
		// Weapon types.
		public const int Null		=	0;
		/// <summary>
		/// Real types run from 1 to 7, with 0 reserved as Null, so WeaponTypeNumber below (7)
		/// counts them without Null.
		/// </summary>
		public const int Rifle		=	1;
		public const int Sniper		=	2;
		public const int SMG		=	3;
		public const int Shotgun	=	4;
		public const int Pistol		=	5;
		public const int Knife		=	6;
		public const int Explosive	=	7;

		// Weapon index.
		public const int IndexMain			=	0;
		public const int IndexSecondary		=	1;
		public const int IndexKnife			=	2;
		public const int IndexExplosive1	=	3;
		public const int IndexExplosive2	=	4;
		
		// Total weapon types.
		public const int WeaponTypeNumber	=	7;
		
		// Weapon ranges.
		public const int RangeMelee	=	1;
		public const int RangeShort	=	2;
		public const int RangeMedium=	3;
		public const int RangeFar	=	4;
		public const int RangeWide	=	5;
		
		// Explosive Types
		public const int ExplosiveHE			=	1;
		public const int ExplosiveFlashbang		=	2;
		public const int ExplosiveSmoke			=	3;
		public const int ExplosiveMolotov		=	4;

		public static string DefaultKnife
		{
			get 
			{
				// This value is not cached. Each read goes through GetInstance, so it reflects the
				// current General settings, and FavWeaponMultiplier works the same way.
				return BaseInstanceSystem<SystemStatic>.GetInstance().General.DefaultKnife;
			}
		}
		
		public static float FavWeaponMultiplier
		{
			get
			{
				return BaseInstanceSystem<SystemStatic>.GetInstance().General.FavWeaponMultiplier;
			}
		}
		
		/// <summary>
		/// Gets the weapon id code from number.
		/// </summary>
		public static string IDCodeFromTypeNumber ( int number ) {
			// Unknown numbers, including Null (0), fall through to the empty-string return. For
			// example, Knife (6) gives "KNF".
			switch(number){
			case Rifle:
				return "PRG";
			case Sniper:
				return "PLG";
			case SMG:
				return "PMG";
			case Shotgun:
				return "PSG";
			case Pistol:
				return "SHG";
			case Knife:
				return "KNF";
			case Explosive:
				return "XGR";
			default:break;
			}
			return "";
		}
		
		/// <summary>
		/// Gets the type name of the weapon in string.
		/// </summary>
		public static string WeaponTypeName ( int type ) {
			// Covers the same type codes as IDCodeFromTypeNumber. For example, 3 gives "smg" and 0
			// gives "".
			switch(type) {
			case Rifle:		return "rifle";
			case Sniper:	return "sniper";
			case SMG:		return "smg";
			case Shotgun:	return "shotgun";
			case Pistol:	return "pistol";
			case Knife:		return "knife";
			case Explosive:	return "explosive";
			default:		return "";
			}
		}
	}
}
