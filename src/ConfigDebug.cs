/*
 * Debug settings: two static flags for dummy match and scout that can change at runtime, plus
 * constant match credentials and a match ID.
 */
using UnityEngine;

namespace TELVILIO
{
    public class ConfigDebug
    {
        public static bool IsDummyMatch = false;
        public static bool IsDummyScout = false;

        public const string MatchUserID = "YOUR_MATCH_USER_ID";
        public const string MatchPassword = "YOUR_MATCH_PASSWORD";
        public const string MatchID = "Match-1542350025-5bee64c99d8f8";
    }
}
