/*
 * Tracks three match-mission flags that EndRound updates after each round. AntiTerrorism and
 * PerfectWin start true and can only be cleared, while PerfectRound starts false and stays set
 * once set.
 */
namespace TELVILIO
{
    public class DataMatchMission
    {
        public bool AntiTerrorism;
        //Win without losing any rounds
        public bool PerfectWin;
        public bool PerfectRound;
        
        private bool _enabled;
        private DataMatchStat _stat;
        
        public DataMatchMission(bool active, DataMatchStat stat)
        {
            _enabled = active;
            
            _stat = stat;
            AntiTerrorism = true;
            PerfectWin = true;
            PerfectRound = false;
        }
        
        public void EndRound(bool isWin)
        {
            if (!_enabled) return;
            
            if (IsBombFailed()) AntiTerrorism = false;
            if (!isWin) PerfectWin = false;
            if (IsPerfectRound()) PerfectRound = true;
        }

        private bool IsBombFailed()
        {
            // True when the stat's Side is 1 and the match bomb has exploded.
            return _stat.Side == 1 && MatchController.Instance.Bomb.IsExploded;
        }
        
        private bool IsPerfectRound()
        {
            // The round is perfect when no player on TeamList[Side] is dead, and an empty player
            // list also counts as perfect.
            int side = _stat.Side;
            
            foreach (PlayerController player in MatchController.Instance.TeamList[side].PlayerList)
            {
                if(player.Model.IsDead()) return false;
            }

            return true;
        }
    }
}
