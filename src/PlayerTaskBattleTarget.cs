using UnityEngine;

namespace TELVILIO
{
    // player focus to perform battle task action
    public class PlayerTaskBattleTarget : PlayerTaskBase
    {
        // battle target
        private PlayerController _target;
        // ideal position
        private Vector3 _ideal;
        // target position
        private Vector3 _targetPos;
        // battle logic
        private LogicBattleController _logic;

        // constructor
        public PlayerTaskBattleTarget(PlayerController target, Vector3 ideal, Vector3 targetPos, LogicBattleController logic)
        {
            _target = target;
            _ideal = ideal;
            _targetPos = targetPos;
            _logic = logic;
        }

        // execute the task to player
        public override void ExecuteTask()
        {

            // The ideal point may be moved to the start of a jump link below; the stored _ideal is
            // left as given.
            Vector3 ideal = _ideal;
            Vector3 targetPos = _targetPos;

            // request route corner
            Vector3[] routeA = UtilMatch.NavMeshGetCorners(Player.MoveTarget, ideal);
            Vector3[] routeB = UtilMatch.NavMeshGetCorners(ideal, targetPos);
            Vector3[] route = UtilMatch.MergeRoute(routeA, routeB);

            // should detect safe ideal pos after route established
            for (int i = 0; i < route.Length - 1; i++)
            {
                Vector3 posA = route[i];
                Vector3 posB = route[i + 1];
                // Stops at the first jump link whose start can see the target, making that start
                // the ideal point so the player can stop and shoot before jumping.
                if (UtilMatch.IsJumpLink(posA, posB) && UtilMatch.CheckSight(posA, targetPos))
                {
                    ideal = posA;
                    break;
                }
            }

            Player.MoveRoute(route, 0f);
            // if player not yet battle, insert action
            if (Player.FocusBattle == null)
            {
                Player.SetFocus(new PlayerFocusBattle(Player, _logic));
            }
            // post battle action
            Player.FocusBattle.BattleTarget(_target, ideal);
        }
    }
}
