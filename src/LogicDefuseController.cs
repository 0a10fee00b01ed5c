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
public class LogicDefuseController : LogicBombBase
{
    public enum DefuseState
    {
        MoveCheck,   // Move and Check Bomb Site
        MoveArea,    // Move to Bomb Site Area
        MoveCenter,  // Move to Bomb Site Center
        DefuseBomb,   // Bomb Defusing
    }

    PlayerController _defuser;
    DefuseState _currentState;

    public LogicDefuseController(GroupController playerGroup)
    {
        Group = playerGroup;
        LogicStart();
    }

    protected override void CoreStart()
    {
        CheckBombSite();
    }

    public bool IsMainDefuseLogic(DataBomb bombArea)
    {
        return _bombData == bombArea && _currentState != DefuseState.MoveCheck
            && _currentState != DefuseState.MoveArea;
    }

    public bool IsDefuseLogic(DataBomb bombTarget)
    {
        return _bombData == bombTarget;
    }

    public override void AddPlayers(List<PlayerController> players)
    {
        foreach (PlayerController player in players)
        {
            AssignCamp(player);
            MoveToCamp(player);
        }
    }

    public void NotifyBombSite(DataBomb bombArea)
    {
        if (_currentState == DefuseState.MoveCheck)
        {
            if (IsTeamMoveComplete())
            {
                if (Group.Team.DefuseMerging(Group, _bombData))
                    return;
            }
        }

        _bombData = bombArea;
        MoveArea();
    }

    public PlayerController GetDefuser()
    {
        return _defuser;
    }

    protected override void CoreUpdate()
    {
        switch (_currentState)
        {
        case DefuseState.MoveCheck:
            {
                if (IsTeamMoveComplete())
                {
                    if (Group.Team.DefuseMerging(Group, _bombData))
                        return;
                }

                if (IsTeamMoveReach(5.0f))
                {
                    bool confirmBomb = MatchController.Instance.Bomb.PlantSite == _bombData;
                    if (confirmBomb)
                    {
                        TeamMoveDisableNotif();
                        TeamSplitCamp(GetDefuser());
                        PrepareCamp();
                        MoveToBombCenter();

                        Group.Team.BombCheck.Clear();
                        Group.Team.NotifyBombSite(Group, _bombData);
                    }
                    else
                    {
                        Group.Team.BombCheck.Remove(_bombData);
                        CheckBombSite();
                    }
                }
            }
            break;
        case DefuseState.MoveArea:
            {
                if (IsTeamMoveComplete())
                {
                    TeamMoveDisableNotif();
                    TeamSplitCamp(GetDefuser());
                    if (Group.Team.DefuseMerging(Group, _bombData))
                        break;

                    PrepareCamp();
                    MoveToBombCenter();
                }
            }
            break;
        case DefuseState.MoveCenter:
            if (_defuser.MoveController.GetDistLeft() < 0.5f)
            {
                StartDefuse();
            }
            break;
        case DefuseState.DefuseBomb:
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
        case DefuseState.MoveCheck:
        case DefuseState.MoveArea:
            TeamResumeRoute();
            break;
        case DefuseState.MoveCenter:
        case DefuseState.DefuseBomb:
            MoveToBombCenter();
            break;
        }
    }

    void AssignDefuser()
    {
        foreach (PlayerController player in Group.PlayerList)
        {
            if (player.ActionController.ActState == PlayerActionController.ActionState.Defuse)
            {
                _defuser = player;
                return;
            }
        }

        if (!Group.Team.IsDefuseRush)
        {
            int defuserNumber = UtilRandom.Range(0, Group.PlayerList.Count);
            _defuser = Group.PlayerList[defuserNumber];
        }
        else
        {
            _defuser = null;
        }
    }

    void CheckBombSite()
    {
        bool nearbyCheck = Group.Team.BombCheck.Count > 1;
        if (nearbyCheck)
        {
            SortedList<float, DataBomb> routeList = new SortedList<float, DataBomb>();
            Dictionary<DataBomb, List<Vector3>> detailList = new Dictionary<DataBomb, List<Vector3>>();

            PlayerController leader = Group.GetLeader();
            foreach (DataBomb bomb in Group.Team.BombCheck)
            {
                // Get Route Data
                float bombDistance;
                List<Vector3> bombDetail = UtilMatch.GetAreaRoute(leader.MoveTarget, bomb.BombCenter, Group.Team.Route, out bombDistance);

                routeList[bombDistance] = bomb;
                detailList[bomb] = bombDetail;
            }

            // Choose The Proper Route
            _bombData = routeList.ElementAt(0).Value;
        }
        else if (Group.Team.BombCheck.Count == 1)
        {
            _bombData = Group.Team.BombCheck[0];
        }
        else
        {
            _bombData = MatchController.Instance.Bomb.PlantSite;
        }

        TeamMoveRoute(_bombData.BombCenter.Area.MainWaypoint, 1.0f);
        _currentState = DefuseState.MoveCheck;
    }

    void MoveArea()
    {
        TeamMoveRoute(_bombData.BombCenter.Area.MainWaypoint, 1.0f);
        _currentState = DefuseState.MoveArea;
    }

    void MoveToBombCenter()
    {
        // Assign Defuser
        AssignDefuser();

        // Assign Other Units
        List<PlayerController> playerList = new List<PlayerController>();
        foreach (PlayerController player in Group.PlayerList)
        {
            if (player != _defuser)
                playerList.Add(player);
        }
        MoveToCamp(playerList);

        // Move To Bomb Center
        if (_defuser != null)
        {
            if (_defuser.ActionController.ActState == PlayerActionController.ActionState.Defuse)
            {
                _currentState = DefuseState.DefuseBomb;
            }
            else
            {
                MoveToBomb(_defuser);
                _currentState = DefuseState.MoveCenter;
            }
        }
        else
        {
            _currentState = DefuseState.DefuseBomb;
        }
    }

    void StartDefuse()
    {
        Debug.Log(string.Format("<{0}>[{1}] Defusing Bomb", MatchController.Instance.TurnCount, _defuser.Viewer.name));
        _defuser.ActionController.ActDefuseBomb();
        _currentState = DefuseState.DefuseBomb;
    }
}
}
