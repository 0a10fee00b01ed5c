namespace TELVILIO
{
    /// <summary>
    /// Round state of a synced match, as the match server reports it when a dropped player
    /// rejoins ("MatchState", by number or by name).
    /// </summary>
    public enum EnumMatchSyncState
    {
        NONE = 0,
        ROUND_STARTED = 1,
        ROUND_ENDED = 2,
    }
}
