using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
    // player task team move
    public class PlayerTaskTeamMove : PlayerTaskBase
    {
        // waypoints of team
        private List<Vector3> _teamRoute;
        // move speed for this team
        private float _moveSpeed;
        // following player
        private PlayerController _moveFollow;
        // facing adjustment (actual is position adjustment)
        private float _moveFacing;

        /// <summary>
        /// Lead constructor: with _moveFollow null, ExecuteTask moves this player as the lead.
        /// </summary>
        public PlayerTaskTeamMove(List<Vector3> teamRoute, float moveSpeed)
        {
            _moveFollow = null;
            _teamRoute = teamRoute;
            _moveSpeed = moveSpeed;
        }

        // full constructor for follower only
        public PlayerTaskTeamMove(List<Vector3> teamRoute, float moveSpeed, PlayerController followPlayer, float facingAdjustment)
        {
            // route reference is same as lead route
            _teamRoute = teamRoute;
            // same speed as lead
            _moveSpeed = moveSpeed;
            // follow player
            _moveFollow = followPlayer;
            // last facing
            _moveFacing = facingAdjustment;
        }

        // execute the task to player
        public override void ExecuteTask()
        {
            // is lead, move along the team route
            if (_moveFollow == null)
            {
                Player.MoveAsLead(_teamRoute, 0f, _moveSpeed);
            }
            // is follower, move in the same path of lead with some adjustment
            else
            {
                // The facing adjustment is passed as a position offset relative to the followed
                // player.
                Player.MoveAsFollower(_teamRoute, 0f, _moveFollow, _moveSpeed, _moveFacing);
            }
        }
    }
}
