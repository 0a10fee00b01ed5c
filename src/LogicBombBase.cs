/*
 * Shared base for group logic around a bomb site: it holds the bomb data and a camp helper created
 * on first use. PrepareCamp must come before AssignCamp and MoveToCamp, which read that helper and
 * its SelectedCamp map; a later PrepareCamp resets the helper and reassigns the whole group.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
    // this class is a base of group controller that using bomb (Attack and Defense), various common methods and variables
    [System.Serializable]
    public abstract class LogicBombBase : LogicBaseController
    {
        protected DataBomb _bombData;
        private SubLogicCamp _campLogic;

        public abstract void AddPlayers(List<PlayerController> players);

        protected void PrepareCamp()
        {
            if (_campLogic == null)
                _campLogic = new SubLogicCamp(_bombData.BombCampSpots);
            else
                _campLogic.PrepareCamp();

            _campLogic.AssignCamp(Group.PlayerList);
        }

        protected void AssignCamp(PlayerController player)
        {
            _campLogic.AssignCamp(player);
        }

        protected void MoveToCamp(PlayerController player)
        {
            SpotCamp camp = _campLogic.SelectedCamp[player];
            player.AddTask(new PlayerTaskCamp(camp));
        }

        protected void MoveToCamp(List<PlayerController> players)
        {
            foreach (PlayerController player in players)
            {
                MoveToCamp(player);
            }
        }

        protected void MoveToBomb(PlayerController player)
        {
            // Pending tasks are cleared before the member is sent straight to the bomb center.
            player.ClearTask();
            player.MoveTo(_bombData.BombCenter.transform.position);
        }

        public DataBomb GetBombData()
        {
            return _bombData;
        }
    }
}
