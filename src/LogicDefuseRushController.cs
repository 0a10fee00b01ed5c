using System.Collections;
using UnityEngine;

#if WITH_PUN
using Hashtable = ExitGames.Client.Photon.Hashtable;
#endif

namespace TELVILIO
{
public class LogicDefuseRushController : LogicBaseController
{
    PlayerController _defuser;
    bool _moveCenter;

    #region Variable
    public DataBomb BombData { get; private set; }
    #endregion

    public LogicDefuseRushController(GroupController group, DataBomb bombSite)
    {
        Group = group;
        BombData = bombSite;

        LogicStart();
    }

    protected override void CoreStart()
    {
        _defuser = Group.GetLeader();
        if (_defuser.ActionController.ActState != PlayerActionController.ActionState.Defuse)
        {
            Debug.Log(string.Format("<{0}>[{1}] Defuse Rush", MatchController.Instance.TurnCount, _defuser.Viewer.name));

            _defuser.StopAct();
            _defuser.MoveController.MoveTo(BombData.BombCenter.transform.position, 1.0f);
            _defuser.FaceController.SetDefaultFacing();
            _defuser.ActionController.ActRandomShoot();
            _moveCenter = true;
        }
    }

    protected override void CoreUpdate()
    {
        if (_moveCenter && _defuser.MoveController.GetDistLeft() < 0.5f)
        {
            Debug.Log(string.Format("<{0}>[{1}] Defusing Bomb", MatchController.Instance.TurnCount, _defuser.Viewer.name));
            _defuser.ActionController.ActDefuseBomb();
            _moveCenter = false;
        }
    }

    protected override void CorePause()
    {
    }

    protected override void CoreResume(bool chaseOnly)
    {
    }
}
}
