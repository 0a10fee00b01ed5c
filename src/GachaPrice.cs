/*
 * Shows a gacha price button. It has either a "Free" marker or the shop price as currency text, a
 * currency icon, and the click callback to run.
 */
using UnityEngine;

namespace TELVILIO
{
    public class GachaPrice : MonoBehaviour
    {
        [SerializeField] protected GameObject _blockFree = null;
        [SerializeField] protected UISprite _iconPrice = null;
        [SerializeField] protected UILabel _labelPrice = null;
        [SerializeField] protected ButtonTELVILIO _buttonAction = null;

        public virtual void ChangeDisplay(string shopCode, ConfShopGacha shopData, bool freeMode, EventDelegate.Callback action)
        {
            // In free mode the price is not read, so shopData.Price is only used for paid draws.
            if (freeMode)
            {
                _labelPrice.text = "Free";
                _blockFree.SetActive(true);
            }
            else
            {
                _labelPrice.text = UtilGeneral.DisplayCurrency(shopData.Price.Value);
                _blockFree.SetActive(false);
            }

            // The icon is set to Gems whatever shopData holds.
            EnumCurrency currencyType = EnumCurrency.Gems;
            UtilImage.SetCurrencyIcon(_iconPrice, currencyType);
            // EventDelegate.Set replaces the button's callbacks, so calling this again does not
            // stack handlers.
            EventDelegate.Set(_buttonAction.OnFinished, action);
        }
    }
}
