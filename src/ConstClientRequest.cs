/*
 * Message names for match and room requests, plus match mode numbers that index the create and end
 * request arrays.
 */
namespace TELVILIO
{
    public class ConstClientRequest
    {
        public const string FindMatch = "FindMatch";
        public const string MatchAssigned = "MatchAssigned";
        /// <summary>
        /// JoinRoom's value is just Join.
        /// </summary>
        public const string JoinRoom = "Join";
        public const string RejoinRoom = "RejoinRoom";

        public const string PrepareMatch = "PrepareMatch";
        public const string StartMatch = "StartMatch";

        public const string StartRound = "StartRound";
        public const string EndRound = "EndRound";
        public const string EndMatch = "EndMatch";

        public const string ResumeMatch = "ResumeMatch";
        public const string EmoteAction = "Emote";
        public const string PingAction = "Ping";

        /// <summary>
        /// These modes are array indices: MatchCup, which is 1, selects CreateCupMatch and
        /// EndCupMatch. Both arrays must keep the ranked, cup, friendly order, and a mode outside 0
        /// to 2 throws IndexOutOfRangeException.
        /// </summary>
        public const int MatchRanked = 0;
        public const int MatchCup = 1;
        public const int MatchFriendly = 2;

        public static readonly string[] CreateMatchRequest = new string[]
        {
            "CreateRankMatch",
            "CreateCupMatch",
            "CreateFriendlyMatch"
        };

        public static readonly string[] EndMatchRequest = new string[]
        {
            "EndRankMatch",
            "EndCupMatch",
            "EndFriendlyMatch"
        };
    }
}
