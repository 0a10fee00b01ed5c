/*
 * This reward popup variant anchors to a given target and shows a Gems icon when premium, GCash
 * otherwise. Its label text is used as passed, without the base "+" prefix.
 */
using UnityEngine;

namespace TELVILIO
{
    public class GHShopNotify : GHPlayerReward
    {
        public UIWidget Widget;
        public UISprite Icon;

        public void Active(string value, Transform target, bool isPremium)
        {
            Widget.SetAnchor(target);
            UtilImage.SetCurrencyIcon(Icon, isPremium ? EnumCurrency.Gems : EnumCurrency.GCash);
            Label.text = value;
            this.gameObject.SetActive(true);
            PlayTween.Play(true);
        }

    }
}
