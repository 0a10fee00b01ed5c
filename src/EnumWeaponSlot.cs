namespace TELVILIO
{
    /// <summary>
    /// The five weapon slots of a seat, in the order of ConstWeapon's slot indices.
    /// </summary>
    public enum EnumWeaponSlot
    {
        PrimaryWeapon = ConstWeapon.IndexMain,
        SecondaryWeapon = ConstWeapon.IndexSecondary,
        MeleeWeapon = ConstWeapon.IndexKnife,
        ExplosiveWeapon = ConstWeapon.IndexExplosive1,
        ExplosiveWeapon2 = ConstWeapon.IndexExplosive2,
    }
}
