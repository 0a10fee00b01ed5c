/*
 * Picks a camp spot for each player from a fixed list of spots. PrepareCamp sorts the spots into a
 * sniper list and numbered groups. AssignCamp first gives snipers sniper spots, then spreads the
 * other players across groups that are still empty, and after that draws from group 0 with
 * weights. Each pick is recorded in SelectedCamp.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TELVILIO
{
/// <summary>
/// Take Care of Camp Related Task
/// </summary>
public class SubLogicCamp
{
    private const int LowWeight = 1;
    private const int NormalWeight = 2;

    /// <summary>
    /// Group 0 holds every spot, because spots of other groups are also added there. Low-priority
    /// spots are kept at the front, so the first _lowPriorityCount entries of group 0 are exactly
    /// the low-priority ones.
    /// </summary>
    List<SpotCamp> _campSpots;
    List<SpotCamp> _sniperSpots;
    Dictionary<int, List<SpotCamp>> _groupSpots;
    /// <summary>
    /// Nonzero group numbers that have not had any spot chosen yet.
    /// </summary>
    List<int> _nonFilledGroup;

    int _lowPriorityCount;

    // PlayerController == Player To Be Filled At a Camp
    // SpotCamp == Target Camp
    public Dictionary<PlayerController, SpotCamp> SelectedCamp;

    public SubLogicCamp(List<SpotCamp> campSpots)
    {
        _campSpots = campSpots;
        PrepareCamp();
    }

    /// <summary>
    /// Clears all earlier selections and rebuilds the lists. Group 0 is created first because
    /// AddToGroup always writes into it.
    /// </summary>
    public void PrepareCamp()
    {
        _sniperSpots = new List<SpotCamp>();
        _groupSpots = new Dictionary<int, List<SpotCamp>>();
        _nonFilledGroup = new List<int>();
        _lowPriorityCount = 0;

        SelectedCamp = new Dictionary<PlayerController, SpotCamp>();

        PrepareGroup(0);
        foreach (SpotCamp spot in _campSpots)
        {
            if (spot.SniperPriority) _sniperSpots.Add(spot);
            PrepareGroup(spot.GroupNumber);
            AddToGroup(spot);
        }
    }

    public void AssignCamp(PlayerController player)
    {
        AssignCamp(new PlayerController[] { player });
    }

    public void AssignCamp(IEnumerable<PlayerController> players)
    {
        List<PlayerController> secondPassPlayer = new List<PlayerController>();
        foreach (PlayerController player in players.OrderBy(_ => UtilRandom.NextInt()))
        {
            if (_sniperSpots.Count > 0 && player.Model.CurrentWeapon.WeaponType == ConstWeapon.Sniper)
            {
                SpotCamp best = UtilGeneral.GetRandomContent(_sniperSpots, UtilRandom.Range);
                SelectCamp(player, best);
            }
            else
            {
                secondPassPlayer.Add(player);
            }
        }

        // Non-sniper players are shuffled again. Each one takes a random group that is still
        // unfilled, which covers as many groups as possible before any group gets a second player.
        foreach (PlayerController player in secondPassPlayer.OrderBy(_ => UtilRandom.NextInt()))
        {
            int selectedGroup = 0;
            if (_nonFilledGroup.Count > 0)
            {
                // Prefer Unfilled Group First
                selectedGroup = UtilGeneral.GetRandomContent(_nonFilledGroup, UtilRandom.Range);
            }

            // Check Low Priority Probability
            if (selectedGroup == 0 && _lowPriorityCount > 0)
            {
                // Weighted draw over group 0: low-priority spots have weight 1 and normal spots
                // weight NormalWeight (2). For example, 5 spots with 2 low-priority give v1=2 and
                // v2=6, so r is in 0..7. If r<2, index r is picked; otherwise (r-2)/2 adds 0..2 to
                // index 2, so each normal spot gets 2 of the 8 chances.
                List<SpotCamp> controlSpot = _groupSpots[0];
                int normalGroup = controlSpot.Count - _lowPriorityCount;
                int v1 = _lowPriorityCount;
                int v2 = normalGroup * NormalWeight;

                int r = UtilRandom.Range(0, v1 + v2);

                int index;
                if (r < v1) {
                    index = r;
                }
                else {
                    r -= v1;
                    int div = r / 2;
                    index = _lowPriorityCount + div;
                }

                SpotCamp best = _groupSpots[0][index];
                SelectCamp(player, best);
            }
            else
            {
                SpotCamp best = UtilGeneral.GetRandomContent(_groupSpots[selectedGroup], UtilRandom.Range);
                SelectCamp(player, best);
            }
        }
    }

    void PrepareGroup(int groupNumber)
    {
        if (!_groupSpots.ContainsKey(groupNumber))
        {
            _groupSpots.Add(groupNumber, new List<SpotCamp>());
            if (groupNumber != 0)
                _nonFilledGroup.Add(groupNumber);
        }
    }

    void AddToGroup(SpotCamp spot)
    {
        int group = spot.GroupNumber;
        bool priority = spot.LowPriority;

        if (group != 0)
        {
            // Inserting at index 0 keeps low-priority spots ahead of normal ones in group 0, which
            // the weighted draw relies on.
            if (priority) _groupSpots[0].Insert(0, spot);
            else _groupSpots[0].Add(spot);
        }

        if (priority)
        {
            _lowPriorityCount++;
            _groupSpots[group].Insert(0, spot);
        }
        else
        {
            _groupSpots[group].Add(spot);
        }
    }

    SpotCamp RandomSpot(List<SpotCamp> spots)
    {
        if (spots.Count == 1) return spots[0];
        int r = UtilRandom.Range(0, spots.Count);
        return spots[r];
    }

    /// <summary>
    /// A player who already has a spot keeps it. The chosen spot leaves group 0 and the sniper
    /// list, and its group counts as filled, so later picks avoid it.
    /// </summary>
    void SelectCamp(PlayerController player, SpotCamp spot)
    {
        if (SelectedCamp.ContainsKey(player))
            return;

        if (spot.GroupNumber != 0) _nonFilledGroup.Remove(spot.GroupNumber);
        if (spot.SniperPriority) _sniperSpots.Remove(spot);
        if (spot.LowPriority) _lowPriorityCount--;

        _groupSpots[0].Remove(spot);
        SelectedCamp.Add(player, spot);
    }
}
}
