using UnityEngine;

namespace TELVILIO
{
    public class ShopItemCard : MonoBehaviour
    {
        public UILabel LabelName;
        public UILabel LabelPrice;
        public UISprite IconPack;
        public ButtonTELVILIO ButtonAction;

        /// <summary>
        /// Mengganti representasi GUI dari card pack sesuai parameter
        /// </summary>
        /// <param name="pack">Nama card pack</param>
        public void ShowCardPack(string pack, ConfCardGachaData cardGacha, System.Action<string> actionBuy)
        {
            // tampilkan card pack
            LabelName.text = string.Format("{0} Card Pack", pack);
            // The price shown is the pack's Gems cost.
            LabelPrice.text = UtilTextFormat.FormatNumber(cardGacha.Gems);

            // The pack name also selects the sprite, so every pack key needs a matching icon.
            UtilImage.SetCardPack(IconPack, pack);

            // setup delegasi untuk membuka popup confirm jika tombol diklik
            EventDelegate.Set(this.ButtonAction.OnFinished, () => { actionBuy(pack); });
        }
    }
}
