/*
 * Records a card gacha purchase paid in gold. It adds a gold_spend entry with item and cost, a
 * gacha_card entry naming the pack, and four Game Analytics counters of 1 keyed by the pack name.
 */
using System.Collections.Generic;

namespace TELVILIO {
	public class GachaCardEventData : EventData {
		
		private const string SubEventCardPack 	= "pack_name";
		private const string SubEventID			= "card_id";
		
		public GachaCardEventData ( string packName, List<string> cardList, int cost ) : 
			base("card"){
			
			EventKey = "gold_spend";
			
			// Unity Analytics
			// -------

			// key embed specific id gacha, this is for generic id key
			packName = packName.ToLower();
			// packName is lowercased just above, before any key uses it, so "GoldPack" and
			// "goldpack" report under the same name. A null packName throws at that ToLower call.
			analyticsDict.Add( new KeyValuePair<string, Dictionary<string, object>>( EventKey, 
			                                           							new Dictionary<string, object>() {
				                                                                	{"item", ItemName},
				                                                                	{"cost", cost}
				                                                            	}));

			// The pack name serves both as a parameter value and as its own key set to 1, e.g.
			// {pack_name: "goldpack", goldpack: 1}.
			string unityPack = "gacha_card";
			// key per id gacha
			analyticsDict.Add( new KeyValuePair<string, Dictionary<string, object>>( unityPack ,
			                                          								 new Dictionary<string, object>() {
				                                                                		{SubEventCardPack, packName},
				                                                                		{packName, 1}
				                                                                	}));
			
			// key reward for per id cardPack
			Dictionary<string, int> rewardDictPerCardPack = new Dictionary<string, int>();
			UtilGeneral.IncreaseValueWhenContains(ref rewardDictPerCardPack, cardList);

			// GA Data
			// ------
			
			string days_since_register = string.Empty;
			// GaDict.Add throws on a repeated key, so the four keys below must stay distinct. They
			// differ by the days_since_register prefix and by EventKey and ItemName versus
			// unityPack.
			GaDict.Add( UtilTextFormat.Join(":", EventKey, ItemName, packName), 
			                     1.0f);
			
			GaDict.Add( UtilTextFormat.Join(":", unityPack, packName), 
			                     1.0f);
			
			GaDict.Add( UtilTextFormat.Join(":", "days_since_register", days_since_register, EventKey, ItemName, packName), 
			                     1.0f);
			GaDict.Add( UtilTextFormat.Join(":", "days_since_register", days_since_register, unityPack, packName), 
			                     1.0f);
		}
	}
}
