namespace TELVILIO
{
    /// <summary>
    /// The two item tabs shared by the shop and the warehouse.
    /// </summary>
    public enum EnumShop
    {
        Weapon,
        Skin,
    }
}
