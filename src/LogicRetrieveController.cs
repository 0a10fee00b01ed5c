using System.Collections;
using UnityEngine;

#if WITH_PUN
using Hashtable = ExitGames.Client.Photon.Hashtable;
#endif

namespace TELVILIO
{
[System.Serializable]
public class LogicRetrieveController : LogicBaseController
{
    private enum RetrieveState
    {
        MoveArea,
        MoveCenter
    }

    private Vector3 _bombPosition;

    public LogicRetrieveController(GroupController playerGroup, Vector3 bombPosition)
    {
        Group = playerGroup;
        _bombPosition = bombPosition;

        LogicStart();
    }

    protected override void CoreStart()
    {
        TeamMoveDetail(_bombPosition);
    }

    protected override void CoreUpdate()
    {
        if (IsTeamMoveReach())
        {
            TeamMoveDisableNotif();

            PlayerController leader = Group.GetLeader();
            leader.Model.HaveBomb = true;
            leader.Viewer.PlayerSlot.BombSetActive(true);

            MatchController.Instance.NotifyBombRetrieved(leader);

            LogicPlantController planter = new LogicPlantController(Group, false);
            Group.SetLogic(planter);
        }
    }

    protected override void CorePause()
    {
    }

    protected override void CoreResume(bool chaseOnly)
    {
        TeamResumeRoute();
    }
}
}
