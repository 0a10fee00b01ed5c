namespace TELVILIO
{
    /// <summary>
    /// State of the club house: not started, living (play) or furnishing (edit).
    /// </summary>
    public enum EnumPellano
    {
        Null,
        PlayMode,
        EditMode,
    }
}
