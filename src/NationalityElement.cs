/*
 * Shows a country's flag and its team nationality name from one country code.
 */
using UnityEngine;

namespace TELVILIO
{
	public class NationalityElement : MonoBehaviour {
		public UILabel CountryNameLabel;
		public UISprite CountrySprite;

		public void SetData(string countryCode)
		{
			UtilImage.SetFlag(CountrySprite, countryCode);
			CountryNameLabel.text = UtilCountry.GetTeamNationality(countryCode);
		}
	}
}
