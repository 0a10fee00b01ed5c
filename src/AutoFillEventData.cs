/*
 * Records autofill usage for Unity Analytics and Game Analytics, one event per input pair. The
 * constructor sends each (Type, count) pair to the Add method for that type. Each Add method
 * appends one analyticsDict entry under EventKey and four GA pairs to _gaList.
 * GetGameAnalitycsData is overridden to return _gaList, and nothing here adds to the inherited
 * GaDict.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

namespace TELVILIO {
	public class AutoFillEventData : EventData {
		
		private const string SubEventAutofill	= "autofill_type";
		
		private const string SubEventWeaponOwned	= "weapon_owned";
		private const string SubEventPlayerOwned	= "player_owned";
		private const string SubEventCardOwned		= "card_owned";
		
		private const string AutoFillWeapon		= "weapon";
		private const string AutoFillPlayer		= "player";
		private const string AutoFillCard		= "card";
		
		/// <summary>
		/// Holds the GA pairs in place of GaDict. Two input pairs of the same Type build identical
		/// keys, which a list keeps side by side but Dictionary.Add would reject with an exception.
		/// </summary>
		private List<KeyValuePair<string, float>> _gaList;
		
		public enum Type
		{
			Weapon,
			Player,
			Card,
		}
		
		public AutoFillEventData(List<KeyValuePair<Type, int>> autofillData) : 
			base("autofill") {
			
			EventKey = "autofill_effectiveness";
			
			// Must be created before the loop, since every Add method appends to it.
			_gaList = new List<KeyValuePair<string, float>>();
			
			foreach( KeyValuePair<Type, int> data in autofillData ) {			
				switch(data.Key) {
				case Type.Weapon:
					AddWeaponAutoFill(data.Value);
					break;
					
				case Type.Player:
					AddPlayerAutoFill(data.Value);
					break;
					
				case Type.Card:
					AddCardAutofill(data.Value);
					break;
					
				// A Type value outside the three named members is skipped and records nothing.
				default:
					break;
				}
			}
		}
		
		/// <summary>
		/// Returns the live list rather than a copy, so the caller sees and can change the same
		/// entries.
		/// </summary>
		public override ICollection<KeyValuePair<string, float>> GetGameAnalitycsData ()
		{
			return _gaList;
		}
		
		private void AddPlayerAutoFill (int playerOwned) {
			
			// Example: (Player, 4) adds the entry ("autofill_effectiveness", {autofill_type:
			// "player", player: 1, player_owned: 4}).
			analyticsDict.Add(	new KeyValuePair<string, Dictionary<string, object>>
								( EventKey,
								 new Dictionary<string, object>(){
									{SubEventAutofill, AutoFillPlayer},
									{AutoFillPlayer, 1},
									{SubEventPlayerOwned,playerOwned},
								}));
			
			// GA Data
			// ------
			string subEventPlayer = SubEventPlayerOwned;
			
			// Each call adds two counters: one of 1 for the autofill itself, and one carrying the
			// owned count, e.g. 4f for the example above. The days_since_register pairs below
			// repeat both under that prefix.
			_gaList.Add(new KeyValuePair<string,float>( UtilTextFormat.Join(":", EventKey, AutoFillPlayer),
												 1f));
			_gaList.Add(new KeyValuePair<string,float>( UtilTextFormat.Join(":", EventKey, AutoFillPlayer, subEventPlayer),
												 playerOwned));
			
			// GA : days_since_register:(dayRegistrationTxt):autofill_effectiveness:player:player_owned
			string dayRegistrationTxt  = string.Empty;
			_gaList.Add(new KeyValuePair<string,float>( UtilTextFormat.Join(":", "days_since_register", dayRegistrationTxt ,EventKey, AutoFillPlayer),
												 1f));
			_gaList.Add(new KeyValuePair<string,float>( UtilTextFormat.Join(":","days_since_register", dayRegistrationTxt ,EventKey, AutoFillPlayer, subEventPlayer),
												 playerOwned));
		}
		
		private void AddWeaponAutoFill ( int weaponOwned ) {

			analyticsDict.Add(	new KeyValuePair<string, Dictionary<string, object>>(EventKey,
							   	new Dictionary<string, object>(){
			                  		{SubEventAutofill, AutoFillWeapon},
			                   		{AutoFillWeapon, 1},
			                   		{SubEventWeaponOwned, weaponOwned},
			                }));
			
			// GA Data
			// ------
			string subEventWeapon = SubEventWeaponOwned;
			
			// Same layout as the player case, using the weapon names. For example, (Weapon, 3)
			// gives GA values 1f and 3f on each pair of keys.
			_gaList.Add( new KeyValuePair<string,float>( UtilTextFormat.Join(":", EventKey, AutoFillWeapon), 
			                                     	1f));
			_gaList.Add( new KeyValuePair<string,float>( UtilTextFormat.Join(":", EventKey, AutoFillWeapon, subEventWeapon), 
			                                     	weaponOwned));
			// GA : days_since_register:(dayRegistrationTxt):autofill_effectiveness:weapon:weapon_owned
			string dayRegistrationTxt = string.Empty;
			_gaList.Add(new KeyValuePair<string,float>( UtilTextFormat.Join(":", "days_since_register", dayRegistrationTxt ,EventKey, AutoFillWeapon),
												 1f));
			_gaList.Add(new KeyValuePair<string,float>( UtilTextFormat.Join(":","days_since_register", dayRegistrationTxt ,EventKey, AutoFillWeapon, subEventWeapon),
												 weaponOwned));
		}
		
		private void AddCardAutofill ( int cardOwned ) {
			
			analyticsDict.Add(	new KeyValuePair<string, Dictionary<string, object>>(EventKey,
			                                           new Dictionary<string, object>(){
				                                               {SubEventAutofill, AutoFillCard},
				                                               {AutoFillCard, 1},
				                                               {SubEventCardOwned, cardOwned},
				                                           }));
			
			// GA Data
			// ------
			string subEventCard = SubEventCardOwned;
			
			// Card case with the same four-key layout. cardOwned becomes the float value on the
			// card_owned keys.
			_gaList.Add( new KeyValuePair<string,float>( UtilTextFormat.Join(":", EventKey, AutoFillCard), 
			                                     	1f));
			_gaList.Add( new KeyValuePair<string,float>( UtilTextFormat.Join(":", EventKey, AutoFillCard, subEventCard), 
			                                     	cardOwned));
			// GA : days_since_register:(dayRegistrationTxt):autofill_effectiveness:card:card_owned
			string dayRegistrationTxt = string.Empty;
			_gaList.Add(new KeyValuePair<string,float>( UtilTextFormat.Join(":", "days_since_register", dayRegistrationTxt ,EventKey, AutoFillCard),
												 1f));
			_gaList.Add(new KeyValuePair<string,float>( UtilTextFormat.Join(":","days_since_register", dayRegistrationTxt ,EventKey, AutoFillCard, subEventCard),
												 cardOwned));
		}
	}
}
