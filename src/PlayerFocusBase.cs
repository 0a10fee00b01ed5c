/*
 * Base for per-player match behaviour: Init stores the controller that subclasses then drive in
 * MatchUpdate.
 */
using UnityEngine;

namespace TELVILIO
{
    public abstract class PlayerFocusBase
    {
        protected PlayerController Player;
        public abstract void MatchUpdate();

        public virtual void Init(PlayerController player)
        {
            Player = player;
        }
    }
}
