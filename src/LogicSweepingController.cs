using System.Collections;
using UnityEngine;

#if WITH_PUN
using Hashtable = ExitGames.Client.Photon.Hashtable;
#endif

namespace TELVILIO
{
public class LogicSweepingController : LogicBaseController
{
    Vector3 _targetPosition;
    LogicBaseController _prevLogic;

    public LogicSweepingController(GroupController playerGroup, Vector3 targetPosition, LogicBaseController previousLogic)
    {
        Group = playerGroup;
        _targetPosition = targetPosition;
        _prevLogic = previousLogic;

        LogicStart();
    }

    protected override void CoreStart()
    {
        TeamMoveDetail(_targetPosition);
    }

    protected override void CoreUpdate()
    {
        if (Group.GetLeader().IsInSight(_targetPosition))
        {
            Group.SetLogic(_prevLogic);
            _prevLogic.LogicResume(true);
        }
    }

    protected override void CorePause()
    {
        Group.SetLogic(_prevLogic);
    }

    protected override void CoreResume(bool chaseOnly)
    {
    }
}
}
