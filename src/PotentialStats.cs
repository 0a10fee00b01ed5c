/*
 * Tracks which attributes of a potential profile have been revealed, along with random-seed
 * counters and the timestamp of the last reveal.
 */
using System.Collections.Generic;
using System.Linq;

namespace TELVILIO
{
    public class PotentialStats
    {
        public int PA, CP;
        public List<string> FocusStats;
        public int RandSeeds;
        public int RandCount;
        public HashSet<string> Revealed;
        public int RevealedTime;

        public void AddRevealed(string attr, int timestamp)
        {
            Revealed.Add(attr);
            RevealedTime = timestamp;
        }

        public int CountLockedStats()
        {
            // Locked count is the list length minus the revealed set size. The set drops
            // duplicates, so revealing the same name twice counts once.
            return ConstAttribute.AttributeTypeList.Length - Revealed.Count();
        }

        public void UnlockAll()
        {
            foreach (var attr in ConstAttribute.AttributeTypeList)
            {
                Revealed.Add(attr);    
            }
            // A full unlock also clears the reveal timestamp to 0.
            RevealedTime = 0;
        }

        public PotentialStats ShallowClone()
        {
            // The clone shares the same Revealed set and FocusStats list with the original.
            return (PotentialStats)MemberwiseClone();
        }
    }
}
