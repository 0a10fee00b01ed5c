/*
 * Announces a reward box won in battle. ShowPopup opens the prefab, and SetData fills the title
 * and sprite from the box type's chest data and keeps the callback as OnClose. The OK handler
 * refreshes the home screen, or flags a new chest when there is no home screen, before closing.
 */
using UnityEngine;

using TELVILIO;

namespace TELVILIO
{
	public class PopupGetRewardBox : SimpleExtendPopup<PopupGetRewardBox>
	{
		public UISprite BoxSprite;
		public UILabel TitleLabel;
		public UILabel ContentLabel;

		public EventDelegate.Callback CloseCallback;

		public const string TitleFormat = "You Got A {0}!";
		/// <summary>
		/// This text has no placeholder, so the box name passed to Format does not appear in it.
		/// </summary>
		public const string ContentTextFormat = "You got this box from winning your last battle. Keep winning to earn more boxes.";

		public static void ShowPopup(string boxType, EventDelegate.Callback callback)
		{
			var popup = ScreenShowPopup("Prefab UI/Popup Get RewardBox");
			popup.SetData(boxType, callback);
		}

		public void SetData(string boxType, EventDelegate.Callback callback)
		{
			var boxTypeName = CollectionGameChest.GetInstance().GetData(boxType).Name;
			TitleLabel.text = string.Format(TitleFormat, boxTypeName);
			ContentLabel.text = string.Format(ContentTextFormat, boxTypeName);
			UtilImage.SetChestSprite(boxType, BoxSprite);
			OnClose = callback;
		}

		public void OnOkClicked()
		{
			if (HomeScreen.GetInstance() != null)
			{
				HomeScreen.GetInstance().SetRewardBoxDynamicData();
			}
			else
			{
				HomeAdditionalInfo.GetInstance().NewChest = true;
			}

			Close();
		}
	}
}
