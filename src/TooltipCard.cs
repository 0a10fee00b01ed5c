/*
 * Loads the Tooltip Card prefab, fills its DisplayCard with the card, then positions it near the
 * last click.
 */
using UnityEngine;

namespace TELVILIO
{
	public class TooltipCard : TooltipBase
	{
		[Header("Card")]
		public DisplayCard CardUI;

		public static void ShowTooltip(BaseUserCards card)
		{
			var tooltip = (TooltipCard)ScreenShowPopup("Prefab UI/Tooltip Card");

			tooltip.Show(card);
		}

		private new void Show(BaseUserCards card)
		{
			CardUI.SetBaseCard(card);

			AdjustPosition();
		}
	}
}
