/*
 * Summarises bomb activity across the elements of a bomb data array. It counts planting, explosion
 * and defuse flags and reports those counts along with the array length as round_count. The same
 * four numbers go to one Unity Analytics entry and to eight Game Analytics counters, four plain
 * and four with a days_since_register prefix.
 */
using UnityEngine;

using System.Collections.Generic;

using System.Linq;

namespace TELVILIO {
	public class MatchBombEventData : EventData {
		
		#region Sub Key

		private const string SubEventKeyRound		= "round_count";
		private const string SubEventKeyExplode		= "bomb_explode";
		private const string SubEventKeyDefuse		= "bomb_defuse";
		private const string SubEventKeyPlanting	= "bomb_planting";
		#endregion
		
		public MatchBombEventData ( DataMatchAnalytics.BombAnalyticsData[] data ) :
			base("bomb")
		{
			
			EventKey = "match_bomb";
			
			// Each flag is counted independently in its own pass over the array, so one element
			// can add to several counts. Example: three elements, two planting, one exploded and
			// one defused, give round_count 3, planting 2, explode 1 and defuse 1. An empty array
			// gives all zeros, and a null array makes Where throw.
			int plantingCount = data.Where(o => o.IsPlanting == true).Count();
			int explodeCount = data.Where(o => o.IsExplode == true).Count();
			int defuseCount = data.Where(o => o.IsDefuse == true).Count();
			// unity analytics
			// ------
			analyticsDict.Add( new KeyValuePair<string, Dictionary<string, object>>( EventKey,
			                                           							new Dictionary<string, object>() {
				                                                                	{SubEventKeyRound, data.Length},
				                                                                	{SubEventKeyPlanting, plantingCount},
				                                                                	{SubEventKeyExplode, explodeCount},
				                                                                	{SubEventKeyDefuse, defuseCount}
				                                                            	}));
			
			// GA
			// ------
			GaDict.Add( UtilTextFormat.Join(":", EventKey, SubEventKeyRound), 
			                 data.Length);
			GaDict.Add( UtilTextFormat.Join(":", EventKey, SubEventKeyPlanting), 
			                 plantingCount);
			GaDict.Add( UtilTextFormat.Join(":", EventKey, SubEventKeyExplode), 
			                 explodeCount);
			GaDict.Add( UtilTextFormat.Join(":", EventKey, SubEventKeyDefuse), 
			                 defuseCount);
			
			string days_since_register = string.Empty;
			// These four keys repeat the ones above under the days_since_register prefix, with the
			// same values.
			GaDict.Add( UtilTextFormat.Join(":", "days_since_register", days_since_register, EventKey, SubEventKeyRound), 
			                 data.Length);
			GaDict.Add( UtilTextFormat.Join(":", "days_since_register", days_since_register, EventKey, SubEventKeyPlanting), 
			                 plantingCount);
			GaDict.Add( UtilTextFormat.Join(":", "days_since_register", days_since_register, EventKey, SubEventKeyExplode), 
			                 explodeCount);
			GaDict.Add( UtilTextFormat.Join(":", "days_since_register", days_since_register, EventKey, SubEventKeyDefuse), 
			                 defuseCount);
		}
	}
}
