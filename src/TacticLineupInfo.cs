/*
 * Counts the seats in TacticData.SeatLineup that hold a player, and writes either a progress
 * message or a ready message to Label. Initialize must run before Refresh.
 */
using UnityEngine;

namespace TELVILIO
{
    public class TacticLineupInfo : MonoBehaviour 
    {
        public UILabel Label;

        private TacticData _data;

        public void Initialize()
        {
            _data = TacticData.GetInstance();
        }

        public void Refresh()
        {
            // 登tが5人の涓摔衬
            int use = CountAssignedPlayers();
            // For example, 3 filled seats gives "(3/5 Players assigned…". Five or more gives the
            // ready text.
            if( use < 5 )
            {
                Label.text = string.Format( "Assign 5 Pro Players to represent your team in a match.\n({0}/5 Players assigned, not eligible for match yet)", use );
            }
            else
            {
                Label.text = string.Format( "(5/5 Players assigned, ready for match)" );
            }
        }

        /// <summary>
        /// A seat counts when PlayerID is neither null nor empty. An empty lineup gives 0.
        /// </summary>
        private int CountAssignedPlayers()
        {
            int count = 0;
            foreach( ProfileTeamData.TeamSeat seat in _data.SeatLineup )
            {
                if( !string.IsNullOrEmpty( seat.PlayerID ) )
                {
                    count++;
                }
            }
            return count;
        }


    }
}
