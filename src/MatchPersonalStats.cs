/*
 * Shows a pop-up profile for one player during a match. ShowStat activates it and fills fixed
 * details: name, flag, gender, attributes, stamina and favorite weapons. Update then refreshes
 * kills, assists, deaths, MVP, score and the header's health fill every frame from the same
 * player. ShowStat must run before the object is first active, because Update reads the stored
 * player.
 */
using UnityEngine;

namespace TELVILIO
{
	public class MatchPersonalStats : MonoBehaviour
	{
		public UISprite HeaderSprite;

		[Header("==Avatar==")]
		public PlayerFrameDisplay Avatar;

		[Header("==Basic Stat==")]
		public UILabel NameLabel;
		public UISprite CountrySprite;
		public UISprite GenderSprite;
		public UILabel FansLabel;
		public UILabel OVRLabel;
		public UILabel OFFLabel;

		[Header("==Stamina==")]
		public UILabel StaminaLabel;
		public UISprite StaminaSprite;

		[Header("==Match Stat==")]
		public UILabel KillLabel;
		public UILabel AssistLabel;
		public UILabel DeathLabel;
		public UILabel MVPLabel;
		public UILabel ScoreLabel;

		[Header("==Weapon==")]
		public TacticWeaponIconDisplay[] WeaponIcons;

		[Header("==Chart==")]
		public ChartAttrDisplay PlayerChart;

		private PlayerController _player;

		public void ShowStat(PlayerController player)
		{
			gameObject.SetActive(true);

			_player = player;
			DataPlayerStats stat = player.Stats;
			OtherUserPlayerData playerData = stat.PlayerData;
			PlayerAttribute attr = player.Attr;

			var side = MatchController.Instance.GetPlayer(stat).Team.TeamType;
			// The header color follows the player's side, which is looked up through the match
			// controller.
			HeaderSprite.color = UtilColor.GetMatchSideColor(side == TeamController.SideType.Terrorist);
			HeaderSprite.fillAmount = 1.0f;

			Avatar.ChangeDisplay((BasePlayerData)playerData);
			NameLabel.text = playerData.Name;
			OVRLabel.text = string.Format("OVR {0}", attr.GetOverall());
			OFFLabel.text = string.Format("OFF {0}", attr.GetOffense());
			UtilImage.SetFlag(CountrySprite, playerData.Nationality);
			UtilImage.SetGender(GenderSprite, playerData.Gender);
			StaminaLabel.text = string.Format("{0}%", playerData.Stamina);
			// Dividing by 100.0f keeps the result a float; stamina 75 fills the bar to 0.75.
			StaminaSprite.fillAmount = playerData.Stamina / 100.0f;
			UtilGeneral.SetFavoriteWeapon(WeaponIcons, playerData);

			PlayerChart.CreateTriangle(attr, 1);	
		}

		public void HideStat()
		{
			gameObject.SetActive(false);
		}

		private void Update()
		{
			DataPlayerStats stat = _player.Stats;
			KillLabel.text = stat.Kill.ToString();
			AssistLabel.text = stat.Assist.ToString();
			DeathLabel.text = stat.Death.ToString();
			MVPLabel.text = stat.MVP.ToString();
			ScoreLabel.text = stat.TotalScore.ToString();
			// The header also serves as a health bar: at half health it is half filled.
			HeaderSprite.fillAmount = _player.Model.GetHealthPercent();
		}
	}
}
