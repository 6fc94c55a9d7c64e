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
        Received,

        // Statuses the order views test for that the dealing server never reports.
        LIMIT,
        STOP,
        PARTIALLY_CANCELLED,
        FORCED_TRIGGER,

        // Statuses the chart tests for that the dealing server never reports.
        Questioned,
        Working,
        ModifyAccepted,
        BenefittedMovedSL,
        BenefittedMovedTP,
        Accepted,
        Liquidated,
        WaitingSubmit,
        PendingSubmit,
        PreSubmitted,
        Submitted,
        Expired,
        Locked
    }
}
