/*
 * Holds the rewards returned from one grant, along with any new weapons and furniture.
 */
using System.Collections.Generic;

namespace TELVILIO {
    public class RewardReturnData {
        public List<BaseReward> ItemReward;
        public Dictionary<string, UserInventoryData.InventoryWeapon> NewWeapon;
        public Dictionary<string, string> NewFurniture;
    }
}
