/*
 * Shows a confirmation popup for buying one reward. Show fills in the title, item preview and
 * price, then binds the buy button to onBuy, optionally hiding the popup first.
 */
using UnityEngine;
using TELVILIO;

namespace TELVILIO
{
	public class PopupShopConfirmSingle : MonoBehaviour
	{
		public UILabel LabelTitle;
		public UILabel LabelPrice;
		public UISprite IconPrice;

		public ContentReward ContentItem;
		
		public ButtonTELVILIO ButtonBuy;
		public ButtonTELVILIO ButtonClose;

		private void Awake ()
		{
			EventDelegate.Set (this.ButtonClose.OnFinished, this.Close);
		}

		public void Show (BaseReward content, BasePrice price, bool isPopupCloseAfterConfirm, EventDelegate.Callback onBuy)
		{
			gameObject.SetActive (true);

			this.LabelTitle.text = content.GetName();
			this.ContentItem.Show (content,19);

			UtilImage.SetReward (IconPrice, price.Type);
			this.LabelPrice.text = UtilTextFormat.FormatNumber (price.Value);
			
			if (isPopupCloseAfterConfirm == true)
			{
				// Set replaces handlers left by a previous Show, so only the current purchase
				// fires; Close is queued ahead of onBuy.
				EventDelegate.Set (ButtonBuy.OnFinished, Close);
				EventDelegate.Add (ButtonBuy.OnFinished, onBuy);
			}
			else
			{
				EventDelegate.Set (ButtonBuy.OnFinished, onBuy);
			}
		}

		private void Close ()
		{
			gameObject.SetActive (false);
		}

	}
}
