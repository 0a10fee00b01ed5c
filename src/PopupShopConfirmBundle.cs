/*
 * Shows a bundle purchase confirmation. ShowBundle fills in the name, banner and price, then binds
 * the action button to the buy callback, optionally hiding the popup first.
 */
using UnityEngine;
using TELVILIO;

namespace TELVILIO
{
	public class PopupShopConfirmBundle : MonoBehaviour
	{
		public UILabel LabelName;
		public UILabel LabelPrice;
		public GameObject IconGem;
		public UITexture ImageBundle;
		public ButtonTELVILIO ButtonAction;
		public ButtonTELVILIO ButtonClose;

		private void Awake ()
		{
			EventDelegate.Set (this.ButtonClose.OnFinished, this.Close);
		}

		public void ShowBundle (GameBundle bundle, bool isPopupCloseAfterConfirm, EventDelegate.Callback actionBuy)
		{
			gameObject.SetActive (true);

			this.LabelName.text = bundle.Name;

			UtilImage.SetBundleBanner (this.ImageBundle, bundle.BundleID);

			// Only these two price types update the icon, gradient and price label; any other type
			// keeps the values from the previous call.
			switch (bundle.Price.Type) {
			case "Gems":
				this.IconGem.SetActive (true);
				this.LabelName.gradientBottom = new Color32 (255, 112, 210, 255);
				this.LabelPrice.text = string.Format ("{0}", bundle.Price.Value);
				break;
			case "Real":
				this.IconGem.SetActive (false);
				this.LabelName.gradientBottom = new Color32 (141, 255, 112, 255);
				// Real prices are looked up by ID in the price collection, so a price of 4.5 shows
				// as "$ 4.50".
				GamePrice realPrice = BaseCollectionSystem<CollectionPrice,GamePrice>.GetInstance().GetData(bundle.Price.PriceID);
				this.LabelPrice.text = string.Format ("$ {0:f2}", realPrice.Price);
				break;
			}
            if (isPopupCloseAfterConfirm == true)
			{
				// Set drops earlier handlers, so showing the popup again does not stack purchases;
				// Close is queued before actionBuy.
				EventDelegate.Set (this.ButtonAction.OnFinished, this.Close);
				EventDelegate.Add(this.ButtonAction.OnFinished, actionBuy);
            }
            else
			{
				EventDelegate.Set (this.ButtonAction.OnFinished, actionBuy);
			}
		}

		private void Close ()
		{
			gameObject.SetActive (false);
		}

	}
}
