namespace TELVILIO
{
    // abstract class for player task
    // task a controller between player intructable idle-behaviour and player automated actionable behaviour
    // Player task is the interface between idle state and move state while in battle mode
    public abstract class PlayerTaskBase
    {
        // member
        // player reference
        protected PlayerController Player;

        #region General
        // default constr
        protected PlayerTaskBase() {}

        // init method
        public virtual void Init(PlayerController player)
        {
            // Player is only set here; the derived ExecuteTask methods read Player, so Init must
            // be called before ExecuteTask.
            Player = player;
        }

        // execute the task to player
        public abstract void ExecuteTask();
        #endregion General

    }
}
