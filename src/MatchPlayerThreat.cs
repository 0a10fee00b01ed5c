/*
 * Records the damage each source has dealt to one player and turns it into threat scores for that
 * player's opponents. MatchUpdate runs only while the player's group is in battle. It copies the
 * team-wide base score from the team's MatchTeamThreat for each battle-tagged opponent, then adds
 * personal bonuses for bomb actions, being multi-targeted, proximity, damage dealt, line of sight,
 * current battle target and weapon range. GetHighestThreat reads the result. ClearDamage and
 * StartBattle reset the damage and score stores separately.
 */
using System.Collections.Generic;

namespace TELVILIO
{
    public class MatchPlayerThreat
    {
        public PlayerController Player;

        /// <summary>
        /// Running damage total per source. Repeated AddDamage calls from the same source add up
        /// until ClearDamage.
        /// </summary>
        private Dictionary<PlayerController, int> _totalDamage;

        private Dictionary<PlayerController, float> _threatValue;

        public MatchPlayerThreat(PlayerController player)
        {
            Player = player;
            _totalDamage = new Dictionary<PlayerController, int>();
            _threatValue = new Dictionary<PlayerController, float>();
        }

        private int GetDamage(PlayerController source)
        {
            if (_totalDamage.ContainsKey(source))
            {
                return _totalDamage[source];
            }
            return 0;
        }

        public void AddDamage(PlayerController source, int damage)
        {
            if (_totalDamage.ContainsKey(source))
            {
                _totalDamage[source] += damage;
            }
            else
            {
                _totalDamage.Add(source, damage);
            }
        }

        public void ClearDamage()
        {
            _totalDamage.Clear();
        }

        public void StartBattle()
        {
            _threatValue.Clear();
        }

        public PlayerController GetHighestThreat(List<PlayerController> battleTag)
        {
            // Entries outside battleTag score int.MinValue, so any tagged entry outranks them.
            // What comes back on a tie or an empty dictionary depends on UtilGeneral.GetMax.
            return UtilGeneral.GetMax(_threatValue, (KeyValuePair<PlayerController, float> pair) => battleTag.Contains(pair.Key) ? pair.Value : int.MinValue).Key;
        }

        public void MatchUpdate()
        {
            if (Player.Group == null || !Player.Group.IsBattle())
            {
                return;
            }
            List<PlayerController> battleTagKey = Player.Group.Team.BattleTagKey;
            MatchTeamThreat threatControl = Player.Team.ThreatControl;
            // Rebuilt from scratch on each call, so bonuses never carry over between updates.
            _threatValue.Clear();
            foreach (PlayerController item in battleTagKey)
            {
                // Each battle-tagged opponent needs an entry in the team's ThreatValue here,
                // because the indexer throws KeyNotFoundException for a missing key.
                _threatValue.Add(item, threatControl.ThreatValue[item]);
            }
            // Damage thresholds round up. With MaxHealth 100 they are 50 and 20; with 75 they are
            // 38 and 15.
            int num = UnityEngine.Mathf.CeilToInt(Player.Model.MaxHealth * 0.5f);
            int num2 = UnityEngine.Mathf.CeilToInt(Player.Model.MaxHealth * 0.2f);
            GameWeaponGeneral.RangeData range = Player.Model.CurrentWeapon.Range;
            // Range window trimmed by 0.5 at each end. With Short 3 and Best 10, only distances
            // strictly between 3.5 and 9.5 earn the bonus, and no distance qualifies once Short +
            // 0.5 reaches Best - 0.5.
            float num3 = range.Short + 0.5f;
            float num4 = range.Best - 0.5f;
            PlayerController battleTarget = Player.Group.GetBattleTarget(Player);
            // Example: an opponent 3 units away who dealt 55 of 100 health, is in sight and is the
            // battle target gains 7 + 3 + 3 + 3 = 16 on top of the base score.
            foreach (PlayerController item2 in battleTagKey)
            {
                // Dead opponents keep only the copied base score.
                if (item2.Model.IsDead())
                {
                    continue;
                }
                float xZDistance = UtilMatch.GetXZDistance(Player.MoveTarget, item2.MoveTarget);
                // The flag set by the team threat pass adds 20 within 10 units and 8 farther out.
                if (threatControl.ThreatBombAct[item2])
                {
                    if (xZDistance < 10f)
                    {
                        _threatValue[item2] += 20f;
                    }
                    else
                    {
                        _threatValue[item2] += 8f;
                    }
                }
                float modTargetThreat = Player.Ability.ModTargetThreat;
                // ThreatMultiTarget is 0 or 1, so ModTargetThreat is added whole or not at all.
                _threatValue[item2] += modTargetThreat * threatControl.ThreatMultiTarget[item2];
                // Proximity tiers: under 4 adds 7, from 4 up to but not including 7 adds 2, and
                // anything farther adds nothing.
                if (xZDistance < 4f)
                {
                    _threatValue[item2] += 7f;
                }
                else if (xZDistance < 7f)
                {
                    _threatValue[item2] += 2f;
                }
                int num5 = GetDamage(item2);
                if (num5 >= num)
                {
                    _threatValue[item2] += 3f;
                }
                else if (num5 >= num2)
                {
                    _threatValue[item2] += 1f;
                }
                if (Player.IsInSight(item2))
                {
                    _threatValue[item2] += 3f;
                }
                if (battleTarget == item2)
                {
                    _threatValue[item2] += 3f;
                }
                if (num3 < xZDistance && xZDistance < num4)
                {
                    _threatValue[item2] += 1f;
                }
            }
        }
    }
}
