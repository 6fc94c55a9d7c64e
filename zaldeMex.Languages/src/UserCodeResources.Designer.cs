namespace zaldeMex.Languages {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class UserCodeResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal UserCodeResources() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("zaldeMex.Languages.UserCodeResources", typeof(UserCodeResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string Alligator_JawPeriod {
            get {
                return ResourceManager.GetString("Alligator_JawPeriod", resourceCulture);
            }
        }
        
        public static string Alligator_JawPeriodDesc {
            get {
                return ResourceManager.GetString("Alligator_JawPeriodDesc", resourceCulture);
            }
        }
        
        public static string Alligator_JawShift {
            get {
                return ResourceManager.GetString("Alligator_JawShift", resourceCulture);
            }
        }
        
        public static string Alligator_JawShiftDesc {
            get {
                return ResourceManager.GetString("Alligator_JawShiftDesc", resourceCulture);
            }
        }
        
        public static string Alligator_LipsPeriod {
            get {
                return ResourceManager.GetString("Alligator_LipsPeriod", resourceCulture);
            }
        }
        
        public static string Alligator_LipsPeriodDesc {
            get {
                return ResourceManager.GetString("Alligator_LipsPeriodDesc", resourceCulture);
            }
        }
        
        public static string Alligator_LipsShift {
            get {
                return ResourceManager.GetString("Alligator_LipsShift", resourceCulture);
            }
        }
        
        public static string Alligator_LipsShiftDesc {
            get {
                return ResourceManager.GetString("Alligator_LipsShiftDesc", resourceCulture);
            }
        }
        
        public static string Alligator_MAType {
            get {
                return ResourceManager.GetString("Alligator_MAType", resourceCulture);
            }
        }
        
        public static string Alligator_MATypeDesc {
            get {
                return ResourceManager.GetString("Alligator_MATypeDesc", resourceCulture);
            }
        }
        
        public static string Alligator_PriceType {
            get {
                return ResourceManager.GetString("Alligator_PriceType", resourceCulture);
            }
        }
        
        public static string Alligator_PriceTypeDesc {
            get {
                return ResourceManager.GetString("Alligator_PriceTypeDesc", resourceCulture);
            }
        }
        
        public static string Alligator_TeethPeriod {
            get {
                return ResourceManager.GetString("Alligator_TeethPeriod", resourceCulture);
            }
        }
        
        public static string Alligator_TeethPeriodDesc {
            get {
                return ResourceManager.GetString("Alligator_TeethPeriodDesc", resourceCulture);
            }
        }
        
        public static string Alligator_TeethShift {
            get {
                return ResourceManager.GetString("Alligator_TeethShift", resourceCulture);
            }
        }
        
        public static string Alligator_TeethShiftDesc {
            get {
                return ResourceManager.GetString("Alligator_TeethShiftDesc", resourceCulture);
            }
        }
        
        public static string ATR_IndicatorPeriod {
            get {
                return ResourceManager.GetString("ATR_IndicatorPeriod", resourceCulture);
            }
        }
        
        public static string ATR_IndicatorPeriodDesc {
            get {
                return ResourceManager.GetString("ATR_IndicatorPeriodDesc", resourceCulture);
            }
        }
        
        public static string Bands_Deviation {
            get {
                return ResourceManager.GetString("Bands_Deviation", resourceCulture);
            }
        }
        
        public static string Bands_DeviationDesc {
            get {
                return ResourceManager.GetString("Bands_DeviationDesc", resourceCulture);
            }
        }
        
        public static string Bands_IndicatorPeriod {
            get {
                return ResourceManager.GetString("Bands_IndicatorPeriod", resourceCulture);
            }
        }
        
        public static string Bands_IndicatorPeriodDesc {
            get {
                return ResourceManager.GetString("Bands_IndicatorPeriodDesc", resourceCulture);
            }
        }
        
        public static string Bands_PriceType {
            get {
                return ResourceManager.GetString("Bands_PriceType", resourceCulture);
            }
        }
        
        public static string Bands_PriceTypeDesc {
            get {
                return ResourceManager.GetString("Bands_PriceTypeDesc", resourceCulture);
            }
        }
        
        public static string BearPower_IndicatorPeriod {
            get {
                return ResourceManager.GetString("BearPower_IndicatorPeriod", resourceCulture);
            }
        }
        
        public static string BearPower_IndicatorPeriodDesc {
            get {
                return ResourceManager.GetString("BearPower_IndicatorPeriodDesc", resourceCulture);
            }
        }
        
        public static string BearPower_PriceType {
            get {
                return ResourceManager.GetString("BearPower_PriceType", resourceCulture);
            }
        }
        
        public static string BearPower_PriceTypeDesc {
            get {
                return ResourceManager.GetString("BearPower_PriceTypeDesc", resourceCulture);
            }
        }
        
        public static string BullsPower_IndicatorPeriod {
            get {
                return ResourceManager.GetString("BullsPower_IndicatorPeriod", resourceCulture);
            }
        }
        
        public static string BullsPower_IndicatorPeriodDesc {
            get {
                return ResourceManager.GetString("BullsPower_IndicatorPeriodDesc", resourceCulture);
            }
        }
        
        public static string BullsPower_PriceType {
            get {
                return ResourceManager.GetString("BullsPower_PriceType", resourceCulture);
            }
        }
        
        public static string BullsPower_PriceTypeDesc {
            get {
                return ResourceManager.GetString("BullsPower_PriceTypeDesc", resourceCulture);
            }
        }
        
        public static string CCI_IndicatorPeriod {
            get {
                return ResourceManager.GetString("CCI_IndicatorPeriod", resourceCulture);
            }
        }
        
        public static string CCI_IndicatorPeriodDesc {
            get {
                return ResourceManager.GetString("CCI_IndicatorPeriodDesc", resourceCulture);
            }
        }
        
        public static string CCI_PriceType {
            get {
                return ResourceManager.GetString("CCI_PriceType", resourceCulture);
            }
        }
        
        public static string CCI_PriceTypeDesc {
            get {
                return ResourceManager.GetString("CCI_PriceTypeDesc", resourceCulture);
            }
        }
        
        public static string CHARTDATATYPE_Percent {
            get {
                return ResourceManager.GetString("CHARTDATATYPE_Percent", resourceCulture);
            }
        }
        
        public static string CHARTDATATYPE_Points {
            get {
                return ResourceManager.GetString("CHARTDATATYPE_Points", resourceCulture);
            }
        }
        
        public static string ChartObject_Color {
            get {
                return ResourceManager.GetString("ChartObject_Color", resourceCulture);
            }
        }
        
        public static string ChartObject_Description {
            get {
                return ResourceManager.GetString("ChartObject_Description", resourceCulture);
            }
        }
        
        public static string ChartObject_Name {
            get {
                return ResourceManager.GetString("ChartObject_Name", resourceCulture);
            }
        }
        
        public static string ChartObject_Scale {
            get {
                return ResourceManager.GetString("ChartObject_Scale", resourceCulture);
            }
        }
        
        public static string ChartObject_Style {
            get {
                return ResourceManager.GetString("ChartObject_Style", resourceCulture);
            }
        }
        
        public static string ChartObject_Type {
            get {
                return ResourceManager.GetString("ChartObject_Type", resourceCulture);
            }
        }
        
        public static string ChartObject_Width {
            get {
                return ResourceManager.GetString("ChartObject_Width", resourceCulture);
            }
        }
        
        public static string ChartTextObject_TextFont {
            get {
                return ResourceManager.GetString("ChartTextObject_TextFont", resourceCulture);
            }
        }
        
        public static string color_color {
            get {
                return ResourceManager.GetString("color_color", resourceCulture);
            }
        }
        
        public static string DRAW_ARROW {
            get {
                return ResourceManager.GetString("DRAW_ARROW", resourceCulture);
            }
        }
        
        public static string DRAW_HISTOGRAM {
            get {
                return ResourceManager.GetString("DRAW_HISTOGRAM", resourceCulture);
            }
        }
        
        public static string DRAW_LINE {
            get {
                return ResourceManager.GetString("DRAW_LINE", resourceCulture);
            }
        }
        
        public static string DRAW_NONE {
            get {
                return ResourceManager.GetString("DRAW_NONE", resourceCulture);
            }
        }
        
        public static string DRAW_SECTION {
            get {
                return ResourceManager.GetString("DRAW_SECTION", resourceCulture);
            }
        }
        
        public static string DRAW_ZIGZAG {
            get {
                return ResourceManager.GetString("DRAW_ZIGZAG", resourceCulture);
            }
        }
        
        public static string EMA_IndicatorPeriod {
            get {
                return ResourceManager.GetString("EMA_IndicatorPeriod", resourceCulture);
            }
        }
        
        public static string EMA_IndicatorPeriodDesc {
            get {
                return ResourceManager.GetString("EMA_IndicatorPeriodDesc", resourceCulture);
            }
        }
        
        public static string EMA_PriceType {
            get {
                return ResourceManager.GetString("EMA_PriceType", resourceCulture);
            }
        }
        
        public static string EMA_PriceTypeDesc {
            get {
                return ResourceManager.GetString("EMA_PriceTypeDesc", resourceCulture);
            }
        }
        
        public static string Envelopes_Deviation {
            get {
                return ResourceManager.GetString("Envelopes_Deviation", resourceCulture);
            }
        }
        
        public static string Envelopes_DeviationDesc {
            get {
                return ResourceManager.GetString("Envelopes_DeviationDesc", resourceCulture);
            }
        }
        
        public static string Envelopes_IndicatorPeriod {
            get {
                return ResourceManager.GetString("Envelopes_IndicatorPeriod", resourceCulture);
            }
        }
        
        public static string Envelopes_IndicatorPeriodDesc {
            get {
                return ResourceManager.GetString("Envelopes_IndicatorPeriodDesc", resourceCulture);
            }
        }
        
        public static string Envelopes_MAType {
            get {
                return ResourceManager.GetString("Envelopes_MAType", resourceCulture);
            }
        }
        
        public static string Envelopes_MATypeDesc {
            get {
                return ResourceManager.GetString("Envelopes_MATypeDesc", resourceCulture);
            }
        }
        
        public static string Envelopes_PriceType {
            get {
                return ResourceManager.GetString("Envelopes_PriceType", resourceCulture);
            }
        }
        
        public static string Envelopes_PriceTypeDesc {
            get {
                return ResourceManager.GetString("Envelopes_PriceTypeDesc", resourceCulture);
            }
        }
        
        public static string FiboObject_IsEllipse {
            get {
                return ResourceManager.GetString("FiboObject_IsEllipse", resourceCulture);
            }
        }
        
        public static string FiboObject_Levels {
            get {
                return ResourceManager.GetString("FiboObject_Levels", resourceCulture);
            }
        }
        
        public static string FiboObject_LevelsDesc {
            get {
                return ResourceManager.GetString("FiboObject_LevelsDesc", resourceCulture);
            }
        }
        
        public static string Gator_JawPeriod {
            get {
                return ResourceManager.GetString("Gator_JawPeriod", resourceCulture);
            }
        }
        
        public static string Gator_JawPeriodDesc {
            get {
                return ResourceManager.GetString("Gator_JawPeriodDesc", resourceCulture);
            }
        }
        
        public static string Gator_JawShift {
            get {
                return ResourceManager.GetString("Gator_JawShift", resourceCulture);
            }
        }
        
        public static string Gator_JawShiftDesc {
            get {
                return ResourceManager.GetString("Gator_JawShiftDesc", resourceCulture);
            }
        }
        
        public static string Gator_LipsPeriod {
            get {
                return ResourceManager.GetString("Gator_LipsPeriod", resourceCulture);
            }
        }
        
        public static string Gator_LipsPeriodDesc {
            get {
                return ResourceManager.GetString("Gator_LipsPeriodDesc", resourceCulture);
            }
        }
        
        public static string Gator_LipsShift {
            get {
                return ResourceManager.GetString("Gator_LipsShift", resourceCulture);
            }
        }
        
        public static string Gator_LipsShiftDesc {
            get {
                return ResourceManager.GetString("Gator_LipsShiftDesc", resourceCulture);
            }
        }
        
        public static string Gator_MAType {
            get {
                return ResourceManager.GetString("Gator_MAType", resourceCulture);
            }
        }
        
        public static string Gator_MATypeDesc {
            get {
                return ResourceManager.GetString("Gator_MATypeDesc", resourceCulture);
            }
        }
        
        public static string Gator_PriceType {
            get {
                return ResourceManager.GetString("Gator_PriceType", resourceCulture);
            }
        }
        
        public static string Gator_PriceTypeDesc {
            get {
                return ResourceManager.GetString("Gator_PriceTypeDesc", resourceCulture);
            }
        }
        
        public static string Gator_TeethPeriod {
            get {
                return ResourceManager.GetString("Gator_TeethPeriod", resourceCulture);
            }
        }
        
        public static string Gator_TeethPeriodDesc {
            get {
                return ResourceManager.GetString("Gator_TeethPeriodDesc", resourceCulture);
            }
        }
        
        public static string Gator_TeethShift {
            get {
                return ResourceManager.GetString("Gator_TeethShift", resourceCulture);
            }
        }
        
        public static string Gator_TeethShiftDesc {
            get {
                return ResourceManager.GetString("Gator_TeethShiftDesc", resourceCulture);
            }
        }
        
        public static string Ichimoku_KijunSen {
            get {
                return ResourceManager.GetString("Ichimoku_KijunSen", resourceCulture);
            }
        }
        
        public static string Ichimoku_KijunSenDesc {
            get {
                return ResourceManager.GetString("Ichimoku_KijunSenDesc", resourceCulture);
            }
        }
        
        public static string Ichimoku_SenkouSpanB {
            get {
                return ResourceManager.GetString("Ichimoku_SenkouSpanB", resourceCulture);
            }
        }
        
        public static string Ichimoku_SenkouSpanBDesc {
            get {
                return ResourceManager.GetString("Ichimoku_SenkouSpanBDesc", resourceCulture);
            }
        }
        
        public static string Ichimoku_TenkanSen {
            get {
                return ResourceManager.GetString("Ichimoku_TenkanSen", resourceCulture);
            }
        }
        
        public static string Ichimoku_TenkanSenDesc {
            get {
                return ResourceManager.GetString("Ichimoku_TenkanSenDesc", resourceCulture);
            }
        }
        
        public static string IDABORT {
            get {
                return ResourceManager.GetString("IDABORT", resourceCulture);
            }
        }
        
        public static string IDCANCEL {
            get {
                return ResourceManager.GetString("IDCANCEL", resourceCulture);
            }
        }
        
        public static string IDCONTINUE {
            get {
                return ResourceManager.GetString("IDCONTINUE", resourceCulture);
            }
        }
        
        public static string IDIGNORE {
            get {
                return ResourceManager.GetString("IDIGNORE", resourceCulture);
            }
        }
        
        public static string IDNO {
            get {
                return ResourceManager.GetString("IDNO", resourceCulture);
            }
        }
        
        public static string IDOK {
            get {
                return ResourceManager.GetString("IDOK", resourceCulture);
            }
        }
        
        public static string IDRETRY {
            get {
                return ResourceManager.GetString("IDRETRY", resourceCulture);
            }
        }
        
        public static string IDTRYAGAIN {
            get {
                return ResourceManager.GetString("IDTRYAGAIN", resourceCulture);
            }
        }
        
        public static string IDYES {
            get {
                return ResourceManager.GetString("IDYES", resourceCulture);
            }
        }
        
        public static string IND_AC {
            get {
                return ResourceManager.GetString("IND_AC", resourceCulture);
            }
        }
        
        public static string IND_ACDesc {
            get {
                return ResourceManager.GetString("IND_ACDesc", resourceCulture);
            }
        }
        
        public static string IND_ADX {
            get {
                return ResourceManager.GetString("IND_ADX", resourceCulture);
            }
        }
        
        public static string IND_ADXDesc {
            get {
                return ResourceManager.GetString("IND_ADXDesc", resourceCulture);
            }
        }
        
        public static string IND_Alligator {
            get {
                return ResourceManager.GetString("IND_Alligator", resourceCulture);
            }
        }
        
        public static string IND_AlligatorDesc {
            get {
                return ResourceManager.GetString("IND_AlligatorDesc", resourceCulture);
            }
        }
        
        public static string IND_ATR {
            get {
                return ResourceManager.GetString("IND_ATR", resourceCulture);
            }
        }
        
        public static string IND_ATRDesc {
            get {
                return ResourceManager.GetString("IND_ATRDesc", resourceCulture);
            }
        }
        
        public static string IND_Bands {
            get {
                return ResourceManager.GetString("IND_Bands", resourceCulture);
            }
        }
        
        public static string IND_BandsDesc {
            get {
                return ResourceManager.GetString("IND_BandsDesc", resourceCulture);
            }
        }
        
        public static string IND_Bear {
            get {
                return ResourceManager.GetString("IND_Bear", resourceCulture);
            }
        }
        
        public static string IND_BearDesc {
            get {
                return ResourceManager.GetString("IND_BearDesc", resourceCulture);
            }
        }
        
        public static string IND_Bulls {
            get {
                return ResourceManager.GetString("IND_Bulls", resourceCulture);
            }
        }
        
        public static string IND_BullsDesc {
            get {
                return ResourceManager.GetString("IND_BullsDesc", resourceCulture);
            }
        }
        
        public static string IND_CCI {
            get {
                return ResourceManager.GetString("IND_CCI", resourceCulture);
            }
        }
        
        public static string IND_CCIDesc {
            get {
                return ResourceManager.GetString("IND_CCIDesc", resourceCulture);
            }
        }
        
        public static string IND_EMA {
            get {
                return ResourceManager.GetString("IND_EMA", resourceCulture);
            }
        }
        
        public static string IND_EMADesc {
            get {
                return ResourceManager.GetString("IND_EMADesc", resourceCulture);
            }
        }
        
        public static string IND_Envelopes {
            get {
                return ResourceManager.GetString("IND_Envelopes", resourceCulture);
            }
        }
        
        public static string IND_EnvelopesDesc {
            get {
                return ResourceManager.GetString("IND_EnvelopesDesc", resourceCulture);
            }
        }
        
        public static string IND_Fractals {
            get {
                return ResourceManager.GetString("IND_Fractals", resourceCulture);
            }
        }
        
        public static string IND_FractalsDesc {
            get {
                return ResourceManager.GetString("IND_FractalsDesc", resourceCulture);
            }
        }
        
        public static string IND_Gator {
            get {
                return ResourceManager.GetString("IND_Gator", resourceCulture);
            }
        }
        
        public static string IND_GatorDesc {
            get {
                return ResourceManager.GetString("IND_GatorDesc", resourceCulture);
            }
        }
        
        public static string IND_Ichimoku {
            get {
                return ResourceManager.GetString("IND_Ichimoku", resourceCulture);
            }
        }
        
        public static string IND_IchimokuDesc {
            get {
                return ResourceManager.GetString("IND_IchimokuDesc", resourceCulture);
            }
        }
        
        public static string IND_MACD {
            get {
                return ResourceManager.GetString("IND_MACD", resourceCulture);
            }
        }
        
        public static string IND_MACDDesc {
            get {
                return ResourceManager.GetString("IND_MACDDesc", resourceCulture);
            }
        }
        
        public static string IND_Momentum {
            get {
                return ResourceManager.GetString("IND_Momentum", resourceCulture);
            }
        }
        
        public static string IND_MomentumDesc {
            get {
                return ResourceManager.GetString("IND_MomentumDesc", resourceCulture);
            }
        }
        
        public static string IND_OsMA {
            get {
                return ResourceManager.GetString("IND_OsMA", resourceCulture);
            }
        }
        
        public static string IND_OsMADesc {
            get {
                return ResourceManager.GetString("IND_OsMADesc", resourceCulture);
            }
        }
        
        public static string IND_RSI {
            get {
                return ResourceManager.GetString("IND_RSI", resourceCulture);
            }
        }
        
        public static string IND_RSIDesc {
            get {
                return ResourceManager.GetString("IND_RSIDesc", resourceCulture);
            }
        }
        
        public static string IND_SMA {
            get {
                return ResourceManager.GetString("IND_SMA", resourceCulture);
            }
        }
        
        public static string IND_SMADesc {
            get {
                return ResourceManager.GetString("IND_SMADesc", resourceCulture);
            }
        }
        
        public static string IND_Stochastic {
            get {
                return ResourceManager.GetString("IND_Stochastic", resourceCulture);
            }
        }
        
        public static string IND_StochasticDesc {
            get {
                return ResourceManager.GetString("IND_StochasticDesc", resourceCulture);
            }
        }
        
        public static string IND_WPR {
            get {
                return ResourceManager.GetString("IND_WPR", resourceCulture);
            }
        }
        
        public static string IND_WPRDesc {
            get {
                return ResourceManager.GetString("IND_WPRDesc", resourceCulture);
            }
        }
        
        public static string INDAC_BasePrice {
            get {
                return ResourceManager.GetString("INDAC_BasePrice", resourceCulture);
            }
        }
        
        public static string INDAC_BasePriceDesc {
            get {
                return ResourceManager.GetString("INDAC_BasePriceDesc", resourceCulture);
            }
        }
        
        public static string INDAC_FastMA {
            get {
                return ResourceManager.GetString("INDAC_FastMA", resourceCulture);
            }
        }
        
        public static string INDAC_FastMADesc {
            get {
                return ResourceManager.GetString("INDAC_FastMADesc", resourceCulture);
            }
        }
        
        public static string INDAC_FormingMA {
            get {
                return ResourceManager.GetString("INDAC_FormingMA", resourceCulture);
            }
        }
        
        public static string INDAC_FormingMADesc {
            get {
                return ResourceManager.GetString("INDAC_FormingMADesc", resourceCulture);
            }
        }
        
        public static string INDAC_SlowMA {
            get {
                return ResourceManager.GetString("INDAC_SlowMA", resourceCulture);
            }
        }
        
        public static string INDAC_SlowMADesc {
            get {
                return ResourceManager.GetString("INDAC_SlowMADesc", resourceCulture);
            }
        }
        
        public static string INDAC_Smoothing {
            get {
                return ResourceManager.GetString("INDAC_Smoothing", resourceCulture);
            }
        }
        
        public static string INDAC_SmoothingDesc {
            get {
                return ResourceManager.GetString("INDAC_SmoothingDesc", resourceCulture);
            }
        }
        
        public static string INDADX_IndicatorPeriod {
            get {
                return ResourceManager.GetString("INDADX_IndicatorPeriod", resourceCulture);
            }
        }
        
        public static string INDADX_IndicatorPeriodDesc {
            get {
                return ResourceManager.GetString("INDADX_IndicatorPeriodDesc", resourceCulture);
            }
        }
        
        public static string INDADX_PriceType {
            get {
                return ResourceManager.GetString("INDADX_PriceType", resourceCulture);
            }
        }
        
        public static string INDADX_PriceTypeDesc {
            get {
                return ResourceManager.GetString("INDADX_PriceTypeDesc", resourceCulture);
            }
        }
        
        public static string INDADX_SeriesDIMinus {
            get {
                return ResourceManager.GetString("INDADX_SeriesDIMinus", resourceCulture);
            }
        }
        
        public static string INDADX_SeriesDIPlus {
            get {
                return ResourceManager.GetString("INDADX_SeriesDIPlus", resourceCulture);
            }
        }
        
        public static string INDALLIGATOR_SeriesJaw {
            get {
                return ResourceManager.GetString("INDALLIGATOR_SeriesJaw", resourceCulture);
            }
        }
        
        public static string INDALLIGATOR_SeriesLips {
            get {
                return ResourceManager.GetString("INDALLIGATOR_SeriesLips", resourceCulture);
            }
        }
        
        public static string INDALLIGATOR_SeriesTeeth {
            get {
                return ResourceManager.GetString("INDALLIGATOR_SeriesTeeth", resourceCulture);
            }
        }
        
        public static string INDBANDS_SeriesHigh {
            get {
                return ResourceManager.GetString("INDBANDS_SeriesHigh", resourceCulture);
            }
        }
        
        public static string INDBANDS_SeriesLow {
            get {
                return ResourceManager.GetString("INDBANDS_SeriesLow", resourceCulture);
            }
        }
        
        public static string INDBASE_IndDigits {
            get {
                return ResourceManager.GetString("INDBASE_IndDigits", resourceCulture);
            }
        }
        
        public static string INDBASE_IsOverlay {
            get {
                return ResourceManager.GetString("INDBASE_IsOverlay", resourceCulture);
            }
        }
        
        public static string INDBASE_Levels {
            get {
                return ResourceManager.GetString("INDBASE_Levels", resourceCulture);
            }
        }
        
        public static string INDBASE_Series {
            get {
                return ResourceManager.GetString("INDBASE_Series", resourceCulture);
            }
        }
        
        public static string INDBASE_ShortName {
            get {
                return ResourceManager.GetString("INDBASE_ShortName", resourceCulture);
            }
        }
        
        public static string INDCAT_IndicatorSeries {
            get {
                return ResourceManager.GetString("INDCAT_IndicatorSeries", resourceCulture);
            }
        }
        
        public static string INDCAT_Misc {
            get {
                return ResourceManager.GetString("INDCAT_Misc", resourceCulture);
            }
        }
        
        public static string INDCAT_Settings {
            get {
                return ResourceManager.GetString("INDCAT_Settings", resourceCulture);
            }
        }
        
        public static string INDENVELOPES_SeriesLower {
            get {
                return ResourceManager.GetString("INDENVELOPES_SeriesLower", resourceCulture);
            }
        }
        
        public static string INDENVELOPES_SeriesUpper {
            get {
                return ResourceManager.GetString("INDENVELOPES_SeriesUpper", resourceCulture);
            }
        }
        
        public static string INDFRACTALS_SeriesDown {
            get {
                return ResourceManager.GetString("INDFRACTALS_SeriesDown", resourceCulture);
            }
        }
        
        public static string INDFRACTALS_SeriesUp {
            get {
                return ResourceManager.GetString("INDFRACTALS_SeriesUp", resourceCulture);
            }
        }
        
        public static string INDGATOR_SeriesDown {
            get {
                return ResourceManager.GetString("INDGATOR_SeriesDown", resourceCulture);
            }
        }
        
        public static string INDGATOR_SeriesUp {
            get {
                return ResourceManager.GetString("INDGATOR_SeriesUp", resourceCulture);
            }
        }
        
        public static string IndicatorADXLineType_MODE_MAIN {
            get {
                return ResourceManager.GetString("IndicatorADXLineType_MODE_MAIN", resourceCulture);
            }
        }
        
        public static string IndicatorADXLineType_MODE_MINUSDI {
            get {
                return ResourceManager.GetString("IndicatorADXLineType_MODE_MINUSDI", resourceCulture);
            }
        }
        
        public static string IndicatorADXLineType_MODE_PLUSDI {
            get {
                return ResourceManager.GetString("IndicatorADXLineType_MODE_PLUSDI", resourceCulture);
            }
        }
        
        public static string IndicatorAligatorLineType_MODE_GATORJAW {
            get {
                return ResourceManager.GetString("IndicatorAligatorLineType_MODE_GATORJAW", resourceCulture);
            }
        }
        
        public static string IndicatorAligatorLineType_MODE_GATORLIPS {
            get {
                return ResourceManager.GetString("IndicatorAligatorLineType_MODE_GATORLIPS", resourceCulture);
            }
        }
        
        public static string IndicatorAligatorLineType_MODE_GATORTEETH {
            get {
                return ResourceManager.GetString("IndicatorAligatorLineType_MODE_GATORTEETH", resourceCulture);
            }
        }
        
        public static string IndicatorLevelsDesc {
            get {
                return ResourceManager.GetString("IndicatorLevelsDesc", resourceCulture);
            }
        }
        
        public static string IndicatorLineIchimoku_MODE_CHINKOUSPAN {
            get {
                return ResourceManager.GetString("IndicatorLineIchimoku_MODE_CHINKOUSPAN", resourceCulture);
            }
        }
        
        public static string IndicatorLineIchimoku_MODE_KIJUNSEN {
            get {
                return ResourceManager.GetString("IndicatorLineIchimoku_MODE_KIJUNSEN", resourceCulture);
            }
        }
        
        public static string IndicatorLineIchimoku_MODE_SENKOUSPANA {
            get {
                return ResourceManager.GetString("IndicatorLineIchimoku_MODE_SENKOUSPANA", resourceCulture);
            }
        }
        
        public static string IndicatorLineIchimoku_MODE_SENKOUSPANB {
            get {
                return ResourceManager.GetString("IndicatorLineIchimoku_MODE_SENKOUSPANB", resourceCulture);
            }
        }
        
        public static string IndicatorLineIchimoku_MODE_TENKANSEN {
            get {
                return ResourceManager.GetString("IndicatorLineIchimoku_MODE_TENKANSEN", resourceCulture);
            }
        }
        
        public static string IndicatorLineMainSignal_MODE_MAIN {
            get {
                return ResourceManager.GetString("IndicatorLineMainSignal_MODE_MAIN", resourceCulture);
            }
        }
        
        public static string IndicatorLineMainSignal_MODE_SIGNAL {
            get {
                return ResourceManager.GetString("IndicatorLineMainSignal_MODE_SIGNAL", resourceCulture);
            }
        }
        
        public static string INDICHIMOKU_SeriesChinkouSpan {
            get {
                return ResourceManager.GetString("INDICHIMOKU_SeriesChinkouSpan", resourceCulture);
            }
        }
        
        public static string INDICHIMOKU_SeriesKijunSen {
            get {
                return ResourceManager.GetString("INDICHIMOKU_SeriesKijunSen", resourceCulture);
            }
        }
        
        public static string INDICHIMOKU_SeriesSenkouSpanA {
            get {
                return ResourceManager.GetString("INDICHIMOKU_SeriesSenkouSpanA", resourceCulture);
            }
        }
        
        public static string INDICHIMOKU_SeriesSenkouSpanA2 {
            get {
                return ResourceManager.GetString("INDICHIMOKU_SeriesSenkouSpanA2", resourceCulture);
            }
        }
        
        public static string INDICHIMOKU_SeriesSenkouSpanB {
            get {
                return ResourceManager.GetString("INDICHIMOKU_SeriesSenkouSpanB", resourceCulture);
            }
        }
        
        public static string INDICHIMOKU_SeriesSenkouSpanB2 {
            get {
                return ResourceManager.GetString("INDICHIMOKU_SeriesSenkouSpanB2", resourceCulture);
            }
        }
        
        public static string INDICHIMOKU_SeriesTenkanSen {
            get {
                return ResourceManager.GetString("INDICHIMOKU_SeriesTenkanSen", resourceCulture);
            }
        }
        
        public static string INDLevel_Color {
            get {
                return ResourceManager.GetString("INDLevel_Color", resourceCulture);
            }
        }
        
        public static string INDLevel_Style {
            get {
                return ResourceManager.GetString("INDLevel_Style", resourceCulture);
            }
        }
        
        public static string INDLevel_Values {
            get {
                return ResourceManager.GetString("INDLevel_Values", resourceCulture);
            }
        }
        
        public static string INDLevel_Width {
            get {
                return ResourceManager.GetString("INDLevel_Width", resourceCulture);
            }
        }
        
        public static string INDMACD_SeriesSignal {
            get {
                return ResourceManager.GetString("INDMACD_SeriesSignal", resourceCulture);
            }
        }
        
        public static string INDMISC_indicator_maximum {
            get {
                return ResourceManager.GetString("INDMISC_indicator_maximum", resourceCulture);
            }
        }
        
        public static string INDMISC_indicator_minimum {
            get {
                return ResourceManager.GetString("INDMISC_indicator_minimum", resourceCulture);
            }
        }
        
        public static string INDMISC_use_maximum {
            get {
                return ResourceManager.GetString("INDMISC_use_maximum", resourceCulture);
            }
        }
        
        public static string INDMISC_use_minimum {
            get {
                return ResourceManager.GetString("INDMISC_use_minimum", resourceCulture);
            }
        }
        
        public static string INDSERIES_ClassName {
            get {
                return ResourceManager.GetString("INDSERIES_ClassName", resourceCulture);
            }
        }
        
        public static string INDSERIES_Color {
            get {
                return ResourceManager.GetString("INDSERIES_Color", resourceCulture);
            }
        }
        
        public static string INDSERIES_Name {
            get {
                return ResourceManager.GetString("INDSERIES_Name", resourceCulture);
            }
        }
        
        public static string INDSERIES_Shift {
            get {
                return ResourceManager.GetString("INDSERIES_Shift", resourceCulture);
            }
        }
        
        public static string INDSERIES_StartIndexDraw {
            get {
                return ResourceManager.GetString("INDSERIES_StartIndexDraw", resourceCulture);
            }
        }
        
        public static string INDSERIES_Style {
            get {
                return ResourceManager.GetString("INDSERIES_Style", resourceCulture);
            }
        }
        
        public static string INDSERIES_Type {
            get {
                return ResourceManager.GetString("INDSERIES_Type", resourceCulture);
            }
        }
        
        public static string INDSERIES_Width {
            get {
                return ResourceManager.GetString("INDSERIES_Width", resourceCulture);
            }
        }
        
        public static string INDSTOCHASTIC_SeriesSignal {
            get {
                return ResourceManager.GetString("INDSTOCHASTIC_SeriesSignal", resourceCulture);
            }
        }
        
        public static string MACD_FastPeriod {
            get {
                return ResourceManager.GetString("MACD_FastPeriod", resourceCulture);
            }
        }
        
        public static string MACD_FastPeriodDesc {
            get {
                return ResourceManager.GetString("MACD_FastPeriodDesc", resourceCulture);
            }
        }
        
        public static string MACD_PriceType {
            get {
                return ResourceManager.GetString("MACD_PriceType", resourceCulture);
            }
        }
        
        public static string MACD_PriceTypeDesc {
            get {
                return ResourceManager.GetString("MACD_PriceTypeDesc", resourceCulture);
            }
        }
        
        public static string MACD_SignalPeriod {
            get {
                return ResourceManager.GetString("MACD_SignalPeriod", resourceCulture);
            }
        }
        
        public static string MACD_SignalPeriodDesc {
            get {
                return ResourceManager.GetString("MACD_SignalPeriodDesc", resourceCulture);
            }
        }
        
        public static string MACD_SlowPeriod {
            get {
                return ResourceManager.GetString("MACD_SlowPeriod", resourceCulture);
            }
        }
        
        public static string MACD_SlowPeriodDesc {
            get {
                return ResourceManager.GetString("MACD_SlowPeriodDesc", resourceCulture);
            }
        }
        
        public static string MarketInfo_MODE_ASK {
            get {
                return ResourceManager.GetString("MarketInfo_MODE_ASK", resourceCulture);
            }
        }
        
        public static string MarketInfo_MODE_BID {
            get {
                return ResourceManager.GetString("MarketInfo_MODE_BID", resourceCulture);
            }
        }
        
        public static string MarketInfo_MODE_DIGITS {
            get {
                return ResourceManager.GetString("MarketInfo_MODE_DIGITS", resourceCulture);
            }
        }
        
        public static string MarketInfo_MODE_EXPIRATION {
            get {
                return ResourceManager.GetString("MarketInfo_MODE_EXPIRATION", resourceCulture);
            }
        }
        
        public static string MarketInfo_MODE_FREEZELEVEL {
            get {
                return ResourceManager.GetString("MarketInfo_MODE_FREEZELEVEL", resourceCulture);
            }
        }
        
        public static string MarketInfo_MODE_HIGH {
            get {
                return ResourceManager.GetString("MarketInfo_MODE_HIGH", resourceCulture);
            }
        }
        
        public static string MarketInfo_MODE_LOTSIZE {
            get {
                return ResourceManager.GetString("MarketInfo_MODE_LOTSIZE", resourceCulture);
            }
        }
        
        public static string MarketInfo_MODE_LOTSTEP {
            get {
                return ResourceManager.GetString("MarketInfo_MODE_LOTSTEP", resourceCulture);
            }
        }
        
        public static string MarketInfo_MODE_LOW {
            get {
                return ResourceManager.GetString("MarketInfo_MODE_LOW", resourceCulture);
            }
        }
        
        public static string MarketInfo_MODE_MARGINCALCMODE {
            get {
                return ResourceManager.GetString("MarketInfo_MODE_MARGINCALCMODE", resourceCulture);
            }
        }
        
        public static string MarketInfo_MODE_MARGINHEDGED {
            get {
                return ResourceManager.GetString("MarketInfo_MODE_MARGINHEDGED", resourceCulture);
            }
        }
        
        public static string MarketInfo_MODE_MARGININIT {
            get {
                return ResourceManager.GetString("MarketInfo_MODE_MARGININIT", resourceCulture);
            }
        }
        
        public static string MarketInfo_MODE_MARGINMAINTENANCE {
            get {
                return ResourceManager.GetString("MarketInfo_MODE_MARGINMAINTENANCE", resourceCulture);
            }
        }
        
        public static string MarketInfo_MODE_MARGINREQUIRED {
            get {
                return ResourceManager.GetString("MarketInfo_MODE_MARGINREQUIRED", resourceCulture);
            }
        }
        
        public static string MarketInfo_MODE_MAXLOT {
            get {
                return ResourceManager.GetString("MarketInfo_MODE_MAXLOT", resourceCulture);
            }
        }
        
        public static string MarketInfo_MODE_MINLOT {
            get {
                return ResourceManager.GetString("MarketInfo_MODE_MINLOT", resourceCulture);
            }
        }
        
        public static string MarketInfo_MODE_POINT {
            get {
                return ResourceManager.GetString("MarketInfo_MODE_POINT", resourceCulture);
            }
        }
        
        public static string MarketInfo_MODE_PROFITCALCMODE {
            get {
                return ResourceManager.GetString("MarketInfo_MODE_PROFITCALCMODE", resourceCulture);
            }
        }
        
        public static string MarketInfo_MODE_SPREAD {
            get {
                return ResourceManager.GetString("MarketInfo_MODE_SPREAD", resourceCulture);
            }
        }
        
        public static string MarketInfo_MODE_STARTING {
            get {
                return ResourceManager.GetString("MarketInfo_MODE_STARTING", resourceCulture);
            }
        }
        
        public static string MarketInfo_MODE_STOPLEVEL {
            get {
                return ResourceManager.GetString("MarketInfo_MODE_STOPLEVEL", resourceCulture);
            }
        }
        
        public static string MarketInfo_MODE_SWAPLONG {
            get {
                return ResourceManager.GetString("MarketInfo_MODE_SWAPLONG", resourceCulture);
            }
        }
        
        public static string MarketInfo_MODE_SWAPSHORT {
            get {
                return ResourceManager.GetString("MarketInfo_MODE_SWAPSHORT", resourceCulture);
            }
        }
        
        public static string MarketInfo_MODE_SWAPTYPE {
            get {
                return ResourceManager.GetString("MarketInfo_MODE_SWAPTYPE", resourceCulture);
            }
        }
        
        public static string MarketInfo_MODE_TICKSIZE {
            get {
                return ResourceManager.GetString("MarketInfo_MODE_TICKSIZE", resourceCulture);
            }
        }
        
        public static string MarketInfo_MODE_TICKVALUE {
            get {
                return ResourceManager.GetString("MarketInfo_MODE_TICKVALUE", resourceCulture);
            }
        }
        
        public static string MarketInfo_MODE_TIME {
            get {
                return ResourceManager.GetString("MarketInfo_MODE_TIME", resourceCulture);
            }
        }
        
        public static string MarketInfo_MODE_TRADEALLOWED {
            get {
                return ResourceManager.GetString("MarketInfo_MODE_TRADEALLOWED", resourceCulture);
            }
        }
        
        public static string MODE_CHINKOUSPAN {
            get {
                return ResourceManager.GetString("MODE_CHINKOUSPAN", resourceCulture);
            }
        }
        
        public static string MODE_CLOSE {
            get {
                return ResourceManager.GetString("MODE_CLOSE", resourceCulture);
            }
        }
        
        public static string MODE_EMA {
            get {
                return ResourceManager.GetString("MODE_EMA", resourceCulture);
            }
        }
        
        public static string MODE_HIGH {
            get {
                return ResourceManager.GetString("MODE_HIGH", resourceCulture);
            }
        }
        
        public static string MODE_KIJUNSEN {
            get {
                return ResourceManager.GetString("MODE_KIJUNSEN", resourceCulture);
            }
        }
        
        public static string MODE_LOW {
            get {
                return ResourceManager.GetString("MODE_LOW", resourceCulture);
            }
        }
        
        public static string MODE_LOWER {
            get {
                return ResourceManager.GetString("MODE_LOWER", resourceCulture);
            }
        }
        
        public static string MODE_LWMA {
            get {
                return ResourceManager.GetString("MODE_LWMA", resourceCulture);
            }
        }
        
        public static string MODE_OPEN {
            get {
                return ResourceManager.GetString("MODE_OPEN", resourceCulture);
            }
        }
        
        public static string MODE_SENKOUSPANA {
            get {
                return ResourceManager.GetString("MODE_SENKOUSPANA", resourceCulture);
            }
        }
        
        public static string MODE_SENKOUSPANB {
            get {
                return ResourceManager.GetString("MODE_SENKOUSPANB", resourceCulture);
            }
        }
        
        public static string MODE_SMA {
            get {
                return ResourceManager.GetString("MODE_SMA", resourceCulture);
            }
        }
        
        public static string MODE_SMMA {
            get {
                return ResourceManager.GetString("MODE_SMMA", resourceCulture);
            }
        }
        
        public static string MODE_TENKANSEN {
            get {
                return ResourceManager.GetString("MODE_TENKANSEN", resourceCulture);
            }
        }
        
        public static string MODE_TIME {
            get {
                return ResourceManager.GetString("MODE_TIME", resourceCulture);
            }
        }
        
        public static string MODE_UPPER {
            get {
                return ResourceManager.GetString("MODE_UPPER", resourceCulture);
            }
        }
        
        public static string MODE_VOLUME {
            get {
                return ResourceManager.GetString("MODE_VOLUME", resourceCulture);
            }
        }
        
        public static string Momentum_IndicatorPeriod {
            get {
                return ResourceManager.GetString("Momentum_IndicatorPeriod", resourceCulture);
            }
        }
        
        public static string Momentum_IndicatorPeriod1 {
            get {
                return ResourceManager.GetString("Momentum_IndicatorPeriod1", resourceCulture);
            }
        }
        
        public static string Momentum_PriceType {
            get {
                return ResourceManager.GetString("Momentum_PriceType", resourceCulture);
            }
        }
        
        public static string Momentum_PriceTypeDesc {
            get {
                return ResourceManager.GetString("Momentum_PriceTypeDesc", resourceCulture);
            }
        }
        
        public static string MqlDashStyle_Dash {
            get {
                return ResourceManager.GetString("MqlDashStyle_Dash", resourceCulture);
            }
        }
        
        public static string MqlDashStyle_DashDot {
            get {
                return ResourceManager.GetString("MqlDashStyle_DashDot", resourceCulture);
            }
        }
        
        public static string MqlDashStyle_DashDotDot {
            get {
                return ResourceManager.GetString("MqlDashStyle_DashDotDot", resourceCulture);
            }
        }
        
        public static string MqlDashStyle_Dot {
            get {
                return ResourceManager.GetString("MqlDashStyle_Dot", resourceCulture);
            }
        }
        
        public static string MqlDashStyle_Solid {
            get {
                return ResourceManager.GetString("MqlDashStyle_Solid", resourceCulture);
            }
        }
        
        public static string MqlDashStyle_Unknown {
            get {
                return ResourceManager.GetString("MqlDashStyle_Unknown", resourceCulture);
            }
        }
        
        public static string OBJ_ARROW {
            get {
                return ResourceManager.GetString("OBJ_ARROW", resourceCulture);
            }
        }
        
        public static string OBJ_ARROWDesc {
            get {
                return ResourceManager.GetString("OBJ_ARROWDesc", resourceCulture);
            }
        }
        
        public static string OBJ_CHANNEL {
            get {
                return ResourceManager.GetString("OBJ_CHANNEL", resourceCulture);
            }
        }
        
        public static string OBJ_CHANNELDesc {
            get {
                return ResourceManager.GetString("OBJ_CHANNELDesc", resourceCulture);
            }
        }
        
        public static string OBJ_CYCLES {
            get {
                return ResourceManager.GetString("OBJ_CYCLES", resourceCulture);
            }
        }
        
        public static string OBJ_CYCLESDesc {
            get {
                return ResourceManager.GetString("OBJ_CYCLESDesc", resourceCulture);
            }
        }
        
        public static string OBJ_ELLIPSE {
            get {
                return ResourceManager.GetString("OBJ_ELLIPSE", resourceCulture);
            }
        }
        
        public static string OBJ_ELLIPSEDesc {
            get {
                return ResourceManager.GetString("OBJ_ELLIPSEDesc", resourceCulture);
            }
        }
        
        public static string OBJ_EXPANSION {
            get {
                return ResourceManager.GetString("OBJ_EXPANSION", resourceCulture);
            }
        }
        
        public static string OBJ_EXPANSIONDesc {
            get {
                return ResourceManager.GetString("OBJ_EXPANSIONDesc", resourceCulture);
            }
        }
        
        public static string OBJ_FIBO {
            get {
                return ResourceManager.GetString("OBJ_FIBO", resourceCulture);
            }
        }
        
        public static string OBJ_FIBOARC {
            get {
                return ResourceManager.GetString("OBJ_FIBOARC", resourceCulture);
            }
        }
        
        public static string OBJ_FIBOARCDesc {
            get {
                return ResourceManager.GetString("OBJ_FIBOARCDesc", resourceCulture);
            }
        }
        
        public static string OBJ_FIBOCHANNEL {
            get {
                return ResourceManager.GetString("OBJ_FIBOCHANNEL", resourceCulture);
            }
        }
        
        public static string OBJ_FIBOCHANNELDesc {
            get {
                return ResourceManager.GetString("OBJ_FIBOCHANNELDesc", resourceCulture);
            }
        }
        
        public static string OBJ_FIBODesc {
            get {
                return ResourceManager.GetString("OBJ_FIBODesc", resourceCulture);
            }
        }
        
        public static string OBJ_FIBOFAN {
            get {
                return ResourceManager.GetString("OBJ_FIBOFAN", resourceCulture);
            }
        }
        
        public static string OBJ_FIBOFANDesc {
            get {
                return ResourceManager.GetString("OBJ_FIBOFANDesc", resourceCulture);
            }
        }
        
        public static string OBJ_FIBOTIMES {
            get {
                return ResourceManager.GetString("OBJ_FIBOTIMES", resourceCulture);
            }
        }
        
        public static string OBJ_FIBOTIMESDesc {
            get {
                return ResourceManager.GetString("OBJ_FIBOTIMESDesc", resourceCulture);
            }
        }
        
        public static string OBJ_FREEHAND {
            get {
                return ResourceManager.GetString("OBJ_FREEHAND", resourceCulture);
            }
        }
        
        public static string OBJ_FREEHANDDesc {
            get {
                return ResourceManager.GetString("OBJ_FREEHANDDesc", resourceCulture);
            }
        }
        
        public static string OBJ_GANNFAN {
            get {
                return ResourceManager.GetString("OBJ_GANNFAN", resourceCulture);
            }
        }
        
        public static string OBJ_GANNFANDesc {
            get {
                return ResourceManager.GetString("OBJ_GANNFANDesc", resourceCulture);
            }
        }
        
        public static string OBJ_GANNGRID {
            get {
                return ResourceManager.GetString("OBJ_GANNGRID", resourceCulture);
            }
        }
        
        public static string OBJ_GANNGRIDDesc {
            get {
                return ResourceManager.GetString("OBJ_GANNGRIDDesc", resourceCulture);
            }
        }
        
        public static string OBJ_GANNLINE {
            get {
                return ResourceManager.GetString("OBJ_GANNLINE", resourceCulture);
            }
        }
        
        public static string OBJ_GANNLINEDesc {
            get {
                return ResourceManager.GetString("OBJ_GANNLINEDesc", resourceCulture);
            }
        }
        
        public static string OBJ_HLINE {
            get {
                return ResourceManager.GetString("OBJ_HLINE", resourceCulture);
            }
        }
        
        public static string OBJ_HLINEDesc {
            get {
                return ResourceManager.GetString("OBJ_HLINEDesc", resourceCulture);
            }
        }
        
        public static string OBJ_LABEL {
            get {
                return ResourceManager.GetString("OBJ_LABEL", resourceCulture);
            }
        }
        
        public static string OBJ_LABELDesc {
            get {
                return ResourceManager.GetString("OBJ_LABELDesc", resourceCulture);
            }
        }
        
        public static string OBJ_NONE {
            get {
                return ResourceManager.GetString("OBJ_NONE", resourceCulture);
            }
        }
        
        public static string OBJ_PITCHFORK {
            get {
                return ResourceManager.GetString("OBJ_PITCHFORK", resourceCulture);
            }
        }
        
        public static string OBJ_PITCHFORKDesc {
            get {
                return ResourceManager.GetString("OBJ_PITCHFORKDesc", resourceCulture);
            }
        }
        
        public static string OBJ_QUADRANTLINES {
            get {
                return ResourceManager.GetString("OBJ_QUADRANTLINES", resourceCulture);
            }
        }
        
        public static string OBJ_QUADRANTLINESDesc {
            get {
                return ResourceManager.GetString("OBJ_QUADRANTLINESDesc", resourceCulture);
            }
        }
        
        public static string OBJ_RECTANGLE {
            get {
                return ResourceManager.GetString("OBJ_RECTANGLE", resourceCulture);
            }
        }
        
        public static string OBJ_RECTANGLEDesc {
            get {
                return ResourceManager.GetString("OBJ_RECTANGLEDesc", resourceCulture);
            }
        }
        
        public static string OBJ_REGRESSION {
            get {
                return ResourceManager.GetString("OBJ_REGRESSION", resourceCulture);
            }
        }
        
        public static string OBJ_REGRESSIONDesc {
            get {
                return ResourceManager.GetString("OBJ_REGRESSIONDesc", resourceCulture);
            }
        }
        
        public static string OBJ_SPEEDLINE {
            get {
                return ResourceManager.GetString("OBJ_SPEEDLINE", resourceCulture);
            }
        }
        
        public static string OBJ_SPEEDLINEDesc {
            get {
                return ResourceManager.GetString("OBJ_SPEEDLINEDesc", resourceCulture);
            }
        }
        
        public static string OBJ_STDDEVCHANNEL {
            get {
                return ResourceManager.GetString("OBJ_STDDEVCHANNEL", resourceCulture);
            }
        }
        
        public static string OBJ_STDDEVCHANNELDesc {
            get {
                return ResourceManager.GetString("OBJ_STDDEVCHANNELDesc", resourceCulture);
            }
        }
        
        public static string OBJ_TEXT {
            get {
                return ResourceManager.GetString("OBJ_TEXT", resourceCulture);
            }
        }
        
        public static string OBJ_TEXTDesc {
            get {
                return ResourceManager.GetString("OBJ_TEXTDesc", resourceCulture);
            }
        }
        
        public static string OBJ_TIRONELEVELS {
            get {
                return ResourceManager.GetString("OBJ_TIRONELEVELS", resourceCulture);
            }
        }
        
        public static string OBJ_TIRONELEVELSDesc {
            get {
                return ResourceManager.GetString("OBJ_TIRONELEVELSDesc", resourceCulture);
            }
        }
        
        public static string OBJ_TREND {
            get {
                return ResourceManager.GetString("OBJ_TREND", resourceCulture);
            }
        }
        
        public static string OBJ_TRENDBYANGLE {
            get {
                return ResourceManager.GetString("OBJ_TRENDBYANGLE", resourceCulture);
            }
        }
        
        public static string OBJ_TRENDBYANGLEDesc {
            get {
                return ResourceManager.GetString("OBJ_TRENDBYANGLEDesc", resourceCulture);
            }
        }
        
        public static string OBJ_TRENDDesc {
            get {
                return ResourceManager.GetString("OBJ_TRENDDesc", resourceCulture);
            }
        }
        
        public static string OBJ_TRIANGLE {
            get {
                return ResourceManager.GetString("OBJ_TRIANGLE", resourceCulture);
            }
        }
        
        public static string OBJ_TRIANGLEDesc {
            get {
                return ResourceManager.GetString("OBJ_TRIANGLEDesc", resourceCulture);
            }
        }
        
        public static string OBJ_USERSYBMOL {
            get {
                return ResourceManager.GetString("OBJ_USERSYBMOL", resourceCulture);
            }
        }
        
        public static string OBJ_USERSYBMOLDesc {
            get {
                return ResourceManager.GetString("OBJ_USERSYBMOLDesc", resourceCulture);
            }
        }
        
        public static string OBJ_VLINE {
            get {
                return ResourceManager.GetString("OBJ_VLINE", resourceCulture);
            }
        }
        
        public static string OBJ_VLINEDesc {
            get {
                return ResourceManager.GetString("OBJ_VLINEDesc", resourceCulture);
            }
        }
        
        public static string OBJPROP_ANGLE {
            get {
                return ResourceManager.GetString("OBJPROP_ANGLE", resourceCulture);
            }
        }
        
        public static string OBJPROP_ARROWCODE {
            get {
                return ResourceManager.GetString("OBJPROP_ARROWCODE", resourceCulture);
            }
        }
        
        public static string OBJPROP_BACK {
            get {
                return ResourceManager.GetString("OBJPROP_BACK", resourceCulture);
            }
        }
        
        public static string OBJPROP_COLOR {
            get {
                return ResourceManager.GetString("OBJPROP_COLOR", resourceCulture);
            }
        }
        
        public static string OBJPROP_CORNER {
            get {
                return ResourceManager.GetString("OBJPROP_CORNER", resourceCulture);
            }
        }
        
        public static string OBJPROP_DEVIATION {
            get {
                return ResourceManager.GetString("OBJPROP_DEVIATION", resourceCulture);
            }
        }
        
        public static string OBJPROP_ELLIPSE {
            get {
                return ResourceManager.GetString("OBJPROP_ELLIPSE", resourceCulture);
            }
        }
        
        public static string OBJPROP_FIBOLEVELS {
            get {
                return ResourceManager.GetString("OBJPROP_FIBOLEVELS", resourceCulture);
            }
        }
        
        public static string OBJPROP_FIRSTLEVEL {
            get {
                return ResourceManager.GetString("OBJPROP_FIRSTLEVEL", resourceCulture);
            }
        }
        
        public static string OBJPROP_FONTSIZE {
            get {
                return ResourceManager.GetString("OBJPROP_FONTSIZE", resourceCulture);
            }
        }
        
        public static string OBJPROP_LEVELCOLOR {
            get {
                return ResourceManager.GetString("OBJPROP_LEVELCOLOR", resourceCulture);
            }
        }
        
        public static string OBJPROP_LEVELSTYLE {
            get {
                return ResourceManager.GetString("OBJPROP_LEVELSTYLE", resourceCulture);
            }
        }
        
        public static string OBJPROP_LEVELWIDTH {
            get {
                return ResourceManager.GetString("OBJPROP_LEVELWIDTH", resourceCulture);
            }
        }
        
        public static string OBJPROP_PRICE1 {
            get {
                return ResourceManager.GetString("OBJPROP_PRICE1", resourceCulture);
            }
        }
        
        public static string OBJPROP_PRICE2 {
            get {
                return ResourceManager.GetString("OBJPROP_PRICE2", resourceCulture);
            }
        }
        
        public static string OBJPROP_PRICE3 {
            get {
                return ResourceManager.GetString("OBJPROP_PRICE3", resourceCulture);
            }
        }
        
        public static string OBJPROP_RAY {
            get {
                return ResourceManager.GetString("OBJPROP_RAY", resourceCulture);
            }
        }
        
        public static string OBJPROP_SCALE {
            get {
                return ResourceManager.GetString("OBJPROP_SCALE", resourceCulture);
            }
        }
        
        public static string OBJPROP_STYLE {
            get {
                return ResourceManager.GetString("OBJPROP_STYLE", resourceCulture);
            }
        }
        
        public static string OBJPROP_TIME1 {
            get {
                return ResourceManager.GetString("OBJPROP_TIME1", resourceCulture);
            }
        }
        
        public static string OBJPROP_TIME2 {
            get {
                return ResourceManager.GetString("OBJPROP_TIME2", resourceCulture);
            }
        }
        
        public static string OBJPROP_TIME3 {
            get {
                return ResourceManager.GetString("OBJPROP_TIME3", resourceCulture);
            }
        }
        
        public static string OBJPROP_TIMEFRAMES {
            get {
                return ResourceManager.GetString("OBJPROP_TIMEFRAMES", resourceCulture);
            }
        }
        
        public static string OBJPROP_WIDTH {
            get {
                return ResourceManager.GetString("OBJPROP_WIDTH", resourceCulture);
            }
        }
        
        public static string OBJPROP_XDISTANCE {
            get {
                return ResourceManager.GetString("OBJPROP_XDISTANCE", resourceCulture);
            }
        }
        
        public static string OBJPROP_YDISTANCE {
            get {
                return ResourceManager.GetString("OBJPROP_YDISTANCE", resourceCulture);
            }
        }
        
        public static string OP_BUY {
            get {
                return ResourceManager.GetString("OP_BUY", resourceCulture);
            }
        }
        
        public static string OP_BUYLIMIT {
            get {
                return ResourceManager.GetString("OP_BUYLIMIT", resourceCulture);
            }
        }
        
        public static string OP_BUYSTOP {
            get {
                return ResourceManager.GetString("OP_BUYSTOP", resourceCulture);
            }
        }
        
        public static string OP_SELL {
            get {
                return ResourceManager.GetString("OP_SELL", resourceCulture);
            }
        }
        
        public static string OP_SELLLIMIT {
            get {
                return ResourceManager.GetString("OP_SELLLIMIT", resourceCulture);
            }
        }
        
        public static string OP_SELLSTOP {
            get {
                return ResourceManager.GetString("OP_SELLSTOP", resourceCulture);
            }
        }
        
        public static string OsMA_FastPeriod {
            get {
                return ResourceManager.GetString("OsMA_FastPeriod", resourceCulture);
            }
        }
        
        public static string OsMA_FastPeriodDesc {
            get {
                return ResourceManager.GetString("OsMA_FastPeriodDesc", resourceCulture);
            }
        }
        
        public static string OsMA_PriceType {
            get {
                return ResourceManager.GetString("OsMA_PriceType", resourceCulture);
            }
        }
        
        public static string OsMA_PriceTypeDesc {
            get {
                return ResourceManager.GetString("OsMA_PriceTypeDesc", resourceCulture);
            }
        }
        
        public static string OsMA_SignalPeriod {
            get {
                return ResourceManager.GetString("OsMA_SignalPeriod", resourceCulture);
            }
        }
        
        public static string OsMA_SignalPeriodDesc {
            get {
                return ResourceManager.GetString("OsMA_SignalPeriodDesc", resourceCulture);
            }
        }
        
        public static string OsMA_SlowPeriod {
            get {
                return ResourceManager.GetString("OsMA_SlowPeriod", resourceCulture);
            }
        }
        
        public static string OsMA_SlowPeriodDesc {
            get {
                return ResourceManager.GetString("OsMA_SlowPeriodDesc", resourceCulture);
            }
        }
        
        public static string PRICE_CLOSE {
            get {
                return ResourceManager.GetString("PRICE_CLOSE", resourceCulture);
            }
        }
        
        public static string PRICE_HIGH {
            get {
                return ResourceManager.GetString("PRICE_HIGH", resourceCulture);
            }
        }
        
        public static string PRICE_LOW {
            get {
                return ResourceManager.GetString("PRICE_LOW", resourceCulture);
            }
        }
        
        public static string PRICE_MEDIAN {
            get {
                return ResourceManager.GetString("PRICE_MEDIAN", resourceCulture);
            }
        }
        
        public static string PRICE_OPEN {
            get {
                return ResourceManager.GetString("PRICE_OPEN", resourceCulture);
            }
        }
        
        public static string PRICE_TYPICAL {
            get {
                return ResourceManager.GetString("PRICE_TYPICAL", resourceCulture);
            }
        }
        
        public static string PRICE_WEIGHTED {
            get {
                return ResourceManager.GetString("PRICE_WEIGHTED", resourceCulture);
            }
        }
        
        public static string REASON_ACCOUNT {
            get {
                return ResourceManager.GetString("REASON_ACCOUNT", resourceCulture);
            }
        }
        
        public static string REASON_CHARTCHANGE {
            get {
                return ResourceManager.GetString("REASON_CHARTCHANGE", resourceCulture);
            }
        }
        
        public static string REASON_CHARTCLOSE {
            get {
                return ResourceManager.GetString("REASON_CHARTCLOSE", resourceCulture);
            }
        }
        
        public static string REASON_NORMAL {
            get {
                return ResourceManager.GetString("REASON_NORMAL", resourceCulture);
            }
        }
        
        public static string REASON_PARAMETERS {
            get {
                return ResourceManager.GetString("REASON_PARAMETERS", resourceCulture);
            }
        }
        
        public static string REASON_RECOMPILE {
            get {
                return ResourceManager.GetString("REASON_RECOMPILE", resourceCulture);
            }
        }
        
        public static string REASON_REMOVE {
            get {
                return ResourceManager.GetString("REASON_REMOVE", resourceCulture);
            }
        }
        
        public static string REASON_UNKNOWN {
            get {
                return ResourceManager.GetString("REASON_UNKNOWN", resourceCulture);
            }
        }
        
        public static string RSI_IndicatorPeriod {
            get {
                return ResourceManager.GetString("RSI_IndicatorPeriod", resourceCulture);
            }
        }
        
        public static string RSI_IndicatorPeriodDesc {
            get {
                return ResourceManager.GetString("RSI_IndicatorPeriodDesc", resourceCulture);
            }
        }
        
        public static string RSI_PriceType {
            get {
                return ResourceManager.GetString("RSI_PriceType", resourceCulture);
            }
        }
        
        public static string RSI_PriceTypeDesc {
            get {
                return ResourceManager.GetString("RSI_PriceTypeDesc", resourceCulture);
            }
        }
        
        public static string SMA_IndicatorPeriod {
            get {
                return ResourceManager.GetString("SMA_IndicatorPeriod", resourceCulture);
            }
        }
        
        public static string SMA_IndicatorPeriodDesc {
            get {
                return ResourceManager.GetString("SMA_IndicatorPeriodDesc", resourceCulture);
            }
        }
        
        public static string SMA_PriceType {
            get {
                return ResourceManager.GetString("SMA_PriceType", resourceCulture);
            }
        }
        
        public static string SMA_PriceTypeDesc {
            get {
                return ResourceManager.GetString("SMA_PriceTypeDesc", resourceCulture);
            }
        }
        
        public static string Stochastic_DPeriod {
            get {
                return ResourceManager.GetString("Stochastic_DPeriod", resourceCulture);
            }
        }
        
        public static string Stochastic_DPeriodDesc {
            get {
                return ResourceManager.GetString("Stochastic_DPeriodDesc", resourceCulture);
            }
        }
        
        public static string Stochastic_KPeriod {
            get {
                return ResourceManager.GetString("Stochastic_KPeriod", resourceCulture);
            }
        }
        
        public static string Stochastic_KPeriodDesc {
            get {
                return ResourceManager.GetString("Stochastic_KPeriodDesc", resourceCulture);
            }
        }
        
        public static string Stochastic_MAType {
            get {
                return ResourceManager.GetString("Stochastic_MAType", resourceCulture);
            }
        }
        
        public static string Stochastic_MATypeDesc {
            get {
                return ResourceManager.GetString("Stochastic_MATypeDesc", resourceCulture);
            }
        }
        
        public static string Stochastic_PriceType {
            get {
                return ResourceManager.GetString("Stochastic_PriceType", resourceCulture);
            }
        }
        
        public static string Stochastic_PriceTypeDesc {
            get {
                return ResourceManager.GetString("Stochastic_PriceTypeDesc", resourceCulture);
            }
        }
        
        public static string Stochastic_Slowing {
            get {
                return ResourceManager.GetString("Stochastic_Slowing", resourceCulture);
            }
        }
        
        public static string Stochastic_SlowingDesc {
            get {
                return ResourceManager.GetString("Stochastic_SlowingDesc", resourceCulture);
            }
        }
        
        public static string STYLE_DASH {
            get {
                return ResourceManager.GetString("STYLE_DASH", resourceCulture);
            }
        }
        
        public static string STYLE_DASHDesc {
            get {
                return ResourceManager.GetString("STYLE_DASHDesc", resourceCulture);
            }
        }
        
        public static string STYLE_DASHDOT {
            get {
                return ResourceManager.GetString("STYLE_DASHDOT", resourceCulture);
            }
        }
        
        public static string STYLE_DASHDOTDesc {
            get {
                return ResourceManager.GetString("STYLE_DASHDOTDesc", resourceCulture);
            }
        }
        
        public static string STYLE_DASHDOTDOT {
            get {
                return ResourceManager.GetString("STYLE_DASHDOTDOT", resourceCulture);
            }
        }
        
        public static string STYLE_DASHDOTDOTDesc {
            get {
                return ResourceManager.GetString("STYLE_DASHDOTDOTDesc", resourceCulture);
            }
        }
        
        public static string STYLE_DOT {
            get {
                return ResourceManager.GetString("STYLE_DOT", resourceCulture);
            }
        }
        
        public static string STYLE_DOTDesc {
            get {
                return ResourceManager.GetString("STYLE_DOTDesc", resourceCulture);
            }
        }
        
        public static string STYLE_SOLID {
            get {
                return ResourceManager.GetString("STYLE_SOLID", resourceCulture);
            }
        }
        
        public static string STYLE_SOLIDDesc {
            get {
                return ResourceManager.GetString("STYLE_SOLIDDesc", resourceCulture);
            }
        }
        
        public static string SYMBOL_ARROWDOWN {
            get {
                return ResourceManager.GetString("SYMBOL_ARROWDOWN", resourceCulture);
            }
        }
        
        public static string SYMBOL_ARROWUP {
            get {
                return ResourceManager.GetString("SYMBOL_ARROWUP", resourceCulture);
            }
        }
        
        public static string SYMBOL_CHECKSIGN {
            get {
                return ResourceManager.GetString("SYMBOL_CHECKSIGN", resourceCulture);
            }
        }
        
        public static string SYMBOL_STOPSIGN {
            get {
                return ResourceManager.GetString("SYMBOL_STOPSIGN", resourceCulture);
            }
        }
        
        public static string SYMBOL_THUMBSDOWN {
            get {
                return ResourceManager.GetString("SYMBOL_THUMBSDOWN", resourceCulture);
            }
        }
        
        public static string SYMBOL_THUMBSUP {
            get {
                return ResourceManager.GetString("SYMBOL_THUMBSUP", resourceCulture);
            }
        }
        
        public static string WPR_IndicatorPeriod {
            get {
                return ResourceManager.GetString("WPR_IndicatorPeriod", resourceCulture);
            }
        }
        
        public static string WPR_IndicatorPeriodDesc {
            get {
                return ResourceManager.GetString("WPR_IndicatorPeriodDesc", resourceCulture);
            }
        }
    }
}
