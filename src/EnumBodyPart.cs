namespace TELVILIO
{
    /// <summary>
    /// Parts of the club house figure that are not costumes.
    /// </summary>
    public enum EnumBodyPart
    {
        Face,
        Hair,
    }
}
