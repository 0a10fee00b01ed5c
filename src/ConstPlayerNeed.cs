/*
 * Numbers the five player needs and turns a need name into that number. The numbers equal
 * ConstFurniture's resource indexes.
 */
namespace TELVILIO
{
    public class ConstPlayerNeed
    {
        public const int Stamina = 0;
        public const int Synergy = 1;
        public const int Exp = 2;
        public const int Cash = 3;
        public const int Coin = 4;
        public const int TotalNeed = 5;

        /// <summary>
        /// Matches need case-sensitively against ConstFurniture's resource strings, so "Cash"
        /// returns 3, while "cash", null or any other value logs an error and returns -1.
        /// </summary>
        public static int GetType(string need)
        {
            switch (need)
            {
                case ConstFurniture.StaminaString:
                    return Stamina;
                case ConstFurniture.SynergyString:
                    return Synergy;
                case ConstFurniture.ExpString:
                    return Exp;
                case ConstFurniture.CashString:
                    return Cash;
                case ConstFurniture.CoinString:
                    return Coin;
            }
            UnityEngine.Debug.LogError("need not recognize. " + need);

            // -1 is outside 0..TotalNeed-1, so callers must check it before using the result as an
            // index.
            return -1;
        }

    }
}
