/*
 * Kill-feed entry for kill streaks. After the base SetData fills the killer and victim, it sets
 * the streak label and enables the extra effect only for an Ace.
 */
using UnityEngine;

namespace TELVILIO
{
    public class MultiKillFeedItem : SpecialKillFeedItem
    {
        public UILabel KillLabel;
        public GameObject PentakillEffect;

        public override void SetData(SpecialKillFeedItemData data)
        {
            base.SetData(data);
            // Switched off first so it ends up on only for the two Ace types, whatever its state
            // was before.
            PentakillEffect.SetActive(false);

            // Knife variants share their plain kill's label. Types with no case (None, FirstBlood,
            // FirstBloodKnife, KnifeKill) leave KillLabel as it was.
            switch (data.Type)
            {
                case SpecialKillFeedItemData.KillType.DoubleKill:
                case SpecialKillFeedItemData.KillType.DoubleKillKnife:
                    KillLabel.text = "Double Kill";
                    break;
                case SpecialKillFeedItemData.KillType.TripleKill:
                case SpecialKillFeedItemData.KillType.TripleKillKnife:
                    KillLabel.text = "Triple Kill";
                    break;
                case SpecialKillFeedItemData.KillType.QuadKill:
                case SpecialKillFeedItemData.KillType.QuadKillKnife:
                    KillLabel.text = "Quad Kill";
                    break;
                case SpecialKillFeedItemData.KillType.AceKill:
                case SpecialKillFeedItemData.KillType.AceKillKnife:
                    KillLabel.text = "Ace";
                    PentakillEffect.SetActive(true);
                    break;
            }
        }
    }
}
