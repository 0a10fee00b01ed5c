/*
 * Rolling log of trait effect messages. Each Show moves every item up one slot and writes into the
 * item that wrapped back to slot 0, so the newest message sits at the bottom and the oldest is
 * overwritten. PrepareRound gives the items indexes 0, 1, 2 and so on, and hides them.
 */
using UnityEngine;

namespace TELVILIO
{
    public class TraitEffect : MonoBehaviour
    {
        public const int MaxSize = 3;

        public TraitEffectItem[] Effects;

        public void PrepareRound()
        {
            for(int i = 0; i < Effects.Length; i++)
            {
                Effects[i].Init(i);
            }
        }

        public void Show(GameTrait trait, string activatorName, string targetName, bool isActivatorMale, bool isActivatorTero)
        {
            TraitEffectItem item = GetTraitItem();

            activatorName = string.Format("[c][{1}]{0}[-][/c]", activatorName, UtilColor.GetMatchTraitEffectSide(isActivatorTero));
            targetName = string.Format("[c][{1}]{0}[-][/c]", targetName, UtilColor.GetMatchTraitEffectSide(!isActivatorTero));
            // Template arguments: {0} is the activator in their side's colour, {1} is the target
            // in the opposite side's colour, and {2} is the possessive pronoun.
            string s = isActivatorMale ? "his" : "her";

            string text = string.Format(trait.TraitEffectDescription, activatorName, targetName, s);

            item.SetLabel(text);
        }

        private TraitEffectItem GetTraitItem()
        {
            // With items at 0, 1 and 2, rotating gives 1, 2 and 0. The item that was at the top
            // wraps to 0 and is reused.
            for (int i = 0; i < Effects.Length; i++)
            {
                Effects[i].Rotate();
            }

            for (int i = 0; i < Effects.Length; i++)
            {
                if (Effects[i].Index == 0)
                {
                    return Effects[i];
                }
            }

            throw new System.Exception("There are no zero Index in TraitEffectItem array");
        }
    }
}
