namespace GALNOTIA.Common.Enums
{
    /// <summary>
    /// Client order type; Normal is the server's plain (non-entry) order read back.
    /// </summary>
    public enum TradeType
    {
        Unknown,
        Market,
        Limit,
        Stop,
        Normal,
        Cancel,
        MarketIfTouched,
        MarketIfTouchedMarketClose,
        OrderOCOEntry
    }
}
