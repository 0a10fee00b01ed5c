/*
 * Player card ids by rarity tier, the tier names, and two role tables. The ids follow "P" + tier
 * digit + index: 1xx Ordinary, 2xx Bronze, 3xx Silver, 4xx Gold, 5xx Platinum and 601 God. Role
 * ids are private constants exposed only as the keys of PlayerRoleDict and PlayerRoleInfo.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
    public class ConstPlayer
    {
        /// <summary>
        /// For example, Gold2 is P402: tier 4, second card.
        /// </summary>
        public const string Ordinary1 = "P101";
        public const string Ordinary2 = "P102";
        public const string Ordinary3 = "P103";

        public const string Bronze = "P201";
        public const string Bronze2 = "P202";
        public const string Bronze3 = "P203";

        public const string Silver1 = "P301";
        public const string Silver2 = "P302";
        public const string Silver3 = "P303";

        public const string Gold1 = "P401";
        public const string Gold2 = "P402";
        public const string Gold3 = "P403";

        public const string Platinum1 = "P501";
        public const string Platinum2 = "P502";
        public const string Platinum3 = "P503";

        public const string God = "P601";


        /// <summary>
        /// Mission placeholder code, outside the tier numbering.
        /// </summary>
        public const string Mission = "PMIS";

        public const string OrdinaryClass = "Ordinary";
        public const string BronzeClass = "Bronze";
        public const string SilverClass = "Silver";
        public const string GoldClass = "Gold";
        public const string PlatinumClass = "Platinum";
        public const string GodClass = "God";

        /// <summary>
        /// Private, so callers reach roles only through the dictionaries' keys.
        /// </summary>
        private const string FraggerRole = "Fragger";
        private const string LurkerRole = "Lurker";
        private const string AWPRole = "AWPer";
        private const string SupportRole = "Support";
        private const string CaptainRole = "Captain";
        private const string AllRoundRole = "AllRounder";

        /// <summary>
        /// Maps role id to display name; the two are the same text except that "AllRounder" is
        /// shown as "All Rounder".
        /// </summary>
        public static Dictionary<string, string> PlayerRoleDict = new Dictionary<string, string>{
            { FraggerRole, FraggerRole},
            { LurkerRole, LurkerRole },
            { AWPRole, AWPRole },
            { SupportRole, SupportRole },
            { CaptainRole, CaptainRole },
            { AllRoundRole, "All Rounder" }
        };

        /// <summary>
        /// Same six keys as PlayerRoleDict, each mapped to a one-line description.
        /// </summary>
        public static Dictionary<string, string> PlayerRoleInfo = new Dictionary<string, string>{
            { FraggerRole, "The frontline of the squad that act as the path opener." },
            { LurkerRole, "A solo wondering role that takes down enemy on sight." },
            { AWPRole, "The deadly long-ranged sharpshooter of the squad." },
            { SupportRole, "A crucial factor in the team, may save others from certain threats." },
            { CaptainRole, "A role with the potential of leading the squad to total victory." },
            { AllRoundRole, "Have decent stats and able to use variety of weapons." }
        };

    }
}
