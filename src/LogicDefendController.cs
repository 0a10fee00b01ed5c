/*
 * Defends one bomb site in two states. In MoveArea, the group follows a route to the site's main
 * waypoint; once the team move completes, it splits for camping and asks the team to merge it with
 * another group. Only when no merge happens does it prepare camp spots, send every member to one
 * and enter Camp, where updates do nothing. Resuming repeats the current state's movement, and
 * members added later are assigned and sent to a camp at once.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
    [System.Serializable]
    public class LogicDefendController : LogicBombBase
    {
        public enum DefendState
        {
            MoveArea,
            Camp,
        }

        #region Data / API
        DefendState _currentState;
        #endregion

        #region Controller
        public LogicDefendController(GroupController playerGroup, DataBomb bombData)
        {
            Group = playerGroup;
            _bombData = bombData;
            LogicStart();
        }
        #endregion

        #region Core API
        protected override void CoreStart()
        {
            TeamMoveRoute(_bombData.BombCenter.Area.MainWaypoint);
            _currentState = DefendState.MoveArea;
        }

        /// <summary>
        /// True only for this bomb, and only after the group has left MoveArea.
        /// </summary>
        public bool IsMainCampLogic(DataBomb bombTarget)
        {
            return _currentState != DefendState.MoveArea && _bombData == bombTarget;
        }

        public override void AddPlayers(List<PlayerController> players)
        {
            foreach (PlayerController player in players)
            {
                // Pre-camp with desire camp
                AssignCamp(player);
                MoveToCamp(player);
            }
        }

        protected override void CoreUpdate()
        {
            switch (_currentState)
            {
                case DefendState.MoveArea:
                    if (IsTeamMoveComplete())
                    {
                        TeamMoveDisableNotif();
                        TeamSplitCamp();

                        // Attempt to merge unit before camping
                        if (!Group.Team.DefendMerging(Group, _bombData))
                        {
                            // Adjust camping with merged unit
                            PrepareCamp();
                            MoveToCamp(Group.PlayerList);
                            _currentState = DefendState.Camp;
                        }
                    }
                    break;
                case DefendState.Camp:
                    // Do nothing
                    break;
            }
        }

        public override GameObject GetDefendArea()
        {
            // Outside Camp there is no area to defend, so null is returned.
            if (_currentState == DefendState.Camp)
            {
                return _bombData.ZoneDefend;
            }

            return null;
        }
        #endregion

        #region Manual CTR
        protected override void CorePause()
        {
        }

        protected override void CoreResume(bool chaseOnly)
        {
            switch (_currentState)
            {
                case DefendState.MoveArea:
                    TeamResumeRoute();
                    break;
                case DefendState.Camp:
                    MoveToCamp(Group.PlayerList);
                    break;
            }
        }
        #endregion
    }
}
