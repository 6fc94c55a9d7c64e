namespace GALNOTIA.Common.Enums
{
    /// <summary>
    /// Side of an order or position; All is offered only in filter lists.
    /// </summary>
    public enum TradeSide
    {
        Unknown,
        Buy,
        Sell,
        All
    }
}
