namespace GALNOTIA.Common.Enums
{
    public enum BrokerTradeStatus
    {
        /// <summary>
        /// First member, so it is the default (0) of a status never set.
        /// </summary>
        Unknown,
        Ok,
        TradeDisabled
    }
}
