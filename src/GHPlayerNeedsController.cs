/*
 * Picks the player's current need category, either by a stamina-weighted roll in GetNeeds or from
 * a resource name in SetNeeds. GHPlayerController.GetValidFurniture reads CurrentNeeds to choose
 * which furniture list to use.
 */
using UnityEngine;

using Panda;

namespace TELVILIO
{
	public class GHPlayerNeedsController : MonoBehaviour
	{
		public GHPlayerController Controller;
		public EnumNeeds CurrentNeeds;

		private const float _baseStamina = 0.35f;
		private const float _baseSynergy = 0.35f;
		private const float _baseOthers = 0.30f;

		private const float _weightStamina = -0.25f;
		private const float _weightSynergy = 0.05f;
		private const float _weightOthers = 0.20f;

		private const int _maxStamina = 100;

		private float _staminaChance;
		private float _synergyChance;

		[Task]
		public bool GetNeeds()
		{
			// Lower stamina raises the stamina chance. With Model.Stamina at 40, the stamina
			// chance is 0.35 − 0.10 = 0.25 and the synergy chance is 0.35 + 0.02 = 0.37. Rolls up
			// to 0.25 give Stamina, rolls up to 0.62 give Synergy, and the rest give Others.
			_staminaChance = _baseStamina + ((float)(Controller.Model.Stamina) / (float)_maxStamina) * _weightStamina;
			_synergyChance = _baseStamina + ((float)(Controller.Model.Stamina) / (float)_maxStamina) * _weightSynergy;

			float rand = UnityEngine.Random.Range(0.0f, 1.0f);

			if (rand <= _staminaChance)
			{
				CurrentNeeds = EnumNeeds.Stamina;
			}
			else if (rand <= _staminaChance + _synergyChance)
			{
				CurrentNeeds = EnumNeeds.Synergy;
			}
			else
			{
				CurrentNeeds = EnumNeeds.Others;
			}

			return true;
		}

		public void SetNeeds(string need)
		{
			switch (need)
			{
				case "Stamina":
					CurrentNeeds = EnumNeeds.Stamina;
					break;

				case "Synergy":
					CurrentNeeds = EnumNeeds.Synergy;
					break;

				case "Exp":
				case "Cash":
				case "Coin":
				case "Fans":
					CurrentNeeds = EnumNeeds.Others;
					break;

				// An unknown name leaves CurrentNeeds unchanged.
				default:
					Debug.LogError("Cannot found player need.");
					break;
			}
		}
	}
}
