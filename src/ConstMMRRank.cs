/*
 * Match-rank tiers numbered 1 (Bronze) to 7 (Elite); 0 is not a rank.
 */
namespace TELVILIO
{
    public class ConstMMRRank
    {
        public const int Bronze = 1;
        public const int Silver = 2;
        public const int Gold = 3;
        public const int Platinum = 4;
        public const int Diamond = 5;
        public const int Master = 6;
        public const int Elite = 7;
    }
}
