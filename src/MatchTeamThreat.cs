/*
 * Computes team-wide base threat scores for each living opponent. Scores are rebuilt on every
 * MatchUpdate while at least one of the team's groups is in battle, and are left untouched
 * otherwise. Each score starts from a random offset drawn once for this object and gains points
 * for low health, certain weapon types and throwing an explosive. Bomb or defuse actions, and
 * being aimed at by two or more teammates, are flagged in separate dictionaries. MatchPlayerThreat
 * copies these values for each player and adds its own bonuses.
 */
using System.Collections.Generic;

namespace TELVILIO
{
    public class MatchTeamThreat
    {
        public TeamController Team;

        /// <summary>
        /// Stays null until the first battle update, then holds one offset between 0 and 0.9 for
        /// each opponent listed at that moment. An opponent added to the list later has no entry,
        /// and reading it with the indexer would throw.
        /// </summary>
        public Dictionary<PlayerController, float> ThreatRandom;

        public Dictionary<PlayerController, float> ThreatValue;

        public Dictionary<PlayerController, bool> ThreatBombAct;

        public Dictionary<PlayerController, float> ThreatMultiTarget;

        public MatchTeamThreat(TeamController team)
        {
            Team = team;
            ThreatRandom = null;
            ThreatValue = new Dictionary<PlayerController, float>();
            ThreatBombAct = new Dictionary<PlayerController, bool>();
            ThreatMultiTarget = new Dictionary<PlayerController, float>();
        }

        public void MatchUpdate()
        {
            // Stops at the first group found in battle. With no group in battle, the dictionaries
            // keep their previous values.
            bool flag = false;
            foreach (GroupController group in Team.GroupList)
            {
                if (group.IsBattle())
                {
                    flag = true;
                    break;
                }
            }
            if (!flag)
            {
                return;
            }
            if (ThreatRandom == null)
            {
                ThreatRandom = new Dictionary<PlayerController, float>();
                foreach (PlayerController player in Team.OppTeam.PlayerList)
                {
                    ThreatRandom.Add(player, UtilRandom.Range(0f, 0.9f));
                }
            }
            // Cleared before rebuilding, so opponents who have died since the last update drop out
            // of all three dictionaries.
            ThreatValue.Clear();
            ThreatBombAct.Clear();
            ThreatMultiTarget.Clear();
            foreach (PlayerController player2 in Team.OppTeam.PlayerList)
            {
                if (player2.Model.IsDead())
                {
                    continue;
                }
                ThreatValue.Add(player2, ThreatRandom[player2]);
                ThreatBombAct.Add(player2, value: false);
                ThreatMultiTarget.Add(player2, 0f);
                float healthPercent = player2.Model.GetHealthPercent();
                // Health tiers are inclusive at the top: 0.1 and 0.15 add 2, 0.3 adds 1, and 0.5
                // adds nothing.
                if (healthPercent <= 0.15f)
                {
                    ThreatValue[player2] += 2f;
                }
                else if (healthPercent <= 0.4f)
                {
                    ThreatValue[player2] += 1f;
                }
                // Weapon type 6 adds 2, types 1 and 4 add 1, and other types add nothing. Example:
                // an offset of 0.4, health 0.1 and type 6 give 4.4.
                switch (player2.Model.CurrentWeapon.WeaponType)
                {
                    case 6:
                        ThreatValue[player2] += 2f;
                        break;
                    case 1:
                    case 4:
                        ThreatValue[player2] += 1f;
                        break;
                }
                // Bomb and Defuse only set the flag; the score for them is added per player by
                // MatchPlayerThreat.
                switch (player2.ActionController.ActState)
                {
                    case PlayerActionController.ActionState.Bomb:
                    case PlayerActionController.ActionState.Defuse:
                        ThreatBombAct[player2] = true;
                        break;
                    case PlayerActionController.ActionState.Aim:
                        if (player2.ActionController.SubActState == PlayerActionController.SubActionState.ThrowExplosive)
                        {
                            ThreatValue[player2] += 1f;
                        }
                        break;
                }
                int num = 0;
                foreach (PlayerController player3 in Team.PlayerList)
                {
                    // Because ++num sits last in the condition, only teammates aiming at this
                    // opponent are counted. The loop breaks at the second one, so three aiming
                    // teammates still yield 1.
                    if (player3.ActionController.ActState == PlayerActionController.ActionState.Aim && player3.ActionController.ShootTarget == player2 && ++num >= 2)
                    {
                        ThreatMultiTarget[player2] += 1f;
                        break;
                    }
                }
            }
        }
    }
}
