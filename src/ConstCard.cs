/*
 * Card constants: team sides, card tiers, attribute and effect types, the default tactic's ID and
 * name, and a mapping from rarity number to text.
 */
namespace TELVILIO
{
    public class ConstCard
    {
        public const string TeamCT = "CT";
        public const string TeamTR = "TR";

        /// <summary>
        /// Tier names are separate from rarity text; GetRarityText never returns them.
        /// </summary>
        public const string RegularCard = "Regular";
        public const string SteelCard = "Steel";
        public const string GoldCard = "Gold";
        public const string DiamondCard = "Diamond";

        public const string AttrTypeStats = "Stats";
        public const string AttrTypeEffect = "Effect";
        public const string EffectArmor = "Armor";
        public const string EffectAmmo = "Bullets";
        public const string EffectDefusal = "Defuse";

        public const string TacticDefaultID = "T000001";
        public const string TacticDefaultName = "Free Roam";

        /// <summary>
        /// Rarity 1 to 5 maps Common through Legendary, so 3 gives Rare; 0, negatives or anything
        /// above 5 give an empty string.
        /// </summary>
        public static string GetRarityText(int rarity)
        {
            switch (rarity)
            {
                case 1:
                    return "Common";
                case 2:
                    return "Uncommon";
                case 3:
                    return "Rare";
                case 4:
                    return "Epic";
                case 5:
                    return "Legendary";
            }

            return string.Empty;
        }
    }
}
