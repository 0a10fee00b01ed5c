/*
 * Screen and map scene ids as consecutive integers from 0 to 19.
 */
namespace TELVILIO
{
    public class ConstScreen
    {
        public const int ScreenStart = 0;
        public const int ScreenLoading = 1;
        public const int ScreenHome = 2;
        public const int ScreenMatch = 3;
        public const int ScreenResult = 4;
        public const int ScreenRecruit = 5;
        public const int ScreenTactic = 6;
        public const int ScreenMember = 7;
        public const int ScreenShop = 8;
        public const int ScreenLeaderboard = 9;
        public const int ScreenReward = 10;
        public const int ScreenWarehouse = 11;
        public const int ScreenIntro = 12;
        public const int ScreenLoader = 13;
        public const int ScreenMission = 14;
        /// <summary>
        /// Ids 15 to 19 share their names with ConstGeneral's map strings, but here they are ints,
        /// so the two sets cannot be compared directly.
        /// </summary>
        public const int MapDust2 = 15;
        public const int MapDeathmatch = 16;
        public const int MapDust2Night = 17;
        public const int MapDeathmatchNight = 18;
        public const int MapDeathmatchSunset = 19;
    }
}
