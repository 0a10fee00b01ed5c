using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

#if WITH_PUN
using Hashtable = ExitGames.Client.Photon.Hashtable;
#endif

namespace TELVILIO
{
[System.Serializable]
public class LogicPlantController : LogicBombBase
{
    enum PlantState
    {
        MoveArea,
        MoveCenter,
        PlaceBomb,
        DefendArea,
        Retreat,
    }
    
    private enum RouteType
    {
        DirectRoute,
        InitialStep,
        RandomStep,
    }

    public PlayerController Planter;
    RouteType _routeType;
    PlantState _currentState;

    public LogicPlantController(GroupController playerGroup, DataBomb bombData)
    {
        Group = playerGroup;
        _bombData = bombData;
        _routeType = RouteType.InitialStep;
        
        foreach (PlayerController player in Group.PlayerList)
        {
            if (player.Model.HaveBomb)
            {
                Planter = player;
                break;
            }
        }

        LogicStart();
    }

    public LogicPlantController(GroupController playerGroup, DataBomb bombData, bool useRandomStep)
    {
        Group = playerGroup;
        _bombData = bombData;
        if (useRandomStep)
            _routeType = RouteType.RandomStep;
        else
            _routeType = RouteType.DirectRoute;

        foreach (PlayerController player in Group.PlayerList)
        {
            if (player.Model.HaveBomb)
            {
                Planter = player;
                break;
            }
        }

        LogicStart();
    }

    public LogicPlantController(GroupController group, bool randStep)
        :this( group, GetInitialBomb(group), randStep)
    {
    }

    static DataBomb GetInitialBomb(GroupController group)
    {
        DataBomb bomb = null;

        List<DataBomb> bombList = MatchController.Instance.Map.BombList;
        MatchArea startArea = group.GetLeader().MoveArea;
        foreach (DataBomb entry in bombList)
        {
            if (entry.BombCenter.Area == startArea)
            {
                bomb = entry;
                break;
            }
        }

        if (bomb == null)
        {
            bomb = group.Team.GetRandomBombSite();
        }

        return bomb;
    }

    protected override void CoreStart()
    {
        if (_routeType == RouteType.InitialStep)
        {
            int initMove = UtilRandom.Range(0, _bombData.TerroristInitialRoutes.Count);
            List<MatchWaypoint> routeStep = _bombData.TerroristInitialRoutes[initMove].RouteStep;

            TeamMoveChain(_bombData.BombCenter.Area.MainWaypoint, routeStep);

            _currentState = PlantState.MoveArea;
        }
        else if (_routeType == RouteType.RandomStep)
        {
            // Prefer PathTree Too Far To Any Other BombSite
            DataMap map = MatchController.Instance.Map;
            IEnumerable<MatchWaypoint> waypointExceptBomb = Group.Team.Route.ListWaypoint;
            foreach (DataBomb bomb in map.BombList)
            {
                foreach (MatchArea area in bomb.NeighbourAreas)
                    waypointExceptBomb = waypointExceptBomb.Except(area.AllWaypoint);
            }

            int altStep = UtilRandom.Range(0, waypointExceptBomb.Count());
            MatchWaypoint randWaypoint = waypointExceptBomb.ElementAt(altStep);
            List<MatchWaypoint> routeStep = new List<MatchWaypoint>();
            routeStep.Add(randWaypoint);

            TeamMoveChain(_bombData.BombCenter.Area.MainWaypoint, routeStep);
            _currentState = PlantState.MoveArea;
        }
        else if (_routeType == RouteType.DirectRoute)
        {
            TeamMoveRoute(_bombData.BombCenter.Area.MainWaypoint);
            _currentState = PlantState.MoveArea;
        }
        else
        {
            UtilMatch.LogError("Invalid Route Type");
            _currentState = PlantState.MoveArea;
        }
    }

    public bool IsMainPlantLogic(DataBomb bombTarget)
    {
        return _currentState != PlantState.MoveArea && _bombData == bombTarget;
    }

    public bool IsMainPlantLogic()
    {
        return _currentState != PlantState.MoveArea;
    }

    public bool IsPlantLogic(DataBomb bombTarget)
    {
        return _bombData == bombTarget;
    }

    public bool IsPlantRoute()
    {
        return _currentState == PlantState.MoveArea;
    }

    public bool IsPlanterLogic()
    {
        return Planter != null;
    }

    public override void AddPlayers(List<PlayerController> players)
    {
        foreach (PlayerController player in players)
        {
            AssignCamp(player);

            if (player.Model.HaveBomb)
            {
                Planter = player;
                MoveToBomb(player);
            }
            else
            {
                MoveToCamp(player);
            }
        }
    }

    public void ChangePlantTarget(DataBomb bombSite)
    {
        if (_bombData != bombSite && _currentState == PlantState.MoveArea)
        {
            _bombData = bombSite;
            TeamMoveRoute(_bombData.BombCenter.Area.MainWaypoint);
        }
    }

    protected override void CoreUpdate()
    {
        switch (_currentState)
        {
        case PlantState.MoveArea:
            if (IsTeamMoveComplete())
            {
                TeamMoveDisableNotif();
                TeamSplitCamp(Planter);

                if (Group.Team.PlantMerging(Group, _bombData))
                    break;

                PrepareCamp();
                MoveToBombCenter();
            }
            break;  

        case PlantState.MoveCenter:
            if (Planter != null && Planter.MoveController.GetDistLeft() < 0.5f)
            {
                StartPlant();
            }
            break;  
        case PlantState.PlaceBomb:
            if (Planter.ActionController.IsIdle)
            {
                EndPlant();
            }
            break;
        case PlantState.DefendArea:
            break;
        case PlantState.Retreat:
            break;
        }
    }

    protected override void CorePause()
    {
    }

    protected override void CoreResume(bool chaseOnly)
    {
        switch (_currentState)
        {
        case PlantState.MoveArea:
            bool recheck = chaseOnly == false && Group.HaveBomb == true;
            if (recheck)
            {
                PlayerController leader = Group.GetLeader();
                float bombDistance = float.MaxValue;
                DataBomb bestBomb = null;
                foreach (DataBomb bomb in MatchController.Instance.Map.BombList)
                {
                    // Get Route Data
                    List<Vector3> bombDetail = UtilMatch.GetAreaRouteDetail(leader.MoveTarget, bomb.BombCenter, Group.Team.Route);

                    // Prefer Lower BombDist
                    float bombDist = UtilMatch.GetRouteDistance(bombDetail);
                    if (bombDist < bombDistance)
                    {
                        bombDistance = bombDist;
                        bestBomb = bomb;
                    }
                }

                if (bestBomb != null && bestBomb != _bombData)
                {
                    _bombData = bestBomb;
                    TeamMoveRoute(_bombData.BombCenter.Area.MainWaypoint);
                }
                else
                {
                    TeamResumeRoute();
                }
            }
            else
            {
                TeamResumeRoute();
            }
            break;
        case PlantState.MoveCenter:
        case PlantState.PlaceBomb:
            if (MatchController.Instance.Bomb.IsActivated)
            {
                MoveToCamp(Group.PlayerList);
                _currentState = PlantState.DefendArea;
            }
            else
            {
                MoveToBombCenter();
            }
            break;
        case PlantState.DefendArea:
        case PlantState.Retreat:
            MoveToCamp(Group.PlayerList);
            break;
        }
    }

    void MoveToBombCenter()
    {
        // Assign Other Units
        List<PlayerController> playerList = new List<PlayerController>();
        foreach (PlayerController player in Group.PlayerList)
        {
            if (player != Planter)
                playerList.Add(player);
        }
        MoveToCamp(playerList);

        // Move To Bomb Center
        if (Planter != null && Planter.ActionController.ActState == PlayerActionController.ActionState.Bomb)
        {
            _currentState = PlantState.PlaceBomb;
        }
        else
        {
            if (Planter != null) MoveToBomb(Planter);
            _currentState = PlantState.MoveCenter;
        }
    }

    void StartPlant()
    {
        Debug.Log(string.Format("<{0}>[{1}] Planting Bomb", MatchController.Instance.TurnCount, Planter.Viewer.name));
        Planter.ActionController.ActPlaceBomb();
        _currentState = PlantState.PlaceBomb;
    }

    void EndPlant()
    {
        MoveToCamp(Planter);
        _currentState = PlantState.DefendArea;
    }

    public override GameObject GetDefendArea()
    {
        if (_currentState == PlantState.MoveCenter ||
            _currentState == PlantState.PlaceBomb ||
            _currentState == PlantState.DefendArea)
        {
            return _bombData.ZoneDefend;
        }
        else if (_currentState == PlantState.MoveArea)
        {
            GameObject zoneArea = _bombData.ZoneDefend;
            foreach (PlayerController player in Group.PlayerList)
            {
                if (player.MoveController.MoveZone == zoneArea)
                    return zoneArea;
            }
        }

        return null;
    }
}
}
