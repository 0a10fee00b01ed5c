/*
 * Furniture type ids and the five resource kinds that furniture deals in. Each resource has an int
 * index and a display/lookup string, and ListResourceType lists the strings so that position i
 * holds the name for index i. ConstPlayerNeed reuses these strings and numbers.
 */
using System.Collections.Generic;

namespace TELVILIO
{
    public class ConstFurniture
    {
        /// <summary>
        /// Values are explicit, so declaration order does not matter: Decoration is 2 although it
        /// is listed after Gadget (4).
        /// </summary>
        public enum Types
        {
            Stored = 0,
            Appliance = 1,
            Furniture = 3,
            Gadget = 4,
            Decoration = 2,
            Office = 5,
            Floor = 6,
            Wallpaper = 7,
            Room = 8,
        }

        public const int StaminaInt = 0;
        public const int SynergyInt = 1;
        public const int ExpInt = 2;
        public const int CashInt = 3;
        public const int CoinInt = 4;
        /// <summary>
        /// Count of the five indexes above (0 to 4), not a resource itself.
        /// </summary>
        public const int ResourceNumber = 5;

        public const string StaminaString = "Stamina";
        public const string SynergyString = "Synergy";
        public const string ExpString = "Exp";
        public const string CashString = "Cash";
        public const string CoinString = "Coin";


        /// <summary>
        /// Order must stay Stamina, Synergy, Exp, Cash, Coin so that ListResourceType[CashInt]
        /// (index 3) yields "Cash".
        /// </summary>
        public static List<string> ListResourceType = new List<string>()
        {
             StaminaString,
             SynergyString,
             ExpString,
             CashString,
             CoinString
        };

        public const int RequiredComputer = 5;
    }
}
