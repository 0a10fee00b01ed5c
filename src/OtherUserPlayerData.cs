/*
 * Holds the player record for another user, with level, experience, stamina, match stats, base
 * attributes and traits. The experience cap and progress come from the general config.
 */
using System.Collections.Generic;

namespace TELVILIO
{
    public class OtherUserPlayerData : BasePlayerData, BaseDataSystem
    {
        public int Level;
        public int Exp;
        public int Stamina;
        public MatchPlayerStats MatchStats;
        public PlayerAttribute BaseAttr;
        public List<string> Traits;

        public string DataID
        {
            get { return (PlayerID); }
        }

        public virtual int CurrentExp
        {
            get { return Exp; }
        }

        public int GetMaxExp()
        {
            var gnrl = BaseInstanceSystem<SystemStatic>.GetInstance().General;
            // The cap grows linearly with level. For example, BaseExp 100 and IncrementExp 20 at
            // Level 3 give 160, so a CurrentExp of 80 reads as 0.5 progress.
            return (gnrl.BaseExp + gnrl.IncrementExp * Level);
        }


        public float GetExpProgress()
        {
            return (float)CurrentExp / GetMaxExp();
        }

        public class MatchPlayerStats
        {
            public int Kill;
            public int Death;
            public int Assist;
        }
    }
}
