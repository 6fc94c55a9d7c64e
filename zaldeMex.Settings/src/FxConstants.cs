/*
 * Holds the client's fixed settings as static read-only properties: ports, timeouts, countdowns,
 * feature switches, font lists, help and account menu setups, culture names and property-change
 * names. Most properties wrap a private static field and return it. Many fields are nullable, and
 * their getters supply a fallback with ??. Nothing in the class writes to a field after its
 * initializer, so callers get the initializer, not the fallback. GetPlatformName and
 * GetCompanyName pick one of four per-language properties from a culture's name, and the
 * non-English properties fall back to the English one. Getters that return arrays hand out the
 * same shared array on every call.
 */
using System;
using System.Globalization;
using FxServerAdapter;
using zaldeMex.Languages;

namespace zaldeMex.Settings {
    /// <summary>
    /// A static, non-partial class, so its private fields can be reached only through the members
    /// declared here; no code can assign them from outside.
    /// </summary>
    public static class FxConstants {
        #region Integer constants

        /// <summary>
        /// Nullable backing field. The getter yields 500 whether the field holds 500 or null, so
        /// this setting is 500 either way.
        /// </summary>
        private static int? priceColorResetTime = 500;
        public static int PRICE_COLOR_RESET_TIME {
            get {
                return priceColorResetTime ?? 500;
            }
        }

        /// <summary>
        /// Initialized to 20408, with 15000 as the fallback. The fallback is reached only if the
        /// field is null, and no code in the class sets it to null, so callers get 20408.
        /// </summary>
        private static int? fxServerPort = 20408;
        public static int FxServerPort {
            get {
                return fxServerPort ?? 15000;
            }
        }

        /// <summary>
        /// Initialized to 0, not null. Because ?? tests only for null, the getter returns 0 and
        /// never the fallback of 60. Any caller that treats this as a countdown gets zero.
        /// </summary>
        private static int? orderCountDown = 0;
        public static int OrderCountDown {
            get {
                return orderCountDown ?? 60;
            }
        }
        
        /// <summary>
        /// Same pattern as orderCountDown: 0 is a value, so the fallback of 60 is not used and
        /// LiquidationCountDown returns 0.
        /// </summary>
        private static int? liquidationCountDown = 0;
        public static int LiquidationCountDown {
            get {
                return liquidationCountDown ?? 60;
            }
        }
            
        /// <summary>
        /// Returns 22408. The 8081 fallback applies only if the field is null.
        /// </summary>
        private static int? chartHistoricalPort = 22408;
        public static int ChartHistoricalPort {
            get {
                return chartHistoricalPort ?? 8081;
            }
        }

        /// <summary>
        /// Returns 23408; 8082 only if null. This port and ChartHistoricalPort are separate
        /// settings, so changing one leaves the other as it is.
        /// </summary>
        private static int? chartRealtimePort = 23408;
        public static int ChartRealtimePort {
            get {
                return chartRealtimePort ?? 8082;
            }
        }

        /// <summary>
        /// The initializer and the fallback are both 20, so the login timeout is 20 whatever
        /// happens to the field.
        /// </summary>
        private static int? loginTimeout = 20;
        public static int LoginTimeout {
            get {
                return loginTimeout ?? 20;
            }
        }

        /// <summary>
        /// The initializer and the fallback are both 120, so the value in use is 120.
        /// </summary>
        private static int? loginFetchAllDataTimeout = 120;
        public static int LoginFetchAllDataTimeout {
            get {
                return loginFetchAllDataTimeout ?? 120;
            }
        }

        /// <summary>
        /// ?? replaces only null. An empty string would be returned as it is.
        /// </summary>
        private static string successfulMessage = "Success";
        public static string SuccessfulMessage {
            get {
                return successfulMessage ?? "Success";
            }
        }

        /// <summary>
        /// Returns 6, not the fallback 8, because 6 is not null. ForgetPasswordExample below is
        /// exactly 6 characters, the shortest length this allows.
        /// </summary>
        private static int? minPasswordLength = 6;
        public static int MinPasswordLength {
            get {
                return minPasswordLength ?? 8;
            }
        }

        #endregion

        #region Display Constants
        /// <summary>
        /// True whether the field holds true or null.
        /// </summary>
        private static bool? midConvRateFunc = true;
        public static bool MID_CONV_RATE_FUNC {
            get {
                return midConvRateFunc ?? true;
            }
        }

        #region Platform Name

        /// <summary>
        /// Lower-cases the culture name and tests prefixes in order: "zh-hant", then "zh-hans",
        /// then "ja", otherwise English. For example, "zh-Hant-TW" becomes "zh-hant-tw" and takes
        /// the first branch, and "ja-JP" takes the third. "zh-HK" and "zh-CN" (the CULTURE_
        /// constants below) start with neither Chinese prefix, so they get the English name. A null
        /// culture throws when .Name is read.
        /// </summary>
        public static string GetPlatformName(CultureInfo culture) {
            var cultureName = culture.Name.ToLower();
            if(cultureName.StartsWith("zh-hant")) {
                return FxConstants.PlatformNameHant;
            } else if(cultureName.StartsWith("zh-hans")) {
                return FxConstants.PlatformNameHans;
            } else if(cultureName.StartsWith("ja")) {
                return FxConstants.PlatformNameJa;
            } else {
                return FxConstants.PlatformNameEn;
            }
        }

        /// <summary>
        /// The English name is the end of every fallback chain: the Hans, Hant and Ja properties
        /// return it when their own field is missing. "Simulation" appears only if this field is
        /// null.
        /// </summary>
        private static string platformNameEn = "Example Trader";
        public static string PlatformNameEn {
            get {
                return platformNameEn ?? "Simulation";
            }
        }

        /// <summary>
        /// ?? catches null only, so an empty string here would be returned as the name.
        /// PlatformNameJa, by contrast, also treats empty as missing.
        /// </summary>
        private static string platformNameHans = "范例交易平台";
        public static string PlatformNameHans {
            get {
                return platformNameHans ?? FxConstants.PlatformNameEn;
            }
        }

        /// <summary>
        /// Falls back to PlatformNameEn on null only, like the simplified Chinese name.
        /// </summary>
        private static string platformNameHant = "範例交易平台";
        public static string PlatformNameHant {
            get {
                return platformNameHant ?? FxConstants.PlatformNameEn;
            }
        }

        private static string platformNameJa = "Example Trader";
        public static string PlatformNameJa {
            get {
                // Uses IsNullOrEmpty rather than ??, so both null and "" give the English name.
                // This field currently holds the same text as the English one.
                return string.IsNullOrEmpty(platformNameJa) ? FxConstants.PlatformNameEn : platformNameJa;
            }
        }

        #endregion
        #region Company Name

        /// <summary>
        /// Chooses among the four company-name properties with the same lower-cased prefix tests as
        /// GetPlatformName. A "zh-HK" culture therefore gets CompanyNameEn.
        /// </summary>
        public static string GetCompanyName(CultureInfo culture) {
            var cultureName = culture.Name.ToLower();
            if(cultureName.StartsWith("zh-hant")) {
                return FxConstants.CompanyNameHant;
            } else if(cultureName.StartsWith("zh-hans")) {
                return FxConstants.CompanyNameHans;
            } else if(cultureName.StartsWith("ja")) {
                return FxConstants.CompanyNameJa;
            } else {
                return FxConstants.CompanyNameEn;
            }
        }

        private static string companyNameEn = "Example Holdings Ltd";
        public static string CompanyNameEn {
            get {
                // Unlike the other English fallbacks, this one reads Messages.MFCompanyName from
                // the language resources. That lookup happens only when the field is null.
                return companyNameEn ?? Messages.MFCompanyName;
            }
        }

        private static string companyNameHans = "范例控股有限公司";
        public static string CompanyNameHans {
            get {
                // On null, goes to CompanyNameEn, which can in turn go to the resource string.
                return companyNameHans ?? FxConstants.CompanyNameEn;
            }
        }

        private static string companyNameHant = "範例控股有限公司";
        public static string CompanyNameHant {
            get {
                // Null-only fallback to CompanyNameEn, as with the simplified Chinese name.
                return companyNameHant ?? FxConstants.CompanyNameEn;
            }
        }

        private static string companyNameJa = "Example Holdings Ltd";
        public static string CompanyNameJa {
            get {
                // Treats empty as missing, like PlatformNameJa, and then uses CompanyNameEn.
                return string.IsNullOrEmpty(companyNameJa) ? FxConstants.CompanyNameEn : companyNameJa;
            }
        }

        #endregion
        #endregion

        #region Boolean constants

        private static bool? showDisclaimerDialog = true;
        public static bool SHOW_DISCLAIMER_DIALOG {
            get {
                return showDisclaimerDialog ?? true;
            }
        }

        /// <summary>
        /// Returns true. The false fallback applies only if the field is null.
        /// </summary>
        private static bool? showRegisterDemoAccount = true;
        public static bool SHOW_REGISTER_DEMO_ACCOUNT {
            get {
                return showRegisterDemoAccount ?? false;
            }
        }

        /// <summary>
        /// True either way, since the initializer and the fallback agree.
        /// </summary>
        private static bool? allowDemoEnvironment = true;
        public static bool ALLOW_DEMO_ENVIRONMENT {
            get {
                return allowDemoEnvironment ?? true;
            }
        }
        
        private static bool? allowManualEnvironment = true;
        public static bool ALLOW_MANUAL_ENVIRONMENT {
            get {
                return allowManualEnvironment ?? true;
            }
        }
        
        /// <summary>
        /// Returns true; false only for a null field.
        /// </summary>
        private static bool? displayCreditLimit = true;
        public static bool DisplayCreditLimit {
            get {
                return displayCreditLimit ?? false;
            }
        }

        private static bool? displayMarginLimit = false;
        public static bool DisplayMarginLimit {
            get {
                return displayMarginLimit ?? false;
            }
        }

        /// <summary>
        /// Whether the credit limit counts toward equity. It is false, separate from
        /// DisplayCreditLimit, which is true.
        /// </summary>
        private static bool? includeCreditLimitInEquity = false;
        public static bool IncludeCreditLimitInEquity {
            get {
                return includeCreditLimitInEquity ?? false;
            }
        }

        private static bool? displayOperateMargin = false;
        public static bool DisplayOperateMargin {
            get {
                return displayOperateMargin ?? false;
            }
        }

        /// <summary>
        /// A plain bool rather than bool?, so there is no fallback; the getter returns the field
        /// directly.
        /// </summary>
        private static bool displayAnnouncement = true;
        public static bool DisplayAnnouncement {
            get {
                return displayAnnouncement;
            }
        }

        #endregion

        #region Integer constants

        /// <summary>
        /// Initialized to 0, which is not null, so InitSlippage returns 0 and not the fallback 5.
        /// </summary>
        private static int? initSlippage = 0;
        public static int InitSlippage {
            get {
                return initSlippage ?? 5;
            }
        }

        #endregion

        #region Decimal constants

        /// <summary>
        /// A non-nullable decimal with no fallback; the starting lot size is 1.
        /// </summary>
        private static decimal initLotSize = 1M;
        public static decimal InitLotSize {
            get {
                return initLotSize;
            }
        }

        #endregion

        #region Other initialized constants

        /// <summary>
        /// Retry settings; units are not shown here. RoundRobinMaxTryCount is 2 and
        /// IntervalBetweenConnectionRetry is 20.
        /// </summary>
        private static int roundRobinMaxTryCount = 2;
        public static int RoundRobinMaxTryCount {
            get {
                return roundRobinMaxTryCount;
            }
        }

        private static int intervalBetweenConnectionRetry = 20;
        public static int IntervalBetweenConnectionRetry 
        {
            get {
                return FxConstants.intervalBetweenConnectionRetry;
            }
        }

        /// <summary>
        /// DefaultFontSize 12 is also the first entry of FontSizes.
        /// </summary>
        private static int defaultFontSize = 12;
        public static int DefaultFontSize 
        {
            get {
                return FxConstants.defaultFontSize;
            }
        }

        /// <summary>
        /// The getter returns this same array instance every time. A caller that writes into it
        /// changes what every later caller reads.
        /// </summary>
        private static int[] fontSizes = new int[] { 12, 14 };
        public static int[] FontSizes 
        {
            get {
                return FxConstants.fontSizes;
            }
        }

        /// <summary>
        /// Each language's font list has two entries, with Tahoma second. Like FontSizes, the array
        /// is shared, not copied.
        /// </summary>
        private static string[] fontNamesEn = new string[] { "Global Sans Serif", "Tahoma" };
        public static string[] FontNamesEn 
        {
            get {
                return FxConstants.fontNamesEn;
            }
        }

        private static string[] fontNamesHans = new string[] { "宋体", "Tahoma" };
        public static string[] FontNamesHans {
            get {
                return FxConstants.fontNamesHans;
            }
        }

        private static string[] fontNamesHant = new string[] { "細明體", "Tahoma" };
        public static string[] FontNamesHant {
            get {
                return FxConstants.fontNamesHant;
            }
        }

        /// <summary>
        /// A separate array from fontNamesHant that currently holds the same two names.
        /// </summary>
        private static string[] fontNamesJa = new string[] { "細明體", "Tahoma" };
        public static string[] FontNamesJa {
            get {
                return FxConstants.fontNamesJa;
            }
        }
        
        #endregion

        #region Calculator

        /// <summary>
        /// False, so the calculator launch is switched off even though CalculatorExecutable is set.
        /// </summary>
        private static bool allowInvokeCalculator = false;
        public static bool AllowInvokeCalculator {
            get {
                return FxConstants.allowInvokeCalculator;
            }
        }

        /// <summary>
        /// A bare file name with no path, so where it is found depends on how the caller starts the
        /// process.
        /// </summary>
        private static string calculatorExecutable = @"calc.exe";
        public static string CalculatorExecutable {
            get {
                return FxConstants.calculatorExecutable;
            }
        }

        #endregion

        /// <summary>
        /// Three extra help-menu entries. Each has IsProvided false, Sequence 99 and empty URLs.
        /// UrlJa is not set in these initializers, so it keeps MenuItemConfig's default. The array
        /// is shared like the font arrays.
        /// </summary>
        private static MenuItemConfig[] helpMenuAdditionalItems = new MenuItemConfig[] { 
            new MenuItemConfig() { Name = MenuItemNames.OnlineCS, IsProvided = false, Sequence = 99, WebMode = (int)MenuItemConfig.WebModeA.UseDefault, UrlEN = "", UrlHans = "", UrlHant = "" },
            new MenuItemConfig() { Name = MenuItemNames.QQ, IsProvided = false, Sequence = 99, WebMode = (int)MenuItemConfig.WebModeA.UseDefault, UrlEN = "", UrlHans = "", UrlHant = "" },
            new MenuItemConfig() { Name = MenuItemNames.ExpertCommentary, IsProvided = false, Sequence = 99, WebMode = (int)MenuItemConfig.WebModeA.UseDefault, UrlEN = "", UrlHans = "", UrlHant = "" }
        };
        public static MenuItemConfig[] HelpMenuAdditionalItems {
            get {
                return FxConstants.helpMenuAdditionalItems;
            }
        }

        #region Function Controls

        private static bool hasNewsFunction = true;
        public static bool HasNewsFunction {
            get {
                return FxConstants.hasNewsFunction;
            }
        }

        private static bool hasAnnouncementFunction = true;
        public static bool HasAnnouncementFunction {
            get {
                return FxConstants.hasAnnouncementFunction;
            }
        }

        /// <summary>
        /// The tutorial entry is not provided and has no URLs, with UrlJa set explicitly, unlike
        /// the help-menu entries.
        /// </summary>
        private static MenuItemConfig tutorialMenuItem = new MenuItemConfig() { Name = MenuItemNames.Tutorial, IsProvided = false, Sequence = 0, WebMode = (int)MenuItemConfig.WebModeA.UseDefault, UrlEN = "", UrlHans = "", UrlHant = "", UrlJa = "" };
        public static MenuItemConfig TutorialMenuItem {
            get {
                return FxConstants.tutorialMenuItem;
            }
        }

        /// <summary>
        /// A provided entry with a distinct address for each of the four languages, opened in the
        /// default web mode.
        /// </summary>
        private static MenuItemConfig econDataMenuItem = new MenuItemConfig() { Name = MenuItemNames.EconData, IsProvided = true, Sequence = 0, WebMode = (int)MenuItemConfig.WebModeA.UseDefault, UrlEN = "http://www.lormemex.com/en/MarketDataAndTools/CurrencyCalculator", UrlHans = "http://www.lormemex.com/sc/MarketDataAndTools/CurrencyCalculator", UrlHant = "http://www.lormemex.com/tc/MarketDataAndTools/CurrencyCalculator", UrlJa = "http://www.lormemex.com/ja/MarketDataAndTools/CurrencyCalculator" };
        public static MenuItemConfig EconDataMenuItem {
            get {
                return FxConstants.econDataMenuItem;
            }
        }

        /// <summary>
        /// A provided entry whose four language addresses are the same mailto link.
        /// </summary>
        private static MenuItemConfig contactUsMenuItem = new MenuItemConfig() { Name = MenuItemNames.ContactUs, IsProvided = true, Sequence = 0, WebMode = (int)MenuItemConfig.WebModeA.UseDefault, UrlEN = "mailto:info@lormemex.com", UrlHans = "mailto:info@lormemex.com", UrlHant = "mailto:info@lormemex.com", UrlJa = "mailto:info@lormemex.com" };
        public static MenuItemConfig ContactUsMenuItem {
            get {
                return FxConstants.contactUsMenuItem;
            }
        }

        /// <summary>
        /// The only entry here set to WebModeA.UseHTTPGet. The same address is used for all four
        /// languages.
        /// </summary>
        private static MenuItemConfig depositMenuItem = new MenuItemConfig() { Name = MenuItemNames.Deposit, IsProvided = true, Sequence = 0, WebMode = (int)MenuItemConfig.WebModeA.UseHTTPGet, UrlEN = "http://mfgateway.lormemex.com/launcher/deposit.aspx", UrlHans = "http://mfgateway.lormemex.com/launcher/deposit.aspx", UrlHant = "http://mfgateway.lormemex.com/launcher/deposit.aspx", UrlJa = "http://mfgateway.lormemex.com/launcher/deposit.aspx" };
        public static MenuItemConfig DepositMenuItem {
            get {
                return FxConstants.depositMenuItem;
            }
        }

        /// <summary>
        /// Marked provided, but its WebMode is None and its URLs are empty.
        /// </summary>
        private static MenuItemConfig withdrawalMenuItem = new MenuItemConfig() { Name = MenuItemNames.Withdrawal, IsProvided = true, Sequence = 0, WebMode = (int)MenuItemConfig.WebModeA.None, UrlEN = "", UrlHans = "", UrlHant = "", UrlJa = "" };
        public static MenuItemConfig WithdrawalMenuItem {
            get {
                return FxConstants.withdrawalMenuItem;
            }
        }

        /// <summary>
        /// Shares the Deposit name with DepositMenuItem, but is not provided and has no mode or
        /// URL.
        /// </summary>
        private static MenuItemConfig depositDemoMenuItem = new MenuItemConfig() { Name = MenuItemNames.Deposit, IsProvided = false, Sequence = 0, WebMode = (int)MenuItemConfig.WebModeA.None, UrlEN = "", UrlHans = "", UrlHant = "", UrlJa = "" };
        public static MenuItemConfig DepositDemoMenuItem {
            get {
                return FxConstants.depositDemoMenuItem;
            }
        }

        /// <summary>
        /// Withdrawal counterpart of DepositDemoMenuItem: same name as WithdrawalMenuItem, but not
        /// provided and with no URL.
        /// </summary>
        private static MenuItemConfig withdrawalDemoMenuItem = new MenuItemConfig() { Name = MenuItemNames.Withdrawal, IsProvided = false, Sequence = 0, WebMode = (int)MenuItemConfig.WebModeA.None, UrlEN = "", UrlHans = "", UrlHant = "", UrlJa = "" };
        public static MenuItemConfig WithdrawalDemoMenuItem {
            get {
                return FxConstants.withdrawalDemoMenuItem;
            }
        }
        
        /// <summary>
        /// The three good-till switches are independent. Today and Friday are on, and Cancel is
        /// off.
        /// </summary>
        private static bool hasGoodtillToday = true;
        public static bool HasGoodtillToday {
            get {
                return FxConstants.hasGoodtillToday;
            }
        }

        private static bool hasGoodtillCancel = false;
        public static bool HasGoodtillCancel {
            get {
                return FxConstants.hasGoodtillCancel;
            }
        }

        private static bool hasGoodtillFriday = true;
        public static bool HasGoodtillFriday {
            get {
                return FxConstants.hasGoodtillFriday;
            }
        }

        private static bool allowTrailingStop = false;
        public static bool AllowTrailingStop {
            get {
                return FxConstants.allowTrailingStop;
            }
        }

        /// <summary>
        /// Shown with one digit: AmountDigits is 1.
        /// </summary>
        private static int amountDigits = 1;
        public static int AmountDigits {
            get {
                return FxConstants.amountDigits;
            }
        }

        /// <summary>
        /// Both theme defaults are 1; their meaning lies with whatever consumes them.
        /// </summary>
        private static int defaultPriceTheme = 1;
        public static int DefaultPriceTheme {
            get {
                return FxConstants.defaultPriceTheme;
            }
        }

        private static int defaultColourTheme = 1;
        public static int DefaultColourTheme {
            get {
                return FxConstants.defaultColourTheme;
            }
        }

        private static bool displayAppIdColumn = false;
        public static bool DisplayAppIdColumn {
            get {
                return FxConstants.displayAppIdColumn;
            }
        }

        private static bool displayTriggerColumn = false;
        public static bool DisplayTriggerColumn {
            get {
                return FxConstants.displayTriggerColumn;
            }
        }

        private static string initialLanguage = "";
        public static string InitialLanguage {
            get {
                return FxConstants.initialLanguage;
            }
        }

        private static bool newPriceOptimization = true;
        public static bool NewPriceOptimization {
            get {
                return FxConstants.newPriceOptimization;
            }
        }

        private static bool validateMinLotNIncLot = false;
        public static bool ValidateMinLotNIncLot {
            get {
                return FxConstants.validateMinLotNIncLot;
            }
        }

        private static bool inverseCommissionSign = false;
        public static bool InverseCommissionSign {
            get {
                return FxConstants.inverseCommissionSign;
            }
        }

        /// <summary>
        /// Default digit counts: 2 for the middle and 0 for the right.
        /// </summary>
        private static int defaultMiddleDigits = 2;
        public static int DefaultMiddleDigits {
            get {
                return FxConstants.defaultMiddleDigits;
            }
        }

        private static int defaultRightDigits = 0;
        public static int DefaultRightDigits {
            get {
                return FxConstants.defaultRightDigits;
            }
        }

        private static string installUrl = @"http://www.lormemex.com/trading/investinmyfx.jsp";
        public static string InstallUrl {
            get {
                return FxConstants.installUrl;
            }
        }

        private static bool dayendResetPL = false;
        public static bool DayendResetPL {
            get {
                return FxConstants.dayendResetPL;
            }
        }

        private static bool enableMultipleServers = false;
        /// <summary>
        /// The property name repeats "Enable". It returns enableMultipleServers, which is false.
        /// </summary>
        public static bool EnableEnableMultipleServers {
            get {
                return FxConstants.enableMultipleServers;
            }
        }

        private static bool displayWatchListTime = true;
        public static bool DisplayWatchListTime {
            get {
                return FxConstants.displayWatchListTime;
            }
        }

        private static bool displayCalculator = false;
        public static bool DisplayCalculator {
            get {
                return FxConstants.displayCalculator;
            }
        }

        /// <summary>
        /// Both the trading-mode and watch-list-tab defaults are 0.
        /// </summary>
        private static int defaultTradingMode = 0;
        public static int DefaultTradingMode {
            get {
                return FxConstants.defaultTradingMode;
            }
        }

        private static bool hexDecode = true;
        public static bool HexDecode {
            get {
                return FxConstants.hexDecode;
            }
        }

        private static bool displayHighLowBidAsk = true;
        public static bool DisplayHighLowBidAsk {
            get {
                return FxConstants.displayHighLowBidAsk;
            }
        }

        private static bool displayAccountMenu = true;
        public static bool DisplayAccountMenu {
            get {
                return FxConstants.displayAccountMenu;
            }
        }

        private static bool displayPriceBoxOrderSettings = true;
        public static bool DisplayPriceBoxOrderSettings {
            get {
                return FxConstants.displayPriceBoxOrderSettings;
            }
        }

        private static bool showDepositBankInfo = false;
        public static bool ShowDepositBankInfo {
            get {
                return FxConstants.showDepositBankInfo;
            }
        }

        private static bool popupAnnouncement = false;
        public static bool PopupAnnouncement {
            get {
                return FxConstants.popupAnnouncement;
            }
        }

        private static int watchListTab = 0;
        public static int WatchListTab {
            get {
                return FxConstants.watchListTab;
            }
        }

        /// <summary>
        /// True: OCO orders may span more than one contract.
        /// </summary>
        private static bool enableOrderOCOMultipleContract = true;
        public static bool EnableOrderOCOMultipleContract {
            get {
                return FxConstants.enableOrderOCOMultipleContract;
            }
        }

        /// <summary>
        /// Has no backing field and returns false unconditionally.
        /// </summary>
        public static bool EnableDefaultChartIndicator {
            get {
                return false;
            }
        }
        
        /// <summary>
        /// A const rather than a static field, so it is fixed when compiled and the getter returns
        /// true.
        /// </summary>
        private const bool defaultChartStaticYAxisEnable = true;
        public static bool DefaultChartStaticYAxisEnable {
            get {
                return FxConstants.defaultChartStaticYAxisEnable;
            }
        }

        /// <summary>
        /// Also const; the toggle's visibility is false while the static Y axis default is true.
        /// </summary>
        private const bool chartStaticYAxisToggleVisible = false;
        public static bool ChartStaticYAxisToggleVisible {
            get {
                return FxConstants.chartStaticYAxisToggleVisible;
            }
        }

        private static bool forgetPasswordPlaceHolderVisible = false;
        public static bool ForgetPasswordPlaceHolderVisible {
            get {
                return FxConstants.forgetPasswordPlaceHolderVisible;
            }
        }

        /// <summary>
        /// The example is 6 characters, letters and digits mixed, which meets MinPasswordLength of
        /// 6 exactly.
        /// </summary>
        private static string forgetPasswordExample = "Abc123";
        public static string ForgetPasswordExample {
            get {
                return FxConstants.forgetPasswordExample;
            }
        }

        /// <summary>
        /// All four language options are on. They line up with the four CULTURE_ constants and the
        /// four per-language name properties.
        /// </summary>
        private static bool optionTraditionalChinese = true;
        public static bool OptionTraditionalChinese {
            get {
                return FxConstants.optionTraditionalChinese;
            }
        }

        private static bool optionSimplifiedChinese = true;
        public static bool OptionSimplifiedChinese {
            get {
                return FxConstants.optionSimplifiedChinese;
            }
        }

        private static bool optionEnglish = true;
        public static bool OptionEnglish {
            get {
                return FxConstants.optionEnglish;
            }
        }

        private static bool optionJapanese = true;
        public static bool OptionJapanese {
            get {
                return FxConstants.optionJapanese;
            }
        }

        #endregion

        #region Web and reference strings

        /// <summary>
        /// The plain and secure URL scheme prefixes, including the "://" separator.
        /// </summary>
        private static string httpPrefix = "http://";
        public static string HttpPrefix {
            get {
                return FxConstants.httpPrefix;
            }
        }

        private static string httpsPrefix = "https://";
        public static string HttpsPrefix {
            get {
                return FxConstants.httpsPrefix;
            }
        }

        /// <summary>
        /// Placeholder in ResetPasswordURL that GetTerminal replaces with TerminalAction and the
        /// encrypted request.
        /// </summary>
        private static string ipAddress = "{IP}";
        public static string IpAddress {
            get {
                return FxConstants.ipAddress;
            }
        }

        /// <summary>
        /// Ends in "=" so that a value can be appended directly after it.
        /// </summary>
        private static string terminalAction = "terminal=";
        public static string TerminalAction {
            get {
                return FxConstants.terminalAction;
            }
        }

        /// <summary>
        /// Tag around the terminal text in the decrypted reply; it is removed.
        /// </summary>
        private static string ipBackTag = "<ip/>";
        public static string IpBackTag {
            get {
                return FxConstants.ipBackTag;
            }
        }

        private static string defaultEmptyString = "";
        public static string DefaultEmptyString {
            get {
                return FxConstants.defaultEmptyString;
            }
        }

        /// <summary>
        /// Separates the parts of a liquidation reference, e.g. "A17|TBD".
        /// </summary>
        private static string delimeter = "|";
        public static string Delimeter {
            get {
                return FxConstants.delimeter;
            }
        }


        /// <summary>
        /// Culture names of the languages the menus offer, and the property names the main view
        /// model reacts to.
        /// </summary>
        public const string CULTURE_ENGLISH = "en-GB";
        public const string CULTURE_CHINESE_SIMPLIFIED = "zh-CN";
        public const string CULTURE_CHINESE_TRADITIONAL = "zh-HK";
        public const string CULTURE_JAPANESE = "ja-JP";
        /// <summary>
        /// Property-change names are compared as strings, so each must equal the property it
        /// reports. For example, ActiveChartChanged carries "ActiveElement" and
        /// AccountBalancePropertyChanged carries "AccountInfo".
        /// </summary>
        public const string IsConnectedPropertyChanged = "IsConnected";
        public const string TradeDatePropertyChanged = "TradeDate";
        public const string ActivatedChanged = "Activated";
        public const string ActiveChartChanged = "ActiveElement";
        public const string AccountBalancePropertyChanged = "AccountInfo";
        public const string SessionTimePropertyChanged = "SessionTime";
        public const string FontSizeMenuItemsPropertyChanged = "FontSizeMenuItems";
        /// <summary>
        /// A single space character, kept as a constant alongside the other strings.
        /// </summary>
        public const string space = " ";

        /// <summary>
        /// Login statuses the login dialog answers with the OTP, identity check and reset password
        /// steps; the server's codes are not in the tree, so each is its own name.
        /// </summary>
        public const string LOGIN_STATUS_OTP = "LOGIN_STATUS_OTP";
        public const string LOGIN_STATUS_IDENTITY_CHECK = "LOGIN_STATUS_IDENTITY_CHECK";
        public const string LOGIN_STATUS_NEED_RESET_PASSWORD = "LOGIN_STATUS_NEED_RESET_PASSWORD";

        /// <summary>
        /// The page, under Account.web, that shows a news item for its encrypted query string;
        /// announcements open the same query on the same page.
        /// </summary>
        public const string LanguageQueryString = "BinaryTrade.aspx";

        #endregion
    }
}
