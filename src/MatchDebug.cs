/*
 * Once a match is running, this Unity component fills inspector text fields with debug readouts
 * about the players picked by checkbox. Each frame, Update first tries to initialize. InitData
 * captures the two teams and the ticked players once. After that, UpdatePlayerAction and
 * UpdateBattleTag rewrite the string fields from live player and team state.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace TELVILIO
{
public class MatchDebug : MonoBehaviour
{
    [Header("Mode Show")]
    public bool ShowPlayerMoveRoute;
    public bool ShowPlayerActionState;
    public bool ShowTRBattleTag;
    public bool ShowCTBattleTag;

    [Header("ShowPlayer - TR")]
    public bool TRPlayer1;
    public bool TRPlayer2;
    public bool TRPlayer3;
    public bool TRPlayer4;
    public bool TRPlayer5;

    [Header("ShowPlayer - CT")]
    public bool CTPlayer1;
    public bool CTPlayer2;
    public bool CTPlayer3;
    public bool CTPlayer4;
    public bool CTPlayer5;

    [Header("Information")]
    public string PlayerActionState;
    public string TRBattleTag;
    public string CTBattleTag;

    bool _initialized;
    TeamController _trTeam;
    TeamController _ctTeam;
    List<PlayerController> _trPlayerList;
    List<PlayerController> _ctPlayerList;

    /// <summary>
    /// Nothing is reported until initialization has succeeded, so the readout fields stay unchanged
    /// before the match reaches the Running state.
    /// </summary>
    void Update()
    {
        UpdateInitCheck();

        if (!_initialized)
            return;

        UpdatePlayerAction();
        UpdateBattleTag();
    }

    /// <summary>
    /// Initialization runs only once, so ticking player boxes later has no effect until
    /// Re-Initialize is used from the context menu.
    /// </summary>
    void UpdateInitCheck()
    {
        if (_initialized) return;
        if (MatchController.Instance == null) return;
        if (MatchController.Instance.State != MatchController.GameState.Running)
            return;

        InitData();
    }

    /// <summary>
    /// Only one player is reported. The first ticked terrorist is used if there is one; otherwise
    /// it falls back to the first ticked counter-terrorist.
    /// </summary>
    void UpdatePlayerAction()
    {
        if (!ShowPlayerActionState)
            return;

        PlayerController playerA = null;
        if (_trPlayerList != null && _trPlayerList.Count > 0)
        {
            playerA = _trPlayerList[0];
        }
        else if (_ctPlayerList != null && _ctPlayerList.Count > 0)
        {
            playerA = _ctPlayerList[0];
        }

        if (playerA != null)
        {
            PlayerActionState = string.Format("[{0}] {1} - {2}", playerA.Viewer.name,
                playerA.ActionController.ActState, playerA.ActionController.SubActState);
        }
    }

    /// <summary>
    /// Builds one string per team from its BattleTagKey players, each name followed by " | ". For
    /// example, players A and B give "A | B | ".
    /// </summary>
    void UpdateBattleTag()
    {
        if (ShowTRBattleTag)
        {
            StringBuilder builder = new StringBuilder();
            foreach (PlayerController player in _trTeam.BattleTagKey)
            {
                builder.AppendFormat("{0} | ", player.Viewer.name);
            }
            TRBattleTag = builder.ToString();
        }

        if (ShowCTBattleTag)
        {
            StringBuilder builder = new StringBuilder();
            foreach (PlayerController player in _ctTeam.BattleTagKey)
            {
                builder.AppendFormat("{0} | ", player.Viewer.name);
            }
            CTBattleTag = builder.ToString();
        }
    }

    /// <summary>
    /// TeamList[0] is treated as the terrorist team and TeamList[1] as the counter-terrorist team.
    /// Each ticked box reads that PlayerList index (0 to 4), so that index must exist in the team.
    /// Calling this again replaces both lists.
    /// </summary>
    [ContextMenu("Re-Initialize")]
    public void InitData()
    {
        _trPlayerList = new List<PlayerController>();
        _ctPlayerList = new List<PlayerController>();

        TeamController trTeam, ctTeam;
        trTeam = _trTeam = MatchController.Instance.TeamList[0];
        ctTeam = _ctTeam = MatchController.Instance.TeamList[1];

        if (TRPlayer1) _trPlayerList.Add(trTeam.PlayerList[0]);
        if (TRPlayer2) _trPlayerList.Add(trTeam.PlayerList[1]);
        if (TRPlayer3) _trPlayerList.Add(trTeam.PlayerList[2]);
        if (TRPlayer4) _trPlayerList.Add(trTeam.PlayerList[3]);
        if (TRPlayer5) _trPlayerList.Add(trTeam.PlayerList[4]);
        if (CTPlayer1) _ctPlayerList.Add(ctTeam.PlayerList[0]);
        if (CTPlayer2) _ctPlayerList.Add(ctTeam.PlayerList[1]);
        if (CTPlayer3) _ctPlayerList.Add(ctTeam.PlayerList[2]);
        if (CTPlayer4) _ctPlayerList.Add(ctTeam.PlayerList[3]);
        if (CTPlayer5) _ctPlayerList.Add(ctTeam.PlayerList[4]);

        _initialized = true;
    }
}
}
