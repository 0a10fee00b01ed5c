namespace TELVILIO
{
    // player task end the battle
    public class PlayerTaskEndBattle : PlayerTaskBase
    {
        // constructor
        public PlayerTaskEndBattle() {}

        // process normal ending
        public override void ExecuteTask()
        {
            // Crouch is released first so the player does not leave battle still crouched.
            if (Player.IsBattleCrouch)
            {
                Player.MoveController.ReleaseBattleCrouch();
            }
            Player.ActionController.ActEndBattle();
        }
    }
}
