using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

#if WITH_PUN
using Hashtable = ExitGames.Client.Photon.Hashtable;
#endif

namespace TELVILIO
{
public class LogicSkirmishController : LogicBaseController
{
    List<MatchWaypoint> _waypointList;

    public LogicSkirmishController(GroupController playerGroup)
    {
        Group = playerGroup;
        _waypointList = Group.Team.Route.ListWaypoint;
        
        LogicStart();
    }

    public LogicSkirmishController(GroupController playerGroup, DataBomb bombSite)
    {
        Group = playerGroup;
        _waypointList = bombSite.BombSkirmishPoint;

        LogicStart();
    }

    public LogicSkirmishController(GroupController playerGroup, GroupController prevGroup)
    {
        Group = playerGroup;

        if (prevGroup.IsBombGroup())
        {
            _waypointList = prevGroup.GetBombSkirmishSpots();
        }
        else
        {
            _waypointList = Group.Team.Route.ListWaypoint;
        }

        LogicStart();
    }

    public void SetSkirmishArea(DataBomb bombSite)
    {
        _waypointList = bombSite.BombSkirmishPoint;
        MoveToRandomWaypoint();
    }

    void MoveToRandomWaypoint()
    {
        List<MatchWaypoint> waypointList = _waypointList;
        int waypointIndex = UtilRandom.Range(0, waypointList.Count);
        MatchWaypoint waypoint = waypointList[waypointIndex];
        TeamMoveRoute(waypoint);
    }

    protected override void CoreStart()
    {
        MoveToRandomWaypoint();
    }

    protected override void CoreUpdate()
    {
        if (IsTeamMoveReach())
        {
            MoveToRandomWaypoint();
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
