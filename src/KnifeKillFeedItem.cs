/*
 * Kill feed entry that adds a text line for first-blood and knife kills on top of the base item's
 * data.
 */
using UnityEngine;

namespace TELVILIO
{
	public class KnifeKillFeedItem : SpecialKillFeedItem
	{
		public UILabel KnifeText;

		public GameObject KnifeKill;

		public override void SetData(SpecialKillFeedItemData data)
		{
			base.SetData(data);
			var type = data.Type;
			// Any other kill type leaves KnifeText and KnifeKill exactly as they were from the
			// last use.
			switch (type)
			{
				case SpecialKillFeedItemData.KillType.FirstBlood:
				case SpecialKillFeedItemData.KillType.FirstBloodKnife:
					KnifeText.text = "First Blood";
					KnifeKill.SetActive(true);
					break;
				case SpecialKillFeedItemData.KillType.KnifeKill:
					KnifeText.text = "Knife Kill";
					KnifeKill.SetActive(false);
					break;
			}
		}
	}
}
