/*
 * Shows the player's match history in four fixed slots, filling one slot per entry and hiding the
 * rest; with two entries, slots 2 and 3 are hidden.
 */
using System;
using UnityEngine;

namespace TELVILIO
{
	public class PopupMatchHistory : SimpleExtendPopup<PopupMatchHistory>
	{
		public ItemMatchHistory[] MatchHistoryItems;

		public static void ShowPopup(EventDelegate.Callback onFinished = null)
		{
			var popup = ScreenShowPopup("Prefab UI/Popup Match History");
			popup.Show(onFinished);
		}

		public void Show(EventDelegate.Callback onFinished = null)
		{
			OnClose = onFinished;
			var charData  = SelfUserData.GetInstance().UserCharData;

			// Assumes at least four slots are assigned; filled slots are not reactivated here.
			for (int i = 0; i < 4; i++)
			{
				if (i < charData.MatchHistory.Count)
				{
					MatchHistoryItems[i].Show(charData.MatchHistory[i]);
				}
				else
				{
					MatchHistoryItems[i].gameObject.SetActive(false);
				}
			}
		}
	}
}
