/*
 * Shows a player's tactic card thumbnail, hidden when there is no card and crossed out when it is
 * not activated.
 */
using UnityEngine;

namespace TELVILIO
{
	public class MatchPlayerTactic : MatchTacticThumbUI
	{
		public GameObject Cross;

		public void SetCard(BaseUserCards cardData, bool activated)
		{
			if(cardData == null)
			{
				gameObject.SetActive(false);
				return;
			}

			gameObject.SetActive(true);
			base.SetCard(cardData);
			Cross.SetActive(!activated);
		}
	}
}
