namespace TELVILIO
{
    /// <summary>
    /// Moves the player to a camp spot if needed and puts its battle focus into BattleCamp on the
    /// target.
    /// </summary>
    public class PlayerTaskBattleCamp : PlayerTaskBase
    {
        // battle target
        private PlayerController _target;
        // camp spot
        private SpotCamp _camp;
        // battle logic
        private LogicBattleController _logic;

        public PlayerTaskBattleCamp(PlayerController target, SpotCamp camp, LogicBattleController logic)
        {
            _target = target;
            _camp = camp;
            _logic = logic;
        }

        /// <summary>
        /// With no camp spot _logic stays null, so ExecuteTask relies on the player already having
        /// a battle focus.
        /// </summary>
        public PlayerTaskBattleCamp(PlayerController target)
        {
            _target = target;
            _camp = null;
        }

        public override void ExecuteTask()
        {
            // re-camping if specified new camp position provided
            if (_camp != null)
            {
                // The move is only reissued when the camp spot differs, so an existing camp is not
                // restarted.
                if (_camp != Player.MoveController.CampTarget)
                {
                    float useful = UtilRandom.Range(0.7f, 1.1f);
                    Player.MoveCamp(_camp, useful);
                }
               // clear prior task (camp move task) then change to battle task
                Player.ClearTask();
                // call battle target if still in battle
                if (Player.FocusBattle == null)
                {
                    // SetFocus with a new battle focus is assumed to make Player.FocusBattle
                    // non-null for the call below.
                    Player.SetFocus(new PlayerFocusBattle(Player, _logic));
                }
            }

            // switch back to battle camp focus action
            Player.FocusBattle.BattleCamp(_target);
        }
    }
}
