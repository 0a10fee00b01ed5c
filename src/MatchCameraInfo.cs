/*
 * Info panel for the player the camera is following. SetCameraInfo shows the player's name and
 * avatar and colours the panel by side. Update refreshes health and weapon while the match is
 * running.
 */
using UnityEngine;

namespace TELVILIO
{
	public class MatchCameraInfo : MonoBehaviour
	{
		public UISprite HealthSprite;

		public UILabel NameLabel;

		public UILabel WeaponLabel;

		public UITexture PlayerTexture;

		public UITexture OppTexture;

		private PlayerController _player;

		public void SetCameraInfo(PlayerController player)
		{
			gameObject.SetActive(true);

			_player = player;
			NameLabel.text = string.Format("Camera: {0}", player.Stats.PlayerData.Name);

			// The avatar goes into the player texture when the followed player is on the local
			// team. Otherwise it goes into the opponent texture.
			if (player.Team.TeamIndex == DataMatchStat.GetInstance().PlayerIndex)
			{
				PlayerTexture.gameObject.SetActive(true);
				OppTexture.gameObject.SetActive(false);
				UtilImage.SetPlayerAvatar(PlayerTexture, player.Stats.PlayerData);
			}
			else
			{
				PlayerTexture.gameObject.SetActive(false);
				OppTexture.gameObject.SetActive(true);
				UtilImage.SetPlayerAvatar(OppTexture, player.Stats.PlayerData);
			}

			var color = UtilColor.GetMatchSideColor(player.Team.TeamType == TeamController.SideType.Terrorist);
			HealthSprite.color = color;
			NameLabel.color=color;

			// Update is called immediately so health and weapon are filled in at once. It does
			// nothing unless the match state is Running.
			Update();
		}

		private void Update()
		{
			if (MatchController.Instance.State != MatchController.GameState.Running)
				return;

			HealthSprite.fillAmount = _player.Model.GetHealthPercent();
			WeaponLabel.text = string.Format(
				"Weapon: {0}",
				_player.Model.CurrentWeapon.Name);
		}
	}
}
