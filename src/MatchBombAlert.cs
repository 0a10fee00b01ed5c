/*
 * Bomb status banner. Each Show method activates it, sets its text and background colour, and
 * restarts a two-second countdown. After the countdown, Update hides the object.
 */
using UnityEngine;

namespace TELVILIO
{
	public class MatchBombAlert : MonoBehaviour
	{
		public UILabel InfoLabel;

		public UISprite BGSprite;

		private float _alertCountdown;

		private void Update()
		{
			// Update runs only while the object is active, so the countdown pauses when the banner
			// is hidden.
			_alertCountdown -= Time.deltaTime;
			if (_alertCountdown <= 0.0f)
			{
				gameObject.SetActive(false);
			}
		}

		private void ActivateObject()
		{
			gameObject.SetActive(true);
			// Calling a Show method again while the banner is visible extends its display time to
			// two seconds from now.
			_alertCountdown = 2.0f;
		}

		public void ShowPlantInfo()
		{
			ActivateObject();

			InfoLabel.text = string.Format("The bomb has been planted. {0} seconds to detonation.", 35.0f);
			BGSprite.color = new Color32(15, 15, 15, 255);
		}

		public void ShowDefuseInfo()
		{
			ActivateObject();

			InfoLabel.text = "The bomb has been defused. CT wins the round.";
			BGSprite.color = new Color32(0, 90, 158, 255);
		}

		public void ShowExplodeInfo()
		{
			ActivateObject();

			InfoLabel.text = string.Format("The bomb has exploded. Terrorist wins the round.", 35.0f);
			BGSprite.color = new Color32(232, 0, 0, 255);
		}
	}
}
