/*
 * Holds the label and sprite references for one leaderboard row, which LeaderboardScreen fills.
 */
using UnityEngine;


namespace TELVILIO 
{
    public class LeaderboardBlock : MonoBehaviour
    {	
		public UILabel         DataIndex;
		public UILabel         MMRFans;
		public UISprite        MMRFansIcon;
		public UISprite        TeamIcon;
		public UISprite        FlagIcon;
		public UILabel         TeamName;
    }
}
