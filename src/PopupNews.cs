/*
 * Shows a news item and picks one of two button layouts, depending on whether the item has a URL.
 * Closing always reports the item as read before the base close runs.
 */
using UnityEngine;

namespace TELVILIO
{
	public class PopupNews : SimpleExtendPopup<PopupNews>
	{
		public UILabel Title;
		public UILabel Content;
		public UILabel ActionLabel;
		public ButtonTELVILIO ButtonAction;
		public GameObject[] ButtonLayout;

		GameNewsData _data;

		public static PopupNews ShowNews(GameNewsData newsData, EventDelegate.Callback callback)
		{
			var popup = ScreenShowPopup("Prefab UI/Popup News");
			popup.SetData(newsData, callback);
			return popup;
		}

		public void SetData(GameNewsData newsData, EventDelegate.Callback callback)
		{
			_data = newsData;
			SetButtonLayout();

			// An empty action label keeps the label text already on the prefab.
			if (!string.IsNullOrEmpty(_data.ActionLabel))
				ActionLabel.text = _data.ActionLabel;

			Title.text = _data.Title;
			Content.text = _data.Content;
			OnClose = callback;
		}

		void SetButtonLayout()
		{
			if (string.IsNullOrEmpty(_data.Url))
			{
				ButtonLayout[0].SetActive(true);
				ButtonLayout[1].SetActive(false);
			}
			else
			{
				ButtonLayout[0].SetActive(false);
				ButtonLayout[1].SetActive(true);
				// Only the URL layout binds the action button, and it binds it to open the news
				// link.
				EventDelegate.Set(ButtonAction.OnFinished, OpenUrl);
			}
		}

		public void OpenUrl()
		{
			UtilGeneral.OpenURL(_data.Url);	
		}

		public override void Close()
		{
			PellanoRequestHandler.SendNewsRead(_data.CollID);
			base.Close();
		}
	}
}
