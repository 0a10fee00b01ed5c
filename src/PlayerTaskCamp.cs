namespace TELVILIO
{
    // player task to camping a spot and watch for battle target
    // while camping, player is in battle
    public class PlayerTaskCamp : PlayerTaskBase
    {
        // camp spot
        private SpotCamp _campSpot;

        public PlayerTaskCamp(SpotCamp campSpot)
        {
            _campSpot = campSpot;
        }

        // execute the task to player
        public override void ExecuteTask()
        {
            // directly camping if reached
            Player.MoveCamp(_campSpot, UtilRandom.Range(0.7f, 1.1f));
            // set security camping
            Player.SetFocus(new PlayerFocusCamp(_campSpot));
        }
    }
}
