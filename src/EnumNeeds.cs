namespace TELVILIO
{
    /// <summary>
    /// The need a member goes to fill in the club house. Stamina and Synergy keep the numbers of
    /// ConstPlayerNeed.
    /// </summary>
    public enum EnumNeeds
    {
        Stamina = ConstPlayerNeed.Stamina,
        Synergy = ConstPlayerNeed.Synergy,
        Others,
    }
}
