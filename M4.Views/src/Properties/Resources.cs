/*
 * Supplies the display text of the toolbar, the chart and general menus, the position-closing
 * window, the news list and the open-position views as static string properties that all follow
 * one pattern. Each getter passes its own integer to
 * btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY, hands the returned name to the class's
 * ResourceManager, asks for it in LookupCulture, and returns whatever GetString gives back. Those
 * two members are the only state the getters share, so a culture assigned to LookupCulture applies
 * to every read that follows and to none made before it. No getter calls another, so the
 * properties can be read in any order and any number of times.
 */
namespace GALNOTIA.Views.Properties {
    public partial class Resources {
        
        /// <summary>
        /// Each property here reads one localized string on every access and caches nothing, so a
        /// change of the second argument between reads is seen at the next read. The key is
        /// computed at call time from a numeric argument rather than written as a literal.
        /// </summary>
        public static string MAINV_TB_LinesTrendLine {
            // NoInlining stops the JIT from folding this getter into its callers, so every read
            // goes through this method body. The attribute is on every getter in this class.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                // GetString(string, CultureInfo) falls back through parent cultures to the neutral
                // resources and returns null if no set holds the key. Bindings that show this
                // value can therefore get null, not an empty string.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((17552)), LookupCulture);
            }
        }
        
        /// <summary>
        /// Neighbouring property names do not share entries. This getter passes 17602 and the
        /// trend-line getter above passes 17552, so each of the two line labels can be translated,
        /// left blank or left untranslated on its own.
        /// </summary>
        public static string MAINV_TB_LinesVerticalLine {
            // ResourceManager.GetString may be called from several threads at once, and these
            // getters keep no fields of their own, so concurrent reads of any property need no
            // lock here.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                // The numeric argument to the key lookup differs for every property. Copying a
                // getter without changing the number makes the new property return the copied
                // text.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((17602)), LookupCulture);
            }
        }
        
        /// <summary>
        /// The template entries, LoadTemplate and SaveTemplate, form a pair with separate lookups.
        /// Translating one does not translate the other.
        /// </summary>
        public static string MAINV_TB_LoadTemplate {
            // NoInlining keeps each getter as a separate method, so a stack trace taken inside
            // GetString shows which property asked for the text. It does not change what text is
            // returned.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                // C# evaluates the ResourceManager receiver first, then the key call, then
                // LookupCulture. If the key call throws, LookupCulture is never read and no lookup
                // takes place.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((17658)), LookupCulture);
            }
        }
        
        /// <summary>
        /// MAINV_TB_News and NEWSV_Title further down are two names with their own numbers, 17704
        /// and 20536, so a toolbar button and a window title can carry different text.
        /// </summary>
        public static string MAINV_TB_News {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                // If the entry exists but holds a non-string object, GetString throws
                // InvalidOperationException rather than returning it. The getter does not catch
                // it, so the exception reaches whatever code or binding read the property.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((17704)), LookupCulture);
            }
        }
        
        /// <summary>
        /// The Periodicity properties are one per chart timeframe. Each is looked up on its own, so
        /// a language that lacks one timeframe shows fallback or null text for that button only.
        /// </summary>
        public static string MAINV_TB_PeriodicityD1 {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                // The numeric arguments rise in the same order as the property names sort. A
                // property added out of order does not need to follow this, but the number it
                // passes must be one the key lookup accepts.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((17734)), LookupCulture);
            }
        }
        
        /// <summary>
        /// D7 passes 17782 and D1 passes 17734. Because the key comes from the number, D7 could
        /// show the D1 text only if it were given D1's number, never because the names are alike.
        /// </summary>
        public static string MAINV_TB_PeriodicityD7 {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((17782)), LookupCulture);
            }
        }
        
        /// <summary>
        /// Fallback example: with LookupCulture set to de-DE and a set only for de, GetString finds
        /// nothing in de-DE, steps to de and returns that text. If de also lacks the name, it steps
        /// on to the neutral resources.
        /// </summary>
        public static string MAINV_TB_PeriodicityH1 {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                // GetString rejects a null name with ArgumentNullException, so if the key call
                // returned null for its number, this read would throw instead of returning null
                // text.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((17830)), LookupCulture);
            }
        }
        
        public static string MAINV_TB_PeriodicityH4 {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((17878)), LookupCulture);
            }
        }
        
        /// <summary>
        /// M1 (17926) and MN (18122) differ in one character. A view bound to the wrong one still
        /// compiles and shows the other timeframe's label, since both are valid properties.
        /// </summary>
        public static string MAINV_TB_PeriodicityM1 {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((17926)), LookupCulture);
            }
        }
        
        public static string MAINV_TB_PeriodicityM15 {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((17974)), LookupCulture);
            }
        }
        
        public static string MAINV_TB_PeriodicityM30 {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((18024)), LookupCulture);
            }
        }
        
        /// <summary>
        /// Names sort by character, so M15 and M30 come before M5. The numbers follow that text
        /// order (M30 passes 18024, M5 passes 18074), not timeframe length, and the same holds for
        /// D1 17734, D7 17782, H1 17830 and H4 17878.
        /// </summary>
        public static string MAINV_TB_PeriodicityM5 {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((18074)), LookupCulture);
            }
        }
        
        /// <summary>
        /// PeriodicityMN is named apart from the minute timeframes M1 to M30, and it reads its own
        /// entry.
        /// </summary>
        public static string MAINV_TB_PeriodicityMN {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((18122)), LookupCulture);
            }
        }
        
        /// <summary>
        /// QuadrantLines is not tied to the line properties at the top of the class. It passes
        /// 18170 and reads an entry of its own.
        /// </summary>
        public static string MAINV_TB_QuadrantLines {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((18170)), LookupCulture);
            }
        }
        
        /// <summary>
        /// ResetChart (18218) and MAINV_TB_ZoomReset (18680) both mention reset but read different
        /// entries, so the chart reset and zoom reset buttons can be worded differently in each
        /// language.
        /// </summary>
        public static string MAINV_TB_ResetChart {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((18218)), LookupCulture);
            }
        }
        
        public static string MAINV_TB_SaveTemplate {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                // When LookupCulture is null, GetString uses the calling thread's
                // CultureInfo.CurrentUICulture. A read on a worker thread whose UI culture differs
                // from the UI thread's can therefore return different text for the same property.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((18260)), LookupCulture);
            }
        }
        
        /// <summary>
        /// The getter inserts no symbol or other value into the text. Anything shown with it has to
        /// be added by the caller, for example through a format placeholder kept in the resource
        /// value.
        /// </summary>
        public static string MAINV_TB_SellSymbol {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((18306)), LookupCulture);
            }
        }
        
        /// <summary>
        /// The shape entries are looked up one at a time, so a language that holds Rectangle but
        /// lacks Ellipse shows one translated button and one in fallback text.
        /// </summary>
        public static string MAINV_TB_ShapesEllipse {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((18348)), LookupCulture);
            }
        }
        
        public static string MAINV_TB_ShapesRectangle {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((18396)), LookupCulture);
            }
        }
        
        /// <summary>
        /// The value is returned exactly as stored, with no trimming, casing or formatting applied,
        /// so any spacing or punctuation a view needs must be in the resource value itself.
        /// </summary>
        public static string MAINV_TB_ShowPosition {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((18448)), LookupCulture);
            }
        }
        
        /// <summary>
        /// The key is not taken from the property name, so a short, generic name like Text cannot
        /// collide with another entry. It reaches its own entry through 18494.
        /// </summary>
        public static string MAINV_TB_Text {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((18494)), LookupCulture);
            }
        }
        
        /// <summary>
        /// The name is kept as it stands because the resource key is matched exactly and is case
        /// sensitive. Renaming the property does not change which entry is read.
        /// </summary>
        public static string MAINV_TB_TironeLevels {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((18524)), LookupCulture);
            }
        }
        
        /// <summary>
        /// Repeated reads repeat the key call every time. ResourceManager keeps the resource sets
        /// it has already loaded, so a later read does not reopen the resource files.
        /// </summary>
        public static string MAINV_TB_WatchList {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((18570)), LookupCulture);
            }
        }
        
        /// <summary>
        /// Fallback happens only when a culture's set lacks the name. An entry stored as an empty
        /// string is returned as empty, and the neutral text is not used in its place.
        /// </summary>
        public static string MAINV_TB_ZoomIn {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((18610)), LookupCulture);
            }
        }
        
        public static string MAINV_TB_ZoomOut {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((18644)), LookupCulture);
            }
        }
        
        public static string MAINV_TB_ZoomReset {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((18680)), LookupCulture);
            }
        }
        
        /// <summary>
        /// MNU properties feed menu entries. Several appear twice, as MNU_NewBuyEntryOrder and
        /// MNU_Chart_NewBuyEntryOrder, and each copy reads its own entry, so the chart menu and the
        /// other menu can show different text for the same action.
        /// </summary>
        public static string MNU_CancelOrder {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                // A missing culture-specific set is not an error by itself, since the lookup moves
                // on to the parent culture. If the neutral resources cannot be found at all,
                // GetString throws MissingManifestResourceException instead of returning null.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((18720)), LookupCulture);
            }
        }
        
        /// <summary>
        /// The chart context menu entries under MNU_Chart read their own keys, separate from the
        /// plain MNU ones further down.
        /// </summary>
        public static string MNU_Chart_DeletePendingOrder {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((18754)), LookupCulture);
            }
        }
        
        /// <summary>
        /// DeletePendingOrder and EditPendingOrder appear only in the chart group, while the
        /// general group uses Cancel and Modify names. None of these entries is linked to another,
        /// so wording meant to match has to be edited in each entry.
        /// </summary>
        public static string MNU_Chart_EditPendingOrder {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((18814)), LookupCulture);
            }
        }
        
        public static string MNU_Chart_LiquidatePosition {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((18870)), LookupCulture);
            }
        }
        
        /// <summary>
        /// The chart order entries pass 18928, 18984, 19042 and 19100 for buy entry, buy market,
        /// sell entry and sell market, which is the text sort of the four names.
        /// </summary>
        public static string MNU_Chart_NewBuyEntryOrder {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((18928)), LookupCulture);
            }
        }
        
        public static string MNU_Chart_NewBuyMarketOrder {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((18984)), LookupCulture);
            }
        }
        
        public static string MNU_Chart_NewSellEntryOrder {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((19042)), LookupCulture);
            }
        }
        
        public static string MNU_Chart_NewSellMarketOrder {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((19100)), LookupCulture);
            }
        }
        
        public static string MNU_Chart_TradeRecord {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((19160)), LookupCulture);
            }
        }
        
        /// <summary>
        /// The close entries, CloseAll, CloseBuy, CloseSell and ClosePosition, are separate
        /// lookups. Each must exist in a language for its menu item to be translated.
        /// </summary>
        public static string MNU_CloseAll {
            // CloseAll (19206) is a name apart from MWV_RDO_All (20324). The menu item and the
            // radio option that both say all are translated separately.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((19206)), LookupCulture);
            }
        }
        
        public static string MNU_CloseBuy {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((19234)), LookupCulture);
            }
        }
        
        /// <summary>
        /// ClosePosition and MNU_Chart_LiquidatePosition use different verbs and read 19262 and
        /// 18870. Nothing here makes their texts agree.
        /// </summary>
        public static string MNU_ClosePosition {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((19262)), LookupCulture);
            }
        }
        
        public static string MNU_CloseSell {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((19300)), LookupCulture);
            }
        }
        
        /// <summary>
        /// The Modify properties come in a general form, MNU_ModifyOrder, and in forms per order
        /// type and per price. All five read separate entries.
        /// </summary>
        public static string MNU_ModifyLimitOrder {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((19330)), LookupCulture);
            }
        }
        
        /// <summary>
        /// ModifyOrder passes 19374. A menu that shows the general modify item next to the typed
        /// ones reads separate entries, so the general text does not follow a change to any typed
        /// one.
        /// </summary>
        public static string MNU_ModifyOrder {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((19374)), LookupCulture);
            }
        }
        
        /// <summary>
        /// ModifyOrderLimitPrice (19408) and ModifyLimitOrder (19330) share words in a different
        /// order. Binding one where the other was meant still compiles and shows the other label,
        /// so the property name has to be checked, not just the text.
        /// </summary>
        public static string MNU_ModifyOrderLimitPrice {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((19408)), LookupCulture);
            }
        }
        
        public static string MNU_ModifyOrderStopPrice {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((19462)), LookupCulture);
            }
        }
        
        public static string MNU_ModifyStopOrder {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((19514)), LookupCulture);
            }
        }
        
        /// <summary>
        /// The general NewBuyEntryOrder passes 19556 while the chart copy passes 18928, so editing
        /// the chart entry in a language file leaves this menu's text as it was.
        /// </summary>
        public static string MNU_NewBuyEntryOrder {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((19556)), LookupCulture);
            }
        }
        
        public static string MNU_NewBuyMarketOrder {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((19600)), LookupCulture);
            }
        }
        
        public static string MNU_NewSellEntryOrder {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((19646)), LookupCulture);
            }
        }
        
        public static string MNU_NewSellMarketOrder {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((19692)), LookupCulture);
            }
        }
        
        /// <summary>
        /// MWV properties label the position-closing window: check boxes (CHK), column headers
        /// (COLLBL), labels (LBL) and radio buttons (RDO).
        /// </summary>
        public static string MWV_CHK_LimitOrder {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                // The limit-order check box in the closing window reads its own entry, apart from
                // MNU_ModifyLimitOrder, so the same order type can be named differently in the
                // window and in the menu.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((19740)), LookupCulture);
            }
        }
        
        /// <summary>
        /// MWV_CHK_Slippage and MWV_LBL_Slippage are separate entries, so the check box and the
        /// label can carry different wording.
        /// </summary>
        public static string MWV_CHK_Slippage {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((19780)), LookupCulture);
            }
        }
        
        /// <summary>
        /// MWV_CHK_StopOrder (19816) and MNU_ModifyStopOrder (19514) both refer to stop orders yet
        /// read separate entries.
        /// </summary>
        public static string MWV_CHK_StopOrder {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((19816)), LookupCulture);
            }
        }
        
        /// <summary>
        /// This column header and MWV_LBL_LiquidateLot below both mention lots but read different
        /// entries, 19854 and 20000.
        /// </summary>
        public static string MWV_COLLBL_Lots {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((19854)), LookupCulture);
            }
        }
        
        public static string MWV_COLLBL_Ticket {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((19888)), LookupCulture);
            }
        }
        
        /// <summary>
        /// MWV_LBL_Contract (19926) and OPSV_COLLBL_Contract (20852) share the word Contract but
        /// serve different views and read different entries.
        /// </summary>
        public static string MWV_LBL_Contract {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((19926)), LookupCulture);
            }
        }
        
        /// <summary>
        /// DealRange is not built from MWV_LBL_Range. The two are wholly separate entries, so
        /// translating Range does not change the text of DealRange.
        /// </summary>
        public static string MWV_LBL_DealRange {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((19962)), LookupCulture);
            }
        }
        
        public static string MWV_LBL_LiquidateLot {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((20000)), LookupCulture);
            }
        }
        
        /// <summary>
        /// A notice is likely longer than a label. If its translated text contains format
        /// placeholders, callers that pass it to string.Format must supply matching arguments, or
        /// Format throws.
        /// </summary>
        public static string MWV_LBL_LiquidateNotice {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                // If a caller formats this text, literal braces must be written as {{ and }} in
                // the resource value, because a single brace makes string.Format throw
                // FormatException.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((20044)), LookupCulture);
            }
        }
        
        public static string MWV_LBL_LiquidationMethod {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                // The method label and the RDO option texts are separate entries, so a language
                // can translate the label while the options still show fallback text, or the other
                // way round.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((20094)), LookupCulture);
            }
        }
        
        public static string MWV_LBL_Positions {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((20148)), LookupCulture);
            }
        }
        
        /// <summary>
        /// Only the caption is returned. Any profit or loss figure beside it is produced and
        /// formatted outside this getter.
        /// </summary>
        public static string MWV_LBL_ProjectPL {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((20186)), LookupCulture);
            }
        }
        
        public static string MWV_LBL_Range {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((20224)), LookupCulture);
            }
        }
        
        /// <summary>
        /// SellBuy is one label, not a pair of sell and buy entries. It reads the single entry from
        /// 20254.
        /// </summary>
        public static string MWV_LBL_SellBuy {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((20254)), LookupCulture);
            }
        }
        
        public static string MWV_LBL_Slippage {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((20288)), LookupCulture);
            }
        }
        
        /// <summary>
        /// The RDO values All, Buy and Sell pick which side to close. FIFO and LIFO pick the order
        /// of closing. Only the displayed text comes from here.
        /// </summary>
        public static string MWV_RDO_All {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((20324)), LookupCulture);
            }
        }
        
        /// <summary>
        /// MWV_RDO_Buy is separate from MNU_CloseBuy and the NewBuy menu entries, so each place
        /// that says buy carries its own translated text.
        /// </summary>
        public static string MWV_RDO_Buy {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((20350)), LookupCulture);
            }
        }
        
        /// <summary>
        /// FIFO and LIFO read entries like any other, so a translation can replace these
        /// abbreviations.
        /// </summary>
        public static string MWV_RDO_FIFO {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((20376)), LookupCulture);
            }
        }
        
        public static string MWV_RDO_LIFO {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                // FIFO (20376) and LIFO (20404) are looked up apart, so a language that translates
                // one but not the other shows one translated option and one in fallback text.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((20404)), LookupCulture);
            }
        }
        
        public static string MWV_RDO_Sell {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((20432)), LookupCulture);
            }
        }
        
        /// <summary>
        /// The NEWSV properties hold the news list column headers and the window title.
        /// </summary>
        public static string NEWSV_COLLBL_News {
            // NEWSV_COLLBL_News (20460) is a column header separate from the toolbar's
            // MAINV_TB_News (17704), so the button and the column can word news differently.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((20460)), LookupCulture);
            }
        }
        
        public static string NEWSV_COLLBL_Time {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                // Only the caption text is read here. How times in the column are formatted is not
                // affected by this entry.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((20498)), LookupCulture);
            }
        }
        
        public static string NEWSV_Title {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                // A window that reads its title once keeps that text. If LookupCulture changes
                // later, the new language shows only when the property is read again.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((20536)), LookupCulture);
            }
        }
        
        /// <summary>
        /// The OPSV properties hold the open-position summary column headers. Buy and sell versions
        /// of the same column read separate entries.
        /// </summary>
        public static string OPSV_COLLBL_AverageBuyPrice {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((20562)), LookupCulture);
            }
        }
        
        public static string OPSV_COLLBL_AverageFloatingPL {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                // AverageFloatingPL has a single entry for both sides, unlike the average price
                // columns beside it, which come in buy and sell forms.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((20620)), LookupCulture);
            }
        }
        
        public static string OPSV_COLLBL_AverageSellPrice {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((20682)), LookupCulture);
            }
        }
        
        public static string OPSV_COLLBL_CloseBuyPrice {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                // OPSV_COLLBL_CloseBuyPrice is a column header distinct from the MNU_CloseBuy menu
                // entry, though both names contain Close and Buy.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((20742)), LookupCulture);
            }
        }
        
        public static string OPSV_COLLBL_CloseSellPrice {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((20796)), LookupCulture);
            }
        }
        
        public static string OPSV_COLLBL_Contract {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((20852)), LookupCulture);
            }
        }
        
        /// <summary>
        /// The Net column header reads its own entry, apart from the bought and sold totals.
        /// </summary>
        public static string OPSV_COLLBL_Net {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((20896)), LookupCulture);
            }
        }
        
        /// <summary>
        /// The totals split by side and by measure into four entries: bought amount 20930, bought
        /// lots 20992, sold amount 21050 and sold lots 21108.
        /// </summary>
        public static string OPSV_COLLBL_TotalBoughtAmount {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((20930)), LookupCulture);
            }
        }
        
        public static string OPSV_COLLBL_TotalBoughtLots {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((20992)), LookupCulture);
            }
        }
        
        public static string OPSV_COLLBL_TotalSoldAmount {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((21050)), LookupCulture);
            }
        }
        
        public static string OPSV_COLLBL_TotalSoldLots {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((21108)), LookupCulture);
            }
        }
        
        /// <summary>
        /// OPSV_LBL_Total is a label, not a column header, though it sits in the summary view's
        /// group.
        /// </summary>
        public static string OPSV_LBL_Total {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                // OPSV_LBL_Total (21162) is separate from the four total columns above it, so
                // translating Total here does not alter their headers.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((21162)), LookupCulture);
            }
        }
        
        /// <summary>
        /// OPV_COLLBL_Amount has the prefix OPV, not OPSV, so it belongs to a different view from
        /// the summary columns above it.
        /// </summary>
        public static string OPV_COLLBL_Amount {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                // OPV_COLLBL_Amount (21194) and the OPSV total-amount columns read separate
                // entries, so the word Amount can be translated differently in the two views.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY((21194)), LookupCulture);
            }
        }
    }
}
