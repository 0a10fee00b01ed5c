/*
 * Progress bar for planting or defusing the bomb. A Show method records the mode, the total time
 * from the player's ability and the player's action controller, then activates the bar. Update
 * then fills the bar from that controller's countdown.
 */
using UnityEngine;

namespace TELVILIO
{
	public class MatchBombProgress : MonoBehaviour
	{
		private enum ProgresType
		{
			Plant,
			Defuse
		}

		public UISprite ProgressSprite;

		public UILabel InfoLabel;

		private ProgresType _type;

		private PlayerActionController _player;

		private float _maxValue;

		private float CurrValue
		{
			get
			{
				switch (_type)
				{
					case ProgresType.Plant:
							return _player.BombPlaceCountdown;
					case ProgresType.Defuse:
							return _player.BombDefuseCountdown;
					default:
						return 0.0f;
				}
			}
		}

		private void Update()
		{
			// The fill runs from 0 to 1 as the countdown falls. For example, with a total of 4 and
			// 1 remaining, the fill is 0.75.
			ProgressSprite.fillAmount = (_maxValue - CurrValue)/_maxValue;
		}

		public void ShowPlantProgress(PlayerController player)
		{
			// The total time is used as the divisor in Update, so it must not be zero.
			_type = ProgresType.Plant;
			_maxValue = player.Ability.TimePlaceBomb;
			InfoLabel.text = "Planting...";
			ShowProgress(player);
		}

		public void ShowDefuseProgress(PlayerController player)
		{
			_type = ProgresType.Defuse;
			_maxValue = player.Ability.TimeDefuseBomb;
			InfoLabel.text = "Defusing...";
			ShowProgress(player);
		}

		private void ShowProgress(PlayerController player)
		{
			_player = player.ActionController;
			gameObject.SetActive(true);
		}

		public void HideProgress()
		{
			gameObject.SetActive(false);
		}
	}
}
