/*
 * Tracks a user's cup tournaments: per-cup progress, how many times each cup was won, and a list
 * of scheduled cups. Join creates a progress entry, UpdateProgress records each match result
 * against a GameCup, and Rejoin restarts an existing entry for another attempt. Join, Rejoin and
 * UpdateProgress log an error and change nothing when the entry's presence isn't what they expect.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TELVILIO
{
    public class UserCup
    {
        public string UserID;
        public Dictionary<string, int> CupHistory;
        public string CupCode;
        public int CupTimestamp;
        /// <summary>
        /// Keyed by cup ID; an entry must exist before UpdateProgress or Rejoin can act on it.
        /// </summary>
        public Dictionary<string, UserCupProgress> CupProgress;

        public UserCupList[] CupList;

        public UserCup()
        {

        }

        public void UpdateProgress(GameCup gameCup, bool isWin)
        {
            var gameCupId = gameCup.CupID;
            if (CupProgress.ContainsKey(gameCupId))
            {
                var currentCupProg = CupProgress[gameCupId];
                if (isWin)
                {
                    currentCupProg.MatchWin++;

                    // History is counted only on the win that makes MatchWin equal the cup's
                    // MatchCount, so later wins in the same run don't add again; a loss just marks
                    // the run as over.
                    if (currentCupProg.IsWinner(gameCup))
                    {
                        if (CupHistory.ContainsKey(gameCupId))
                        {
                            CupHistory[gameCupId]++;
                        }
                        else
                        {
                            CupHistory.Add(gameCupId, 1);
                        }
                    }
                }
                else
                {
                    currentCupProg.IsAlive = false;
                }
            }
            else
            {
                Debug.LogError("[UserCup] Trying to update cup progress that doesn't exists.");
            }
        }

        /// <summary>
        /// Starts a run with no wins and one entry; a second Join for the same cup is refused.
        /// </summary>
        public void Join(string cupID)
        {
            if (!CupProgress.ContainsKey(cupID))
            {
                UserCupProgress NewCupProgress = new UserCupProgress();
                NewCupProgress.CupID = cupID;
                NewCupProgress.IsAlive = true;
                NewCupProgress.MatchWin = 0;
                NewCupProgress.EntryCount = 1;
                CupProgress[cupID] = NewCupProgress;
            }
            else
            {
                Debug.LogError("[UserCup] Trying to join cup that already exists.");
            }
        }

        /// <summary>
        /// Keeps the entry but restarts the run: alive again, wins reset to zero, and one more
        /// entry counted.
        /// </summary>
        public void Rejoin(string cupID)
        {
            if (CupProgress.ContainsKey(cupID))
            {
                var cupProgress = CupProgress[cupID];
                cupProgress.IsAlive = true;
                cupProgress.MatchWin = 0;
                cupProgress.EntryCount++;
            }
            else
            {
                Debug.LogError("[UserCup] Trying to rejoin cup that doesn't exists.");
            }
        }

        /// <summary>
        /// Linear search by ID; returns null when no cup matches.
        /// </summary>
        public UserCupList GetCupList(string cupID)
        {
            for (int i = 0; i < CupList.Length; i++)
            {
                if (CupList[i].CupID.Equals(cupID))
                {
                    return CupList[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Unknown cups count as zero wins rather than an error.
        /// </summary>
        public int GetMatchWon(string cupID)
        {
            if (CupProgress.ContainsKey(cupID))
            {
                return CupProgress[cupID].MatchWin;
            }
            else
            {
                return 0;
            }
        }
    }

    public class UserCupProgress
    {
        public string CupID;
        public bool IsAlive;
        public int MatchWin;
        public int EntryCount;

        public UserCupProgress()
        {

        }

        public bool IsWinner(GameCup gameCup)
        {
            return MatchWin == gameCup.MatchCount;
        }
    }

    public class UserCupList
    {
        public string Type;
        public string CupID;
        public int TimeStart;
        public int TimeEnd;

        public UserCupList()
        {

        }
    }
}
