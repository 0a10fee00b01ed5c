/*
 * Translates screens and map codes into scene indices and passes them to MainLoader.
 * ChangeScreen(EnumScreen) goes through GetScreenNumber. ChangeMatch loads screen 3 with the map's
 * scene index as its argument. GetScreenName and IsCustomBGM answer questions about a screen
 * number.
 */
using UnityEngine;
namespace TELVILIO
{
    public class UtilScreen
    {
        public UtilScreen(){
        }

        /// <summary>
        /// Any enum value not in the switch returns -1, which ChangeScreen hands to MainLoader
        /// unchanged.
        /// </summary>
        private static int GetScreenNumber(EnumScreen screen) {
            switch (screen)
            {                
                case EnumScreen.HomeScreen:
                    return 2;

                case EnumScreen.ScoutScreen:
                    return 5;

                case EnumScreen.TacticScreen:
                    return 6;

                case EnumScreen.MemberListScreen:
                    return 7;

                case EnumScreen.ShopScreen:
                    return 8;

                case EnumScreen.LeaderboardScreen:
                    return 9;

                case EnumScreen.RankRewardScreen:
                    return 10;

                case EnumScreen.WarehouseScreen:
                    return 11;

                case EnumScreen.Intro1:
                    return 12;

                case EnumScreen.Mission:
                    return 14;
            }
            return -1;
        }

        /// <summary>
        /// Map scenes sit at indices 15 to 19; an unknown code gives -1.
        /// </summary>
        public static int GetMapSceneIndex(string mapCode){
            switch (mapCode)
            {
                case "DeDust":
                    return 15;

                case "DeathMatch":
                    return 16;

                case "DeDustN":
                    return 17;

                case "DeathMatchN":
                    return 18;

                case "DeathMatchS":
                    return 19;
            }

            return -1;
        }

        public static void ChangeScreen(EnumScreen screen){
            ChangeScreen(GetScreenNumber(screen));
        }

        public static void ChangeScreen(int screenNumber)
        {
            MainLoader.ChangeScreen(screenNumber);
        }

        public static void ChangeMatch(string mapCode){
            int mapID = GetMapSceneIndex(mapCode);
            // Example: DeDustN gives 17, so MainLoader.ChangeScreen(3, {17}, 0) runs; an unknown
            // map passes {-1}.
            MainLoader.ChangeScreen(3, new int[]{mapID}, 0);
        }

        /// <summary>
        /// Names cover 1 to 13 only; 14, which GetScreenNumber returns for Mission, and the map
        /// scenes give string.Empty.
        /// </summary>
        public static string GetScreenName(int screenIndex)
        {
            switch (screenIndex){
                case 1:
                    return "title";

                case 2:
                    return "pellano";

                case 3:
                    return "match";

                case 4:
                    return "match_result";

                case 5:
                    return "scout";

                case 6:
                    return "tactic";

                case 7:
                    return "memberlist";

                case 8:
                    return "shop";

                case 9:
                    return "leaderboard";

                case 10:
                    return "rankreward";

                case 11:
                    return "warehouse";

                case 12:
                    return "intro";

                case 13:
                    return "loader";
            }

            return string.Empty;
        }

        /// <summary>
        /// True for 3, 4, 8 and 11, which GetScreenName calls match, match_result, shop and
        /// warehouse; every other number gives false.
        /// </summary>
        public static bool IsCustomBGM(int screenNumber)
        {
            switch (screenNumber)
            {               
                case 3:
                case 4:     
                case 8:
                case 11:
                    return true;
            }

            return false;
        }
    }
}
