namespace TELVILIO
{
    /// <summary>
    /// Weapon classes, numbered with ConstWeapon's type codes.
    /// </summary>
    public enum EnumWeapon
    {
        Rifle = ConstWeapon.Rifle,
        Sniper = ConstWeapon.Sniper,
        SMG = ConstWeapon.SMG,
        Shotgun = ConstWeapon.Shotgun,
        Pistol = ConstWeapon.Pistol,
        Knife = ConstWeapon.Knife,
        Explosive = ConstWeapon.Explosive,
    }
}
