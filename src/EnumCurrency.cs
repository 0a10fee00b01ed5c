namespace TELVILIO
{
    /// <summary>
    /// The three currencies of ItemPrice. The server codes are mapped in code where they are sent,
    /// so these numbers stay on the client.
    /// </summary>
    public enum EnumCurrency
    {
        GCash,
        BCoins,
        Gems,
    }
}
