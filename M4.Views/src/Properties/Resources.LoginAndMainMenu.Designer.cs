namespace GALNOTIA.Views.Properties {
    public partial class Resources {
        
        public static string LWV_LBL_GoodTill {
            get {
                return ResourceManager.GetString("LWV_LBL_GoodTill", LookupCulture);
            }
        }
        
        public static string LWV_LBL_InputBy {
            get {
                return ResourceManager.GetString("LWV_LBL_InputBy", LookupCulture);
            }
        }
        
        public static string LWV_LBL_LotSize {
            get {
                return ResourceManager.GetString("LWV_LBL_LotSize", LookupCulture);
            }
        }
        
        public static string LWV_LBL_OrderType {
            get {
                return ResourceManager.GetString("LWV_LBL_OrderType", LookupCulture);
            }
        }
        
        public static string LWV_LBL_Pips {
            get {
                return ResourceManager.GetString("LWV_LBL_Pips", LookupCulture);
            }
        }
        
        public static string LWV_LBL_Price {
            get {
                return ResourceManager.GetString("LWV_LBL_Price", LookupCulture);
            }
        }
        
        public static string LWV_LBL_ProfitLoss {
            get {
                return ResourceManager.GetString("LWV_LBL_ProfitLoss", LookupCulture);
            }
        }
        
        public static string LWV_LBL_ProjectPL {
            get {
                return ResourceManager.GetString("LWV_LBL_ProjectPL", LookupCulture);
            }
        }
        
        public static string LWV_LBL_Range {
            get {
                return ResourceManager.GetString("LWV_LBL_Range", LookupCulture);
            }
        }
        
        public static string LWV_LBL_Ticket {
            get {
                return ResourceManager.GetString("LWV_LBL_Ticket", LookupCulture);
            }
        }
        
        public static string LWV_LBL_TrailingStopPips {
            get {
                return ResourceManager.GetString("LWV_LBL_TrailingStopPips", LookupCulture);
            }
        }
        
        public static string MAINV_BTN_Calculator {
            get {
                return ResourceManager.GetString("MAINV_BTN_Calculator", LookupCulture);
            }
        }
        
        public static string MAINV_BTN_Chart {
            get {
                return ResourceManager.GetString("MAINV_BTN_Chart", LookupCulture);
            }
        }
        
        public static string MAINV_BTN_EntryOrder {
            get {
                return ResourceManager.GetString("MAINV_BTN_EntryOrder", LookupCulture);
            }
        }
        
        public static string MAINV_BTN_Liquidation {
            get {
                return ResourceManager.GetString("MAINV_BTN_Liquidation", LookupCulture);
            }
        }
        
        public static string MAINV_BTN_LiquidationOrder {
            get {
                return ResourceManager.GetString("MAINV_BTN_LiquidationOrder", LookupCulture);
            }
        }
        
        public static string MAINV_BTN_MarketOrder {
            get {
                return ResourceManager.GetString("MAINV_BTN_MarketOrder", LookupCulture);
            }
        }
        
        public static string MAINV_BTN_Statement {
            get {
                return ResourceManager.GetString("MAINV_BTN_Statement", LookupCulture);
            }
        }
        
        public static string MAINV_LBL_Account {
            get {
                return ResourceManager.GetString("MAINV_LBL_Account", LookupCulture);
            }
        }
        
        public static string MAINV_LBL_AcctBalance {
            get {
                return ResourceManager.GetString("MAINV_LBL_AcctBalance", LookupCulture);
            }
        }
        
        public static string MAINV_LBL_AcctCallMargin {
            get {
                return ResourceManager.GetString("MAINV_LBL_AcctCallMargin", LookupCulture);
            }
        }
        
        public static string MAINV_LBL_AcctCredit {
            get {
                return ResourceManager.GetString("MAINV_LBL_AcctCredit", LookupCulture);
            }
        }
        
        public static string MAINV_LBL_AcctCurrency {
            get {
                return ResourceManager.GetString("MAINV_LBL_AcctCurrency", LookupCulture);
            }
        }
        
        public static string MAINV_LBL_AcctEquity {
            get {
                return ResourceManager.GetString("MAINV_LBL_AcctEquity", LookupCulture);
            }
        }
        
        public static string MAINV_LBL_AcctFloatingPL {
            get {
                return ResourceManager.GetString("MAINV_LBL_AcctFloatingPL", LookupCulture);
            }
        }
        
        public static string MAINV_LBL_AcctFreeLot {
            get {
                return ResourceManager.GetString("MAINV_LBL_AcctFreeLot", LookupCulture);
            }
        }
        
        public static string MAINV_LBL_AcctNonTradCredit {
            get {
                return ResourceManager.GetString("MAINV_LBL_AcctNonTradCredit", LookupCulture);
            }
        }
        
        public static string MAINV_LBL_AcctNonTradMargin {
            get {
                return ResourceManager.GetString("MAINV_LBL_AcctNonTradMargin", LookupCulture);
            }
        }
        
        public static string MAINV_LBL_AcctRealizedPL {
            get {
                return ResourceManager.GetString("MAINV_LBL_AcctRealizedPL", LookupCulture);
            }
        }
        
        public static string MAINV_LBL_AcctTradMargin {
            get {
                return ResourceManager.GetString("MAINV_LBL_AcctTradMargin", LookupCulture);
            }
        }
        
        public static string MAINV_LBL_AcctUsableMargin {
            get {
                return ResourceManager.GetString("MAINV_LBL_AcctUsableMargin", LookupCulture);
            }
        }
        
        public static string MAINV_LBL_AcctUsableMargin2 {
            get {
                return ResourceManager.GetString("MAINV_LBL_AcctUsableMargin2", LookupCulture);
            }
        }
        
        public static string MAINV_LBL_AcctUsedMargin {
            get {
                return ResourceManager.GetString("MAINV_LBL_AcctUsedMargin", LookupCulture);
            }
        }
        
        public static string MAINV_LBL_ConnectionStatus {
            get {
                return ResourceManager.GetString("MAINV_LBL_ConnectionStatus", LookupCulture);
            }
        }
        
        public static string MAINV_LBL_ExposureLimit {
            get {
                return ResourceManager.GetString("MAINV_LBL_ExposureLimit", LookupCulture);
            }
        }
        
        public static string MAINV_LBL_OperateMargin {
            get {
                return ResourceManager.GetString("MAINV_LBL_OperateMargin", LookupCulture);
            }
        }
        
        public static string MAINV_LBL_RiskLevel {
            get {
                return ResourceManager.GetString("MAINV_LBL_RiskLevel", LookupCulture);
            }
        }
        
        public static string MAINV_LBL_ScreenIsLocked {
            get {
                return ResourceManager.GetString("MAINV_LBL_ScreenIsLocked", LookupCulture);
            }
        }
        
        public static string MAINV_LBL_ServerTime {
            get {
                return ResourceManager.GetString("MAINV_LBL_ServerTime", LookupCulture);
            }
        }
        
        public static string MAINV_LBL_SlideToUnlock {
            get {
                return ResourceManager.GetString("MAINV_LBL_SlideToUnlock", LookupCulture);
            }
        }
        
        public static string MAINV_LBL_TradeDate {
            get {
                return ResourceManager.GetString("MAINV_LBL_TradeDate", LookupCulture);
            }
        }
        
        public static string MAINV_MNU_About {
            get {
                return ResourceManager.GetString("MAINV_MNU_About", LookupCulture);
            }
        }
        
        public static string MAINV_MNU_Account {
            get {
                return ResourceManager.GetString("MAINV_MNU_Account", LookupCulture);
            }
        }
        
        public static string MAINV_MNU_AddIndicator {
            get {
                return ResourceManager.GetString("MAINV_MNU_AddIndicator", LookupCulture);
            }
        }
        
        public static string MAINV_MNU_Announcement {
            get {
                return ResourceManager.GetString("MAINV_MNU_Announcement", LookupCulture);
            }
        }
        
        public static string MAINV_MNU_ArrowDown {
            get {
                return ResourceManager.GetString("MAINV_MNU_ArrowDown", LookupCulture);
            }
        }
        
        public static string MAINV_MNU_ArrowUp {
            get {
                return ResourceManager.GetString("MAINV_MNU_ArrowUp", LookupCulture);
            }
        }
        
        public static string MAINV_MNU_BuySymbol {
            get {
                return ResourceManager.GetString("MAINV_MNU_BuySymbol", LookupCulture);
            }
        }
        
        public static string MAINV_MNU_Calculator {
            get {
                return ResourceManager.GetString("MAINV_MNU_Calculator", LookupCulture);
            }
        }
        
        public static string MAINV_MNU_CancelledOrder {
            get {
                return ResourceManager.GetString("MAINV_MNU_CancelledOrder", LookupCulture);
            }
        }
        
        public static string MAINV_MNU_ChangeColorTheme {
            get {
                return ResourceManager.GetString("MAINV_MNU_ChangeColorTheme", LookupCulture);
            }
        }
        
        public static string MAINV_MNU_ChangeDefaultSettings {
            get {
                return ResourceManager.GetString("MAINV_MNU_ChangeDefaultSettings", LookupCulture);
            }
        }
        
        public static string MAINV_MNU_ChangePassword {
            get {
                return ResourceManager.GetString("MAINV_MNU_ChangePassword", LookupCulture);
            }
        }
        
        public static string MAINV_MNU_ChangePriceTheme {
            get {
                return ResourceManager.GetString("MAINV_MNU_ChangePriceTheme", LookupCulture);
            }
        }
        
        public static string MAINV_MNU_ChangeTheme {
            get {
                return ResourceManager.GetString("MAINV_MNU_ChangeTheme", LookupCulture);
            }
        }
        
        public static string MAINV_MNU_ChangeWatchList {
            get {
                return ResourceManager.GetString("MAINV_MNU_ChangeWatchList", LookupCulture);
            }
        }
        
        public static string MAINV_MNU_Channels {
            get {
                return ResourceManager.GetString("MAINV_MNU_Channels", LookupCulture);
            }
        }
        
        public static string MAINV_MNU_ChannelsChannel {
            get {
                return ResourceManager.GetString("MAINV_MNU_ChannelsChannel", LookupCulture);
            }
        }
        
        public static string MAINV_MNU_ChannelsRaffRegression {
            get {
                return ResourceManager.GetString("MAINV_MNU_ChannelsRaffRegression", LookupCulture);
            }
        }
        
        public static string MAINV_MNU_Chart {
            get {
                return ResourceManager.GetString("MAINV_MNU_Chart", LookupCulture);
            }
        }
        
        public static string MAINV_MNU_ChartObjectsList {
            get {
                return ResourceManager.GetString("MAINV_MNU_ChartObjectsList", LookupCulture);
            }
        }
        
        public static string MAINV_MNU_ChartReset {
            get {
                return ResourceManager.GetString("MAINV_MNU_ChartReset", LookupCulture);
            }
        }
        
        public static string MAINV_MNU_ChartSettings {
            get {
                return ResourceManager.GetString("MAINV_MNU_ChartSettings", LookupCulture);
            }
        }
        
        public static string MAINV_MNU_ChartSettingsNew {
            get {
                return ResourceManager.GetString("MAINV_MNU_ChartSettingsNew", LookupCulture);
            }
        }
        
        public static string MAINV_MNU_ChartStyle_Settings {
            get {
                return ResourceManager.GetString("MAINV_MNU_ChartStyle_Settings", LookupCulture);
            }
        }
        
        public static string MAINV_MNU_Deposit {
            get {
                return ResourceManager.GetString("MAINV_MNU_Deposit", LookupCulture);
            }
        }
        
        public static string MAINV_MNU_Disclaimers {
            get {
                return ResourceManager.GetString("MAINV_MNU_Disclaimers", LookupCulture);
            }
        }
        
        public static string MAINV_MNU_ExecutedEntryOrders {
            get {
                return ResourceManager.GetString("MAINV_MNU_ExecutedEntryOrders", LookupCulture);
            }
        }
        
        public static string MAINV_MNU_Exit {
            get {
                return ResourceManager.GetString("MAINV_MNU_Exit", LookupCulture);
            }
        }
        
        public static string MAINV_MNU_Fibonacci {
            get {
                return ResourceManager.GetString("MAINV_MNU_Fibonacci", LookupCulture);
            }
        }
        
        public static string MAINV_MNU_FibonacciArcs {
            get {
                return ResourceManager.GetString("MAINV_MNU_FibonacciArcs", LookupCulture);
            }
        }
        
        public static string MAINV_MNU_FibonacciFan {
            get {
                return ResourceManager.GetString("MAINV_MNU_FibonacciFan", LookupCulture);
            }
        }
        
        public static string MAINV_MNU_FibonacciRetracements {
            get {
                return ResourceManager.GetString("MAINV_MNU_FibonacciRetracements", LookupCulture);
            }
        }
        
        public static string MAINV_MNU_FibonacciTimeZones {
            get {
                return ResourceManager.GetString("MAINV_MNU_FibonacciTimeZones", LookupCulture);
            }
        }
        
        public static string MAINV_MNU_FONT_SIZE {
            get {
                return ResourceManager.GetString("MAINV_MNU_FONT_SIZE", LookupCulture);
            }
        }
        
        public static string MAINV_MNU_GannFan {
            get {
                return ResourceManager.GetString("MAINV_MNU_GannFan", LookupCulture);
            }
        }
        
        public static string MAINV_MNU_Grid {
            get {
                return ResourceManager.GetString("MAINV_MNU_Grid", LookupCulture);
            }
        }
        
        public static string MAINV_MNU_GridShowXGrid {
            get {
                return ResourceManager.GetString("MAINV_MNU_GridShowXGrid", LookupCulture);
            }
        }
        
        public static string MAINV_MNU_GridShowYGrid {
            get {
                return ResourceManager.GetString("MAINV_MNU_GridShowYGrid", LookupCulture);
            }
        }
        
        public static string MAINV_MNU_Help {
            get {
                return ResourceManager.GetString("MAINV_MNU_Help", LookupCulture);
            }
        }
        
        public static string MAINV_MNU_Indicators {
            get {
                return ResourceManager.GetString("MAINV_MNU_Indicators", LookupCulture);
            }
        }
        
        public static string MAINV_MNU_IndicatorsList {
            get {
                return ResourceManager.GetString("MAINV_MNU_IndicatorsList", LookupCulture);
            }
        }
        
        public static string MAINV_MNU_Information {
            get {
                return ResourceManager.GetString("MAINV_MNU_Information", LookupCulture);
            }
        }
    }
}
