/*
 * Records a player gacha purchase paid in gold. The single-player constructor wraps its argument
 * in a one-item list and chains to the list constructor. That constructor adds a gold_spend entry
 * and a gacha_player entry for Unity Analytics, plus four Game Analytics counters of 1.
 */
using System.Collections.Generic;

namespace TELVILIO {
	public class GachaPlayerEventData : EventData {
		
		private const string SubEventGacha 	= "gacha_type";
		private const string SubEventID		= "player_type";
		
		public GachaPlayerEventData ( bool isMultiple, string playerType, int cost, bool isPremium) : 
		this ( isMultiple, new List<string>(){playerType}, cost, isPremium){}
		
		public GachaPlayerEventData ( bool isMultiple, List<string> playerList, int cost, bool isPremium) :
			base("player")
		{
			EventKey = "gold_spend";
			
			// unity
			analyticsDict.Add( new KeyValuePair<string, Dictionary<string, object>>(EventKey, new Dictionary<string,object>()
			                                           {
				                                               {"item", ItemName},
				                                               {"cost", cost}
				                                           }));

			string unityPlayer = "gacha_player";
			// isMultiple picks "multiple" or "single". This value feeds both the GA key after
			// ItemName and the combined gacha label below.
			string unityMultiplicity = isMultiple ? "multiple" : "single";
			string unityPremium = string.Empty;
		
			// Joins the multiplicity and unityPremium with an underscore. The result is used as
			// the gacha_type value, as its own key with 1, and in the gacha_player GA keys.
			string unityGacha = string.Format("{0}_{1}", unityMultiplicity, unityPremium );
			analyticsDict.Add( new KeyValuePair<string, Dictionary<string, object>>(unityPlayer, new Dictionary<string,object>()
			                                           {
				                                               {SubEventGacha, unityGacha},
				                                               {unityGacha, 1}
				                                           }));

			// GA Data
			string days_since_register = string.Empty;
			GaDict.Add(UtilTextFormat.Join(":", EventKey, ItemName, unityMultiplicity ), 1.0f);
			GaDict.Add(UtilTextFormat.Join(":", unityPlayer, unityGacha ) , 1.0f);
			
			GaDict.Add(UtilTextFormat.Join(":", "days_since_register", days_since_register, EventKey, ItemName, unityMultiplicity), 1.0f);
			GaDict.Add(UtilTextFormat.Join(":", "days_since_register", days_since_register, unityPlayer, unityGacha), 1.0f);
		}
	}
}
