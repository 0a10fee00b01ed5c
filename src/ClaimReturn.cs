/*
 * Carries two string-keyed dictionaries of weapons and furniture; the constructor leaves both
 * null.
 */
namespace TELVILIO
{
    using System.Collections.Generic;

    public class ClaimReturn
    {
        public Dictionary<string, UserInventoryData.InventoryWeapon> NewWeapon;
        public Dictionary<string, string> NewFurniture;
        public ClaimReturn()
        {
        }
    }
}
