/*
 * Turns codes and flags into display text: case names for box codes, side names for the terrorist
 * flag, and the game's name, plain or wrapped in [b][/b] bold tags.
 */
using System;

namespace TELVILIO
{
    public class UtilName
    {
        public UtilName()
        {
        }

        /// <summary>
        /// Unknown codes, including null, fall back to Undefined Case rather than an empty string.
        /// </summary>
        public static string GetBoxName(String boxType)
        {
            switch (boxType)
            {
                case "BOX00001":
                    return "Supply Case";

                case "BOX00002":
                    return "Steel Case";
                
                case "BOX00003":
                    return "Star Case";
                
                case "BOX00004":
                    return "Golden Case";
                
                case "BOX10001":
                    return "Booster Crates";
                
                case "BOX10002":
                    return "Loot Crates";
                
                case "BOX10003":
                    return "Joy Crates";
            }
            return "Undefined Case";
        }

        /// <summary>
        /// true gives the terrorist side and false the counter-terrorist side; GetSideNameShort
        /// keeps the same mapping with T and CT.
        /// </summary>
        public static string GetSideName(bool isTerrorist)
        {
            if (isTerrorist)
                return "Terrorist";
            else
                return "Counter Terrorist";
        }

        public static string GetSideNameShort(bool isTerrorist)
        {
            if (isTerrorist)
                return "T";
            else
                return "CT";
        }

        public static string GetApplicationName()
        {
            return "E-Sports Saga";
        }

        /// <summary>
        /// Built from GetApplicationName so the plain and bold forms stay in step.
        /// </summary>
        public static string GetFormattedApplicationName()
        {
            return string.Format("[b]{0}[/b]", GetApplicationName());
        }
    }
}
