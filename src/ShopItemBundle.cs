/*
 * Fills one bundle tile with its name, icon and price, and binds its button to a buy callback for
 * the bundle ID.
 */
using System;
using UnityEngine;

namespace TELVILIO
{
    /// <summary>
    /// Kelas penampil item bundle
    /// </summary>
    public class ShopItemBundle : MonoBehaviour
    {
        public UILabel LabelName;
        public UILabel LabelPrice;
        public GameObject IconGem;
        public UITexture ImageBundle;
        public ButtonTELVILIO ButtonAction;

        public void ShowBundle(GameBundle bundle, Action<string> actionBuy)
        {
            // set nama bundle
            LabelName.text = bundle.Name;

            UtilImage.SetBundleIcon(ImageBundle, bundle.BundleID);

            // Gem bundles show the gem icon and the raw value. Real-money bundles hide the icon
            // and show the looked-up price with two decimals, e.g. 4.5 as "$ 4.50". Any other type
            // leaves the price label and icon as they were.
            switch (bundle.Price.Type)
            {
                case "Gems":
                    IconGem.SetActive(true);
                    LabelName.gradientBottom = new Color32(255, 112, 210, 255);
                    LabelPrice.text = string.Format("{0}", bundle.Price.Value);
                    break;
                case "Real":
                    IconGem.SetActive(false);
                    LabelName.gradientBottom = new Color32(141, 255, 112, 255);
                    GamePrice purchaseData = CollectionPrice.GetInstance().GetData(bundle.Price.PriceID);
                    LabelPrice.text = string.Format("$ {0:f2}", purchaseData.Price);
                    break;
                default:
                    break;
            }

            // Set replaces earlier handlers, so a reused tile fires only for the bundle it shows
            // now.
            EventDelegate.Set(this.ButtonAction.OnFinished, () => { actionBuy(bundle.BundleID); });
        }
    }
}
