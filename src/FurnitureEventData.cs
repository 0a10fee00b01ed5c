/*
 * Builds analytics for a furniture transaction. It adds two Unity Analytics entries, one with item
 * and cost and one with the furniture ID, and four Game Analytics counters set to 1.
 */
using UnityEngine;

using System.Collections.Generic;

namespace TELVILIO {
	public class FurnitureEventData : EventData {
		
		private const string SubEventID	= "furniture_id";
		
		/// <summary>
		/// base("furniture") runs first, so ItemName already holds "furniture" when the
		/// dictionaries below read it.
		/// </summary>
		public FurnitureEventData ( string furnitureID, int cost, bool isBuy, bool isPremium ) : 
			base("furniture"){
			
			// Unity Analytics
			analyticsDict.Add( new KeyValuePair<string, Dictionary<string, object>>( EventKey,
			                                           										new Dictionary<string, object>() {
				                                                                        	{"item", ItemName},
				                                                                        	{"cost", cost}
				                                                                        }));
			
			string unityFurniture = string.Empty;
			// The initializer adds furnitureID both as a value and as a key. A furnitureID equal
			// to "furniture_id" would repeat a key and make the initializer throw.
			analyticsDict.Add( new KeyValuePair<string, Dictionary<string,object>>(unityFurniture, new Dictionary<string,object>(){
				{SubEventID, furnitureID},
				{furnitureID, 1}
			}));
			
			string unityPremium = string.Empty;
			
			// GA
			GaDict.Add(UtilTextFormat.Join(":", EventKey, ItemName, furnitureID), 1);
			GaDict.Add(UtilTextFormat.Join(":", unityFurniture, unityPremium, furnitureID), 1);
			
			string dayRegistrationTxt =  string.Empty;
			GaDict.Add(UtilTextFormat.Join(":", "days_since_register", dayRegistrationTxt ,EventKey, ItemName, furnitureID), 1);
			GaDict.Add(UtilTextFormat.Join(":", "days_since_register", dayRegistrationTxt ,unityFurniture, unityPremium, furnitureID), 1);
		}
	}
}
