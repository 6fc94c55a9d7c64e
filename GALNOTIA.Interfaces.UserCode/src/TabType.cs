namespace GALNOTIA.Interfaces.UserCode
{
    /// <summary>
    /// Kind of a docked panel; saved with the workspace and read back to rebuild the panel.
    /// </summary>
    public enum TabType
    {
        Other,
        Chart,
        MarketWatch,
        Journal,
        News,
        Announcement,
        Orders,
        ExecutedOrders,
        CancelledOrders,
        OpenPositions,
        OpenPositionsSummary,
        Liquidations,
        OutputWindow,
        WithdrawHistory,
        PriceAlertHistory,
        TradingActivity,
        NavData1,
        NavData2,
        NavData3,
        NavData4,
        Negotiation,
        OpenTrades
    }
}
