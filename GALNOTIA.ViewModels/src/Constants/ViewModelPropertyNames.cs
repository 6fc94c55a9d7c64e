namespace GALNOTIA.ViewModels
{
    /// <summary>
    /// Names of view model properties raised through OnPropertyChanged.
    /// </summary>
    public static class ViewModelPropertyNames
    {
        public const string Title = "Title";
        public const string Message = "Message";
        public const string DisplayCancelButton = "DisplayCancelButton";
        public const string IsDataLoading = "IsDataLoading";
    }

    /// <summary>
    /// Property names raised by the open positions panel, and the liquidation method of the
    /// stop/limit (OCO) orders that protect a position.
    /// </summary>
    public static class Constants
    {
        public const string FX_LIQUIDATION_METHOD_STOP_LIMIT = "3";
        public const string TotalProfitPropertyName = "TotalProfit";
        public const string TotalCommissionPropertyName = "TotalCommission";
        public const string TotalUsedMarginPropertyName = "TotalUsedMargin";
    }

    /// <summary>
    /// Property names and the log text of the settings dialogs.
    /// </summary>
    public static class StringHelper
    {
        public const string PROP_NAME_SELECTED_THEME = "SelectedTheme";
        public const string PROP_NAME_IS_OK_BUTTON_ENABLED = "IsOkButtonEnabled";
        public const string PROP_NAME_POSITIVE_COUNTER = "PositiveCounter";
        public const string PROP_NAME_NEGATIVE_COUNTER = "NegativeCounter";
        public const string DEBUG_METHOD_CALLED = "Method called";
    }

    /// <summary>
    /// The values the single liquidation dialog keys its two order types by.
    /// </summary>
    public static class SingleLiquidationViewNames
    {
        public const string Text_OrderType_Market = "Market";
        public const string Text_OrderType_Entry = "Entry";
    }
}
