namespace GALNOTIA.Views.Properties {
    public partial class Resources {
        
        public static string LWV_LBL_GoodTill {
            get {
                return ResourceManager.GetString("LWV_LBL_GoodTill", TfOBkB0dhv);
            }
        }
        
        public static string LWV_LBL_InputBy {
            get {
                return ResourceManager.GetString("LWV_LBL_InputBy", TfOBkB0dhv);
            }
        }
        
        public static string LWV_LBL_LotSize {
            get {
                return ResourceManager.GetString("LWV_LBL_LotSize", TfOBkB0dhv);
            }
        }
        
        public static string LWV_LBL_OrderType {
            get {
                return ResourceManager.GetString("LWV_LBL_OrderType", TfOBkB0dhv);
            }
        }
        
        public static string LWV_LBL_Pips {
            get {
                return ResourceManager.GetString("LWV_LBL_Pips", TfOBkB0dhv);
            }
        }
        
        public static string LWV_LBL_Price {
            get {
                return ResourceManager.GetString("LWV_LBL_Price", TfOBkB0dhv);
            }
        }
        
        public static string LWV_LBL_ProfitLoss {
            get {
                return ResourceManager.GetString("LWV_LBL_ProfitLoss", TfOBkB0dhv);
            }
        }
        
        public static string LWV_LBL_ProjectPL {
            get {
                return ResourceManager.GetString("LWV_LBL_ProjectPL", TfOBkB0dhv);
            }
        }
        
        public static string LWV_LBL_Range {
            get {
                return ResourceManager.GetString("LWV_LBL_Range", TfOBkB0dhv);
            }
        }
        
        public static string LWV_LBL_Ticket {
            get {
                return ResourceManager.GetString("LWV_LBL_Ticket", TfOBkB0dhv);
            }
        }
        
        public static string LWV_LBL_TrailingStopPips {
            get {
                return ResourceManager.GetString("LWV_LBL_TrailingStopPips", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_BTN_Calculator {
            get {
                return ResourceManager.GetString("MAINV_BTN_Calculator", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_BTN_Chart {
            get {
                return ResourceManager.GetString("MAINV_BTN_Chart", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_BTN_EntryOrder {
            get {
                return ResourceManager.GetString("MAINV_BTN_EntryOrder", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_BTN_Liquidation {
            get {
                return ResourceManager.GetString("MAINV_BTN_Liquidation", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_BTN_LiquidationOrder {
            get {
                return ResourceManager.GetString("MAINV_BTN_LiquidationOrder", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_BTN_MarketOrder {
            get {
                return ResourceManager.GetString("MAINV_BTN_MarketOrder", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_BTN_Statement {
            get {
                return ResourceManager.GetString("MAINV_BTN_Statement", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_LBL_Account {
            get {
                return ResourceManager.GetString("MAINV_LBL_Account", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_LBL_AcctBalance {
            get {
                return ResourceManager.GetString("MAINV_LBL_AcctBalance", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_LBL_AcctCallMargin {
            get {
                return ResourceManager.GetString("MAINV_LBL_AcctCallMargin", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_LBL_AcctCredit {
            get {
                return ResourceManager.GetString("MAINV_LBL_AcctCredit", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_LBL_AcctCurrency {
            get {
                return ResourceManager.GetString("MAINV_LBL_AcctCurrency", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_LBL_AcctEquity {
            get {
                return ResourceManager.GetString("MAINV_LBL_AcctEquity", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_LBL_AcctFloatingPL {
            get {
                return ResourceManager.GetString("MAINV_LBL_AcctFloatingPL", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_LBL_AcctFreeLot {
            get {
                return ResourceManager.GetString("MAINV_LBL_AcctFreeLot", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_LBL_AcctNonTradCredit {
            get {
                return ResourceManager.GetString("MAINV_LBL_AcctNonTradCredit", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_LBL_AcctNonTradMargin {
            get {
                return ResourceManager.GetString("MAINV_LBL_AcctNonTradMargin", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_LBL_AcctRealizedPL {
            get {
                return ResourceManager.GetString("MAINV_LBL_AcctRealizedPL", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_LBL_AcctTradMargin {
            get {
                return ResourceManager.GetString("MAINV_LBL_AcctTradMargin", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_LBL_AcctUsableMargin {
            get {
                return ResourceManager.GetString("MAINV_LBL_AcctUsableMargin", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_LBL_AcctUsableMargin2 {
            get {
                return ResourceManager.GetString("MAINV_LBL_AcctUsableMargin2", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_LBL_AcctUsedMargin {
            get {
                return ResourceManager.GetString("MAINV_LBL_AcctUsedMargin", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_LBL_ConnectionStatus {
            get {
                return ResourceManager.GetString("MAINV_LBL_ConnectionStatus", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_LBL_ExposureLimit {
            get {
                return ResourceManager.GetString("MAINV_LBL_ExposureLimit", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_LBL_OperateMargin {
            get {
                return ResourceManager.GetString("MAINV_LBL_OperateMargin", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_LBL_RiskLevel {
            get {
                return ResourceManager.GetString("MAINV_LBL_RiskLevel", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_LBL_ScreenIsLocked {
            get {
                return ResourceManager.GetString("MAINV_LBL_ScreenIsLocked", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_LBL_ServerTime {
            get {
                return ResourceManager.GetString("MAINV_LBL_ServerTime", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_LBL_SlideToUnlock {
            get {
                return ResourceManager.GetString("MAINV_LBL_SlideToUnlock", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_LBL_TradeDate {
            get {
                return ResourceManager.GetString("MAINV_LBL_TradeDate", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_MNU_About {
            get {
                return ResourceManager.GetString("MAINV_MNU_About", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_MNU_Account {
            get {
                return ResourceManager.GetString("MAINV_MNU_Account", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_MNU_AddIndicator {
            get {
                return ResourceManager.GetString("MAINV_MNU_AddIndicator", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_MNU_Announcement {
            get {
                return ResourceManager.GetString("MAINV_MNU_Announcement", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_MNU_ArrowDown {
            get {
                return ResourceManager.GetString("MAINV_MNU_ArrowDown", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_MNU_ArrowUp {
            get {
                return ResourceManager.GetString("MAINV_MNU_ArrowUp", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_MNU_BuySymbol {
            get {
                return ResourceManager.GetString("MAINV_MNU_BuySymbol", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_MNU_Calculator {
            get {
                return ResourceManager.GetString("MAINV_MNU_Calculator", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_MNU_CancelledOrder {
            get {
                return ResourceManager.GetString("MAINV_MNU_CancelledOrder", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_MNU_ChangeColorTheme {
            get {
                return ResourceManager.GetString("MAINV_MNU_ChangeColorTheme", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_MNU_ChangeDefaultSettings {
            get {
                return ResourceManager.GetString("MAINV_MNU_ChangeDefaultSettings", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_MNU_ChangePassword {
            get {
                return ResourceManager.GetString("MAINV_MNU_ChangePassword", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_MNU_ChangePriceTheme {
            get {
                return ResourceManager.GetString("MAINV_MNU_ChangePriceTheme", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_MNU_ChangeTheme {
            get {
                return ResourceManager.GetString("MAINV_MNU_ChangeTheme", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_MNU_ChangeWatchList {
            get {
                return ResourceManager.GetString("MAINV_MNU_ChangeWatchList", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_MNU_Channels {
            get {
                return ResourceManager.GetString("MAINV_MNU_Channels", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_MNU_ChannelsChannel {
            get {
                return ResourceManager.GetString("MAINV_MNU_ChannelsChannel", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_MNU_ChannelsRaffRegression {
            get {
                return ResourceManager.GetString("MAINV_MNU_ChannelsRaffRegression", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_MNU_Chart {
            get {
                return ResourceManager.GetString("MAINV_MNU_Chart", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_MNU_ChartObjectsList {
            get {
                return ResourceManager.GetString("MAINV_MNU_ChartObjectsList", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_MNU_ChartReset {
            get {
                return ResourceManager.GetString("MAINV_MNU_ChartReset", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_MNU_ChartSettings {
            get {
                return ResourceManager.GetString("MAINV_MNU_ChartSettings", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_MNU_ChartSettingsNew {
            get {
                return ResourceManager.GetString("MAINV_MNU_ChartSettingsNew", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_MNU_ChartStyle_Settings {
            get {
                return ResourceManager.GetString("MAINV_MNU_ChartStyle_Settings", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_MNU_Deposit {
            get {
                return ResourceManager.GetString("MAINV_MNU_Deposit", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_MNU_Disclaimers {
            get {
                return ResourceManager.GetString("MAINV_MNU_Disclaimers", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_MNU_ExecutedEntryOrders {
            get {
                return ResourceManager.GetString("MAINV_MNU_ExecutedEntryOrders", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_MNU_Exit {
            get {
                return ResourceManager.GetString("MAINV_MNU_Exit", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_MNU_Fibonacci {
            get {
                return ResourceManager.GetString("MAINV_MNU_Fibonacci", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_MNU_FibonacciArcs {
            get {
                return ResourceManager.GetString("MAINV_MNU_FibonacciArcs", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_MNU_FibonacciFan {
            get {
                return ResourceManager.GetString("MAINV_MNU_FibonacciFan", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_MNU_FibonacciRetracements {
            get {
                return ResourceManager.GetString("MAINV_MNU_FibonacciRetracements", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_MNU_FibonacciTimeZones {
            get {
                return ResourceManager.GetString("MAINV_MNU_FibonacciTimeZones", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_MNU_FONT_SIZE {
            get {
                return ResourceManager.GetString("MAINV_MNU_FONT_SIZE", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_MNU_GannFan {
            get {
                return ResourceManager.GetString("MAINV_MNU_GannFan", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_MNU_Grid {
            get {
                return ResourceManager.GetString("MAINV_MNU_Grid", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_MNU_GridShowXGrid {
            get {
                return ResourceManager.GetString("MAINV_MNU_GridShowXGrid", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_MNU_GridShowYGrid {
            get {
                return ResourceManager.GetString("MAINV_MNU_GridShowYGrid", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_MNU_Help {
            get {
                return ResourceManager.GetString("MAINV_MNU_Help", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_MNU_Indicators {
            get {
                return ResourceManager.GetString("MAINV_MNU_Indicators", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_MNU_IndicatorsList {
            get {
                return ResourceManager.GetString("MAINV_MNU_IndicatorsList", TfOBkB0dhv);
            }
        }
        
        public static string MAINV_MNU_Information {
            get {
                return ResourceManager.GetString("MAINV_MNU_Information", TfOBkB0dhv);
            }
        }
    }
}
