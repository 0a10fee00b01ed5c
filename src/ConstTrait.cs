/*
 * Defines the string vocabulary for traits: trigger, target, effect, modifier, buff and
 * instant-action names. It also declares a Buff enum.
 */
using UnityEngine;

namespace TELVILIO {
	public class ConstTrait
	{
		#region TRIGGER
		/// <summary>
		/// When compared with ==, these strings match only on exact spelling and case.
		/// </summary>
		public const string TrigShoot		= "Shoot";
		public const string TrigShootMiss	= "ShootMiss";
		public const string TrigKill		= "Kill";
		public const string TrigDamage25	= "Damage25";
		public const string TrigAmbush		= "Ambush";
		public const string TrigAmbushed	= "Ambushed";
		public const string TrigRound		= "Round";
		public const string TrigReload		= "Reload";
		public const string TrigPlant50		= "Plant50";
		#endregion
		
		#region TARGET
		public const string TgtSelf			= "Self";
		public const string TgtOpp			= "Opp";
		#endregion
		
		#region EFFECT
		public const string EffStats		= "Stats";
		public const string EffStatsFlat	= "StatsFlat";
		public const string EffAllStats		= "AllStats";
		public const string EffInstant		= "Instant";
		public const string EffMod			= "Mod";
		public const string EffBuff			= "Buff";
		#endregion
		
		#region MOD NAME
		public const string ModDamage		= "Damage";
		public const string ModMoveSpeed	= "MoveSpeed";
		#endregion
		
		#region BUFF
		public const string BuffPerfectAcc	= "PerfectAcc";
		public const string BuffHeadshot	= "Headshot";
		public const string BuffEvadeBullet	= "EvadeBullet";
		public const string BuffForceKnife	= "ForceKnife";
		public const string BuffNoDodge		= "NoDodge";
		#endregion
		
		#region INSTANT SP
		public const string InstantReload	= "InstantReload";
		public const string InstantSight	= "InstantSight";
		
		public const string InstantReset	= "InstantReset";
		#endregion
		
		/// <summary>
		/// Each member has the same name as a Buff* string constant above, so ToString gives the
		/// matching string. For example, Buff.EvadeBullet.ToString() equals BuffEvadeBullet,
		/// "EvadeBullet". Renaming one side without the other breaks that match.
		/// </summary>
		public enum Buff
		{
			PerfectAcc,
			Headshot,
			EvadeBullet,
			ForceKnife,
			NoDodge
		}
	}
}
