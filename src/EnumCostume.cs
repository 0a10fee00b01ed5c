namespace TELVILIO
{
    /// <summary>
    /// Costume slots: the two match skins (one per side) and the four club house slots. The
    /// club house values are ConstCostume's slot ids 1 to 4, so a slot and its id share a number.
    /// </summary>
    public enum EnumCostume
    {
        MatchCT = 0,
        PellanoHead = ConstCostume.PellanoHead,
        PellanoTorso = ConstCostume.PellanoTorso,
        PellanoBottom = ConstCostume.PellanoBottom,
        PellanoFootwear = ConstCostume.PellanoFootwear,
        MatchTero = 5,
        /// <summary>
        /// A costume worn across two slots; the figure puts it on with extra index 1.
        /// </summary>
        Joint = 6,
    }
}
