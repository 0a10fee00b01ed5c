namespace TELVILIO
{
    /// <summary>
    /// Match emotes. The values run 0 to count-1 without gaps: the picker and the random pick
    /// cast indices to this enum, the sprite of value n is E{T|C} followed by n+1 in three
    /// digits, and the match server relays the number as it is.
    /// </summary>
    public enum EnumEmote
    {
        Emote1,
        Emote2,
        Emote3,
        Emote4,
        Emote5,
        Emote6,
    }
}
