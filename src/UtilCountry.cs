/*
 * Translates between country codes and display names using two parallel arrays, where the code at
 * each index belongs to the name at the same index. Both lookups scan linearly and match exactly
 * and case-sensitively. They stop at the first hit and return an empty string when nothing
 * matches.
 */
using UnityEngine;

namespace TELVILIO
{
	public class UtilCountry
	{
		/// <summary>
		/// Keep this order aligned with CountryList, because inserting into one array without the
		/// other shifts every later pairing.
		/// </summary>
		public static string[] CountryCodeList = { "ARG", "AUS", "BRA", "BGR", "CAN", "CHN", "DNK", "FIN", "FRA", "DEU", "IDN", "ITA", "JPN", 
												   "JOR", "KAZ", "MYS", "MEX", "NLD", "NGA", "PHL", "POL", "PRT", "RUS", "SGP", "SVK", 
											       "ZAF", "KOR", "ESP", "SWE", "CHE", "TWN", "THA", "TUR", "UKR", "UAE", "GBR", "USA", "VNM" };
		public static string[] CountryList = { "Argentina", "Australia", "Brazil", "Bulgaria", "Canada", "China", "Denmark", "Finland", "France", 
											   "Germany", "Indonesia", "Italy", "Japan", "Jordan", "Kazakhtan", "Malaysia", "Mexico", "Netherland", 
											   "Nigeria", "Phillipines", "Poland", "Portugal", "Russia", "Singapore", "Slovakia", "South Africa", 
											   "South Korea", "Spain", "Sweden", "Switzerland", "Taiwan", "Thailand", "Turkey", "Ukraine", "United Arab Emirates", 
											   "United Kingdom", "USA", "Vietnam" };
		
		public static string GetTeamNationality(string countryCode)
		{
			string country = string.Empty;
			// For example, "JPN" is found at index 12, which returns "Japan".
			for (int i = 0; i < CountryCodeList.Length; i++) {
				if (CountryCodeList[i] == countryCode) {
					country = CountryList[i];
					break;
				}
			}

			return country;
		}

		/// <summary>
		/// In the reverse lookup, a name not spelled exactly as stored gives an empty string.
		/// </summary>
		public static string GetNationalityCode(string country)
		{
			string countryCode = string.Empty;
			for (int i = 0; i < CountryList.Length; i++) {
				if (CountryList[i] == country) {
					countryCode = CountryCodeList[i];
					break;
				}
			}
			
			return countryCode;
		}
	}
}
