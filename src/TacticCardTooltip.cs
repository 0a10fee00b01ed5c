/*
 * Shows a card tooltip when its button finishes a press; the button is bound in Awake, and nothing
 * appears until ChangeInfo has supplied a card.
 */
namespace TELVILIO
{
	using UnityEngine;

	public class TacticCardTooltip : MonoBehaviour
	{
		[SerializeField]
		private ButtonTELVILIO _tooltipButton;

		private BaseUserCards _card;

		private void Awake()
		{
			EventDelegate.Set(
				this._tooltipButton.OnFinished,
				this.ShowInfo
			);
		}

		private void ShowInfo()
		{
			if(this._card == null) return;


			TooltipCard.ShowTooltip(this._card);
		}

		public void ChangeInfo(BaseUserCards card)
		{
			this._card = card;
		}
	}
}
