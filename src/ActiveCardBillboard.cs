/*
 * Shows a card's summed stat bonuses as text and an attribute icon per attribute, plays a named
 * animation, and turns itself off when that animation ends. ShowFirstCardAnim builds the
 * attribute-to-text pairs, and ShowEffect fills the slots in dictionary order.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TELVILIO
{
	public class ActiveCardBillboard : MonoBehaviour
	{

		public const string AttrFormat = "+{0}"; 

		public Animation Anim;
		public UILabel[] StatusIncLabel;
		public UISprite[] SpriteList;

		public void ShowEffect(Dictionary<string, string> effectPairing, string animName)
		{
			this.gameObject.SetActive(true);
			int i = 0;
			// Pairs fill slots from index 0, so effectPairing needs no more entries than
			// StatusIncLabel and SpriteList have slots.
			foreach (var pair in effectPairing)
			{
				StatusIncLabel[i].gameObject.SetActive(true);
				StatusIncLabel[i].text = pair.Value;
				UtilImage.SetAttributeIcon(SpriteList[i], pair.Key);
				++i;
			}
			// Continues from the last filled slot: with two pairs and five labels, labels 2 to 4
			// are hidden.
			for (; i < StatusIncLabel.Length; ++i)
				StatusIncLabel[i].gameObject.SetActive(false);
			var anim = ActiveAnimation.Play(Anim, animName, AnimationOrTween.Direction.Forward);
			// Set replaces earlier onFinished handlers, so Hide runs once when this play ends.
			EventDelegate.Set(anim.onFinished, Hide);
		}

		public void ShowFirstCardAnim(BaseUserCards card)
		{
			ShowEffect(GetCardPairing(card), "ActiveCardEnd");
		}

		Dictionary<string, string> GetCardPairing(BaseUserCards card)
		{
			var output = new Dictionary<string, string>();
			var totals = new Dictionary<string, int>();
			// A null card gives an empty dictionary, so every label is hidden but the animation
			// still plays.
			if (card != null)
			{
				foreach (var effect in card.Effects)
				{
					if (string.Equals(effect.Type, "Stats"))
					{
						string attr = effect.Attr;
						// Stats effects with the same Attr add up, as in TotalAttribute.
						int total;
						totals.TryGetValue(attr, out total);
						totals[attr] = total + effect.Value;
						// A total of 5 becomes "+5".
						output[attr] = string.Format(AttrFormat, totals[attr]);
					}
				}
			}
			return output;
		}

		public void Hide()
		{
			this.gameObject.SetActive(false);
		}
	}
}
