/*
 * Shop gacha configuration: a price, a free-pull cooldown and a list of pull entries.
 */
using System.Collections.Generic;

namespace TELVILIO
{
    public class ConfShopGacha
    {
        public BasePrice Price;
        public int FreeCooldown;
        public List<string> Pull;
    }
}
