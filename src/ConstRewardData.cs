/*
 * Reward type strings, the fifteen-day reward tooltip table and the ranked chest indexes. The type
 * strings are matched exactly, and some differ from their constant names.
 */
namespace TELVILIO
{
    public class ConstRewardData
    {
        public const string GCash = "GCash";
        public const string Gems = "Gems";
        public const string BCoins = "BCoins";
        public const string Weapon = "Weapon";
        public const string TacticCard = "TacticCard";
        /// <summary>
        /// The value is "GHCostume", not "PellanoCostume".
        /// </summary>
        public const string PellanoCostume = "GHCostume";
        public const string MatchSkin = "MatchSkin";
        public const string Furniture = "Furniture";
        public const string TeamExp = "TeamExp";
        /// <summary>
        /// AllExp maps to "Exp", while TeamExp keeps its own name.
        /// </summary>
        public const string AllExp = "Exp";
        public const string Fans = "Fans";
        public const string Basic = "Basic";
        public const string RandomCard = "RandomCard";
        public const string Chest = "Chest";
        public const string Ticket = "Ticket";
        /// <summary>
        /// A 15 × 2 array: [i,0] is the reward name and [i,1] its tooltip, so GetLength(0) is 15
        /// and [14,0] is "Platinum Ticket". The Rainbow Chest text is two literals joined at
        /// compile time.
        /// </summary>
        public static string[,] FifteenDaysRewardTooltips = new string[,]
        {
            {
                "Duplicator",
                "Pellano object that can generate Gcash when used"
            },
            {
                "FAMAS",
                "Powerful and repairable Rifle weapon"
            },
            {
                "Epic Terrorist Card",
                "Trash Talk"
            },
            {
                "2500 Bcoins",
                "A huge sums of currency to buy weapon"
            },
            {
                "CT Jersey",
                "Trendy shirt for everyday use"
            },
            {
                "300 Gcash",
                "Extra sums of money to buy Pellano Objects"
            },
            {
                "Refined Chest",
                "A well-refined chest that contains Cards, Bcoins, and a Weapon (Guaranteed!)"
            },
            {
                "Snack Machine",
                "Pellano object that can generate Bcoins when used"
            },
            {
                "Legendary Counter Terrorist Card",
                "Fire in the Hole"
            },
            {
                "Hyper G-Headset",
                "Cool Gaming Headset for everyday use"
            },
            {
                "3500 Bcoins",
                "A huge sums of currency to level up your tactic card"
            },
            {
                "500 Gems",
                "Bonus Premium Currency"
            },
            {
                "500 Gcash",
                "Extra sums of money to furnish your Pellano"
            },
            {
                "Rainbow Chest",
                "The best quality among chests! "
                + "It contains lots of Bcoins, Cards, and a high quality Weapon (Guaranteed!)"
            },
            {
                "Platinum Ticket",
                "You can exchange this ticket at the Recruit menu to get a Platinum Player"
            }
        };

        /// <summary>
        /// Ranked chest indexes 0 to 4, five in all.
        /// </summary>
        public const int RankedChallengerChest = 0;
        public const int RankedWinStreakChest = 1;
        public const int RankedWinRoundChest = 2;
        public const int RankedKillChest = 3;
        public const int RankedContributionChest = 4;
    }
}
