/*
 * Holds the two name labels and the weapon icon that one killfeed row fills in.
 */
using UnityEngine;

namespace TELVILIO
{
	public class MatchKillfeedItem : MonoBehaviour
	{
		public UILabel KillerLabel;
		public UILabel DeathLabel;
		public TacticWeaponIconDisplay WeaponIcon;
	}
}
