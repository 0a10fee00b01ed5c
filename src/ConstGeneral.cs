namespace TELVILIO
{
    /// <summary>
    /// Kelas ini berisi konstanta untuk informasi general. Seperti tipe map dan tipe gacha shop.
    /// </summary>
    public class ConstGeneral
    {
        /// <summary>
        /// These values are the map and gacha keys. The Night and Sunset maps add "N" or "S" to the
        /// base name.
        /// </summary>
        public const string MapDust2 = "DeDust";
        public const string MapDeathmatch = "DeathMatch";

        public const string MapDust2Night = "DeDustN";
        public const string MapDeathmatchNight = "DeathMatchN";
        public const string MapDeathmatchSunset = "DeathMatchS";


        public const string ShopGachaLocalSingle = "LocalSingle";
        public const string ShopGachaPremiumSingle = "PremiumSingle";
        public const string ShopGachaPremiumMulti = "PremiumMulti";
    }
}
