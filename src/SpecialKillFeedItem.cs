/*
 * Base kill-feed entry that fills the killer and victim portraits; subclasses override SetData to
 * add type-specific text.
 */
using UnityEngine;

namespace TELVILIO
{
    public class SpecialKillFeedItem : MonoBehaviour
    {
        public SpecialKillPlayerUI Killer;
        public SpecialKillPlayerUI Death;
        public Animation TransitionAnim;
        
        public virtual void SetData(SpecialKillFeedItemData data)
        {
            Killer.SetPlayer(data.Killer);
            Death.SetPlayer(data.Death);
        }
    }
}
