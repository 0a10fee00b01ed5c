/*
 * Stores a logo ID and applies it to the logo sprite through UtilImage.
 */
using UnityEngine;

namespace TELVILIO
{
	public class LogoElement : MonoBehaviour {
		public string LogoID;
		public UISprite LogoSprite;
		public UISprite Background;
		public void SetLogo(string logoID)
		{
			LogoID = logoID;
			UtilImage.SetLogo(LogoSprite, logoID);
		}
	}
}
