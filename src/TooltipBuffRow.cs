/*
 * One tooltip line for a trait: an up or down arrow, a name and the remaining seconds, refreshed
 * every frame by Update while active. The Show overload with arguments stores the trait and buff
 * and must run first, because the parameterless Show reads them.
 */
using UnityEngine;

namespace TELVILIO
{
    public class TooltipBuffRow : MonoBehaviour
    {
        public UISprite Arrow;
        public UILabel Name;
        public UILabel Duration;

        private PlayerTraitController _trait;
        private MatchPlayerBuff _buff;

        private void Update()
        {
            Show();
        }

        public void Show(PlayerTraitController trait, MatchPlayerBuff buff)
        {
            _trait = trait;
            _buff = buff;
            gameObject.SetActive(true);
            Show();
        }

        private void Show()
        {
            // Skips refreshing while the row is hidden, including rows hidden by the panel because
            // they are unused.
            if (!gameObject.activeInHierarchy)
            {
                return;
            }

            // Signals the buff owner once the duration reaches zero, then still draws the row.
            if (_trait.CurrentDuration <= 0)
            {
                _buff.OnFinishTrait();
            }

            // Stats traits use the sign of the effect value and the attribute's name. Other traits
            // use IsBuff and the trait name. A duration of float.MaxValue means no timer and shows
            // nothing; other durations are rounded to whole seconds, so 4.6 shows "5 s".
            if (_trait.IsStatsTrait)
            {
                Arrow.spriteName = _trait.Effect.EffValue > 0 ? "icon_arrow2" : "icon_arrow_down";
                Name.text = ConstAttribute.GetAttrName(_trait.Effect.EffKey);

                Duration.text = _trait.CurrentDuration == float.MaxValue ? string.Empty : string.Format("{0:0} s", _trait.CurrentDuration);
            }
            else
            {
                Arrow.spriteName = _trait.Effect.IsBuff ? "icon_arrow2" : "icon_arrow_down";
                Name.text = _trait.TraitData.Name;
                Duration.text = _trait.CurrentDuration == float.MaxValue ? string.Empty : string.Format("{0:0} s", _trait.CurrentDuration);
            }
        }
    }
}
