namespace TELVILIO
{
    /// <summary>
    /// Where a "new" marker shows on the home screen, and the kinds of item that raise one.
    /// </summary>
    public static class EnumNotification
    {
        public enum Location
        {
            Tactic,
            Member,
            Shop,
            Warehouse,
            Furnish,
            Option,
            Others,
        }

        public enum Item
        {
            Weapon,
            Card,
            ShopItem,
            ShopFurniture,
            Player,
            Skin,
            Apparel,
        }
    }
}
