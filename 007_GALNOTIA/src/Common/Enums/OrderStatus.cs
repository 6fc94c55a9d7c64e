namespace GALNOTIA.Common.Enums
{
    /// <summary>
    /// Client order status, one member for each status of FxServerOrder.OrderStatus.
    /// </summary>
    public enum OrderStatus
    {
        Unknown,
        Error,
        Pending,
        TakeUp,
        Rejected,
        Complete,
        PartialDeal,
        Cancelled,
        Cancelling,
        Received
    }
}
