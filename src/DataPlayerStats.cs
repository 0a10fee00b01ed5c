/*
 * Counts one player's kills, deaths, assists and MVP awards, together with points for the current
 * round and for the whole match. AddStat records each event and adds its points to both RoundScore
 * and TotalScore. ResetRoundScore clears only RoundScore, which DataMatchStat does at each round
 * start.
 */
using System;

namespace TELVILIO
{
    [Serializable]
    public class DataPlayerStats
    {
        public MatchData.MatchUserPlayer PlayerMatch;
        /// <summary>
        /// Read through PlayerMatch on each access, so it follows whatever PlayerMatch holds.
        /// </summary>
        public OtherUserPlayerData PlayerData { get { return (PlayerMatch.Player); } }

        public int Kill;
        public int Death;
        public int Assist;
        public int MVP;
        public int RoundScore;
        public int TotalScore;

        /// <summary>
        /// Set by DataMatchStat.SetDummySkinData.
        /// </summary>
        public GameMatchCostumeData ResultCostume;
        public string ResultWeaponID;

        public enum StatsType
        {
            BombPlant, BombExplode, Kill, Assist, Defuse, Death, MVP
        }

        public DataPlayerStats(MatchData.MatchUserPlayer player)
        {
            PlayerMatch = player;
            Kill = 0;
            Death = 0;
            Assist = 0;
            MVP = 0;
            RoundScore = 0;
            TotalScore = 0;
        }

        /// <summary>
        /// Points are 2 for BombPlant, BombExplode and Kill, 1 for Assist and 5 for Defuse; Death
        /// and MVP only raise their counters. For example, 2 kills, 1 assist and a defuse add 10 to
        /// both scores.
        /// </summary>
        public void AddStat(StatsType type)
        {
            switch (type)
            {
                case StatsType.BombPlant:
                    {
                        RoundScore += 2;
                        TotalScore += 2;
                        break;
                    }

                case StatsType.BombExplode:
                    {
                        RoundScore += 2;
                        TotalScore += 2;
                        break;
                    }

                case StatsType.Kill:
                    {
                        Kill++;
                        RoundScore += 2;
                        TotalScore += 2;
                        break;
                    }

                case StatsType.Assist:
                    {
                        Assist++;
                        RoundScore += 1;
                        TotalScore += 1;
                        break;
                    }

                case StatsType.Defuse:
                    {
                        RoundScore += 5;
                        TotalScore += 5;
                        break;
                    }

                case StatsType.Death:
                    {
                        Death++;
                        break;
                    }

                case StatsType.MVP:
                    {
                        MVP++;
                        break;
                    }
            }
        }

        public void ResetRoundScore()
        {
            RoundScore = 0;
        }
    }
}
