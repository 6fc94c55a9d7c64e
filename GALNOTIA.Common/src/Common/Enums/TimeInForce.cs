namespace GALNOTIA.Common.Enums
{
    /// <summary>
    /// How long an entry order stays: the trade day, the current week, or until cancelled.
    /// </summary>
    public enum TimeInForce
    {
        Unknown,
        Day,
        Week,
        GTC
    }
}
