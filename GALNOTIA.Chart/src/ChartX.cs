/*
 * Applies a colour theme, price style and saved layout to a chart control built on StockChartX,
 * and keeps the collections of drawn objects, indicators and expert advisors. The theme properties
 * route through SetPriceStyle, SetChartSettings and SetChartTemplate. These push values into
 * base-class brushes, series and panels and then record them in _template. Most of that work waits
 * until _initState is Initialized, and the template path also needs bars loaded. The drawing lists
 * are each locked on the list instance. Readers copy or search the list inside the lock and then
 * act outside it. The remaining fields hold state for the data thread, marker selection, quotes
 * and script runs.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using GALNOTIA.Chart.ChartDrawings;
using GALNOTIA.Chart.Settings;
using GALNOTIA.Common;
using GALNOTIA.Common.Classes;
using GALNOTIA.Common.Enums;
using GALNOTIA.Interfaces;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.StockChartX;
using GALNOTIA.UserCode;
using GALNOTIA.StockChartX.LineStudies;
using GALNOTIA.UserSettings;

namespace GALNOTIA.Chart
{
    public sealed partial class ChartX : StockChartX.StockChartX, IDisposable, IChart
    {
        #region Theme

        /// <summary>
        /// Current settings, indicators and panel height ratios. It must be set, for example by
        /// DefaultTemplate, before any theme property is read, because the getters dereference it
        /// directly.
        /// </summary>
        private ChartTemplate _template;
        /// <summary>
        /// Gets or sets the PriceStyle (Candle, Bar, Line) or (HeikinAshi)
        /// </summary>
        /// <value>
        /// The PriceStyle.
        /// </value>
        public PriceStyle PriceStyle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Returns the stored style rather than reading it back from the price series.
                return _template.Settings.PriceStyle;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // SetPriceStyle throws ArgumentException for an unknown style. In that case no
                // change notification is raised and the stored style stays as it was.
                SetPriceStyle(value);
                OnPropertyChanged("PriceStyle");
            }
        }

        /// <summary>
        /// Gets or sets the ChartSettings
        /// </summary>
        /// <value>
        /// The ChartSettings.
        /// </value>
        public ChartSettings ChartSettings
        {            
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Returns a copy, so changes a caller makes to it take effect only when assigned
                // back through the setter.
                return _template.Settings.Clone();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Before initialization SetChartSettings returns without applying or storing
                // anything, yet PropertyChanged is still raised.
                SetChartSettings(value);
                OnPropertyChanged("ChartSettings");
            }
        }

        /// <summary>
        /// Gets or sets the ChartTemplate
        /// </summary>
        /// <value>
        /// The ChartTemplate.
        /// </value>
        public ChartTemplate ChartTemplate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The stored indicator list is refreshed from the live collection each time before
                // cloning.
                _template.Indicators = _indicators.OfType<IndicatorBase>().ToList();
                _template.Panels.Clear();
                // Panel heights are stored as fractions of the total. For example, panels of 300
                // and 100 give 0.75 and 0.25, and SetChartTemplate reads them back by panel.Index.
                var sumHeight = PanelsCollection.Sum(x => x.Height);
                foreach (var panel in PanelsCollection)
                    _template.Panels.Add((Decimal)(panel.Height / sumHeight));
                // A clone is handed out, so _template itself is never exposed through the getter.
                return _template.Clone();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The caller's instance is stored without copying. It replaces _template even when
                // SetChartTemplate then does nothing because the chart is not initialized or has
                // no records.
                _template = value;
                SetChartTemplate(_template);
                OnPropertyChanged("ChartTemplate");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DefaultTemplate()
        {
            _template = new ChartTemplate { Settings = new ChartSettings() };
            // With no _iCore, the Trade price theme and the Dark colour theme are used.
            _template.Settings.Update(ChartSettings.GetChartSettings(_iCore == null ? PriceThemeEnum.Trade : _iCore.Settings.PriceTheme, _iCore == null ? ColorThemeEnum.Dark : _iCore.Settings.ColorTheme));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetPriceStyle(PriceStyle priceStyle)
        {
            // The query is lazy, so it is evaluated inside whichever loop runs, against the series
            // present at that moment.
            var priceSeries = SeriesCollection.Where(IsPriceSeries);
            switch (priceStyle.Style)
            {
                case ChartPriceStyle.Line:
                    base.PriceStyle = PriceStyleEnum.psStandard;
                    foreach (var series in priceSeries)
                        series.SeriesType = SeriesTypeEnum.stLineChart;
                    break;
                case ChartPriceStyle.Candle:
                    base.PriceStyle = PriceStyleEnum.psStandard;
                    foreach (var series in priceSeries)
                        series.SeriesType = SeriesTypeEnum.stCandleChart;
                    break;
                case ChartPriceStyle.Bar:
                    base.PriceStyle = PriceStyleEnum.psStandard;
                    foreach (var series in priceSeries)
                        series.SeriesType = SeriesTypeEnum.stStockBarChart;
                    break;
                case ChartPriceStyle.BarHLC:
                    base.PriceStyle = PriceStyleEnum.psStandard;
                    foreach (var series in priceSeries)
                        series.SeriesType = SeriesTypeEnum.stStockBarChartHLC;
                    break;
                // Heikin-Ashi changes only the base price style and leaves each series type as it
                // was.
                case ChartPriceStyle.HeikinAshi:
                    base.PriceStyle = PriceStyleEnum.psHeikinAshi;
                    break;
                default:
                    throw new ArgumentException();
            }
            // Reached only when the switch succeeds, so an invalid style never gets stored.
            _template.Settings.PriceStyle = priceStyle;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetChartSettings(ChartSettings settings)
        {
            // Before initialization the settings are neither applied nor stored, and Update is
            // skipped.
            if (_initState != InitState.Initialized) return;
            // If any assignment throws, the rest are skipped and _template.Settings keeps its
            // previous value. The error is logged and Update still runs.
            try
            {
                UpColor = settings.BullColor;
                DownColor = settings.BearColor;
                Background = new SolidColorBrush(settings.BackColor);
                CandleUpOutlineColor = settings.BarUpColor;
                FontForeground = new SolidColorBrush(settings.ForeColor);
                GridStroke = new SolidColorBrush(settings.GridColor);
                // An unset (default) colour leaves the existing brush in place for these optional
                // colours.
                if (settings.ScrollerBackgroundColor != default(Color))
                    ChartScrollerProperties.Background = new SolidColorBrush(settings.ScrollerBackgroundColor);
                if (settings.TrendBackgroundColor != default(Color))
                    ChartScrollerProperties.TrendBackground = new SolidColorBrush(settings.TrendBackgroundColor);
                if (settings.TrendStrokeColor != default(Color))
                    ChartScrollerProperties.TrendStroke = new SolidColorBrush(settings.TrendStrokeColor);
                if (settings.DisclaimerColor != default(Color))
                    ChartDisclaimerForeground = new SolidColorBrush(settings.DisclaimerColor);
                if (settings.CrossHairsColor != default(Color))
                    CrossHairsStroke = new SolidColorBrush(settings.CrossHairsColor);
                // The current price line is always yellow, whatever the settings say.
                CurrentPriceLineStroke = new SolidColorBrush(Colors.Yellow);
                CandleDownOutlineColor = settings.BarDownColor;
                CalendarBackground = new SolidColorBrush(settings.BackColor);
                // Going through the public property runs SetPriceStyle and raises a PriceStyle
                // notification as well.
                PriceStyle = settings.PriceStyle;

                // Only the first close series receives LineColor.
                var lineSeries = SeriesCollection.FirstOrDefault(IsCloseSeries);
                if (lineSeries != null)
                    lineSeries.StrokeColor = settings.LineColor;

                // A background brightness above 0.5 gives black title bars, otherwise white. Panel
                // 0 keeps its own title bar.
                Color titleBarColor = GlobalHelper.Brightness(settings.BackColor.R, settings.BackColor.G, settings.BackColor.B) > 0.5 ? Colors.Black : Colors.White;
                foreach (var panel in PanelsCollection)
                {
                    panel.Background = new SolidColorBrush(settings.BackColor);
                    panel.YAxesBackground = new SolidColorBrush(settings.BackColor);
                    if (panel.Index != 0)
                        panel.TitleBarBackground = new SolidColorBrush(titleBarColor);
                }
                _template.Settings = settings;
            }
            catch (Exception ex)
            {
                Logger.Log(NLog.LogLevel.Error, ex, "Failed to apply chart settings");
            }
            Update();
        }

        #endregion

        #region Drawing

        /// <summary>
        /// Public read-only view; changes go through _chartObjects under its lock.
        /// </summary>
        public readonly ReadOnlyCollection<ChartObject> ChartObjects;
        /// <summary>
        /// Each of these three lists is locked on itself whenever it is read or changed here.
        /// </summary>
        private readonly List<ChartObject> _chartObjects = new List<ChartObject>();
        private readonly List<ChartObject> _chartDataObjects = new List<ChartObject>();
        private readonly List<ChartObject> _chartMarketEvents = new List<ChartObject>();
        /// <summary>
        /// The last object whose UserDraw returned a line study.
        /// </summary>
        private ChartObject _tmpChartUserObject;

        public event EventHandler<StockChartX.EventArgs<ChartObject>> ChartObjectDoubleClicked;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddUserChartObject(ChartObject chartObject)
        {
            Type tp = chartObject.GetType();
            // Any incoming name is overwritten with one made unique for the object's type.
            chartObject.Name = GetUniqueChartObjectName(tp);
            // The object is not added to _chartObjects here; a null result leaves
            // _tmpChartUserObject unchanged.
            LineStudy added = chartObject.UserDraw(this);
            if (added != null)
                _tmpChartUserObject = chartObject;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EditChartObject(ChartObject chartObject)
        {
            // An unknown name is ignored without error.
            ChartObject obj = GetChartObjectFromKey(chartObject.Name);
            if (obj == null) return;
            obj.UpdatePropertiesFrom(chartObject);
            obj.UpdateDrawingToChart(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void RemoveChartObject(string objectKey)
        {
            // The base drawing is removed first, then the list entry. If the lookup yields null,
            // List.Remove finds nothing and the list is unchanged.
            base.RemoveChartObject(objectKey);
            lock (_chartObjects)
                _chartObjects.Remove(GetChartObjectFromKey(objectKey));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveAllChartObject()
        {
            List<ChartObject> snapList;
            // A snapshot is taken so RemoveChartObject can lock and shrink the list while this
            // loop runs.
            lock (_chartObjects)
                snapList = _chartObjects.ToList();
            snapList.ForEach(o => { RemoveChartObject(o.Name); });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChartObject GetChartUserDataObjectByName(string name)
        {
            ChartObject obj;
            lock (_chartDataObjects)
                obj = _chartDataObjects.SingleOrDefault(o => o.Name == name);
            return obj;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EditChartUserDataObject(ChartObject chartObject)
        {
            ChartObject obj = GetChartUserDataObjectByName(chartObject.Name);
            if (obj == null) return;
            // A NaN price in the first point keeps the existing anchor. Points 1 and 2 are always
            // copied, so the incoming object needs at least three points.
            if (!Double.IsNaN(chartObject.Points[0].Price))
                obj.Points[0] = chartObject.Points[0];
            obj.Points[1] = chartObject.Points[1];
            obj.Points[2] = chartObject.Points[2];
            obj.LotSize = chartObject.LotSize;
            obj.UpdateUserDataDrawingToChart(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<String> GetExistingUserDataObject(String Type)
        {
            List<String> list;
            lock (_chartDataObjects)
                list = _chartDataObjects.Where(o => o.GetType().ToString().Contains(Type)).Select(o => o.Name).ToList();
            return list;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void RemoveChartUserDataObject(string objectKey)
        {
            // Same order as RemoveChartObject: base removal first, then the list entry by name.
            base.RemoveChartUserDataObject(objectKey);
            lock (_chartDataObjects)
                _chartDataObjects.Remove(GetChartUserDataObjectByName(objectKey));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChartObject GetChartMarketEventObjectByName(string name)
        {
            ChartObject obj;
            lock (_chartMarketEvents)
                obj = _chartMarketEvents.SingleOrDefault(o => o.Name == name);
            return obj;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetChartTemplateIndicators(ChartTemplate template)
        {
            // Does nothing before initialization or while no bars are loaded.
            if (_initState != InitState.Initialized || RecordCount <= 0) return;

            List<IIndicator> indicatorToDelete;

            // Copies under the lock and deletes outside it, since DeleteIndicator may change
            // _indicators.
            lock (_indicators)
                indicatorToDelete = _indicators.ToList();

            foreach (var item in indicatorToDelete)
                DeleteIndicator(item);

            // The cast throws InvalidCastException for any element that is not an IndicatorBase;
            // OfType then drops null entries.
            List<IndicatorBase> indicatorToAdd = template.Indicators.Select(o => (IndicatorBase)o).OfType<IndicatorBase>().ToList();

            foreach (var ind in indicatorToAdd)
                AddIndicator(ind);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetChartTemplate(ChartTemplate e)
        {
            // Same guard as SetChartTemplateIndicators, so panels and settings also wait for data.
            if (_initState != InitState.Initialized || RecordCount <= 0) return;
            SetChartTemplateIndicators(e);
            // Each ratio is scaled by the current total. For example, a total of 400 and a ratio
            // of 0.25 gives 100; panel 0 is not set directly.
            var sumHeight = PanelsCollection.Sum(x => x.Height);
            foreach (var panel in PanelsCollection.Where(x => x.Index != 0))                
                SetPanelHeight(panel.Index, sumHeight * (Double)_template.Panels[panel.Index]);
            // Settings are applied last, after indicators and panels exist, so panel backgrounds
            // cover the new panels.
            SetChartSettings(e.Settings);
        }

        #endregion

        #region ExpertAdvisor

        /// <summary>
        /// ExpertAdvisors Collection.
        /// </summary>
        /// <value>
        /// The ExpertAdvisors.
        /// </value>
        public readonly ReadOnlyCollection<IExpertAdvisor> ExpertAdvisors;
        /// <summary>
        /// Backing list for ExpertAdvisors.
        /// </summary>
        private readonly List<IExpertAdvisor> _expertAdvisors = new List<IExpertAdvisor>();

        #endregion

        #region Indicator

        /// <summary>
        /// Backing list for Indicators; it is locked on itself when snapshotted.
        /// </summary>
        private readonly IList<IIndicator> _indicators = new List<IIndicator>();
        /// <summary>
        /// Indicators Collection.
        /// </summary>
        /// <value>
        /// The Indicators.
        /// </value>
        public ReadOnlyCollection<IIndicator> Indicators;

        #endregion

        #region UserStudiesAndScript

        /// <summary>
        /// Each running script paired with the thread executing it.
        /// </summary>
        private readonly List<KeyValuePair<IScript, Thread>> _runningTask = new List<KeyValuePair<IScript, Thread>>();

        #endregion

        #region private

        /// <summary>
        /// Shared by all instances; SetChartSettings logs applying failures through it.
        /// </summary>
        internal static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();
        private readonly ICore _iCore;
        private LineStudy.StudyTypeEnum _toolMode;
        private bool _isCrossHair;
        private bool _isFirstSyncroUpdate = true;
        private bool _addIndicatorFlag;
        private bool _syncroReset;   
                     
        #endregion

        #region Language

        /// <summary>
        /// One font instance shared by every chart.
        /// </summary>
        private static readonly FontFamily DefaultFont = new FontFamily("Verdana");
        #endregion

        private readonly Thread _threadDataIn;
        private Task _taskSynchronizeData;

        private bool _isDisposed;
        private InitState _initState;
        private ChartLoadingMark _loadingMarks;
        /// <summary>
        /// Volatile so a flag set on one thread is seen by others without a lock.
        /// </summary>
        private volatile bool _isLayoutRequested;
        private List<Bar> _bars;
        private TimeFrame _timeFrame;
        private bool _upArrowSelected;
        private bool _downArrowSelected;
        private bool _buySymbolSelected;
        private bool _sellSymbolSelected;
        private double _bidPrice;
        private double _askPrice;
        private int _digits;
        private double _points;

        #region MarketEvent

        private bool _isNews;


        #endregion

        #region Simulation1
        /// <summary>
        /// Single-slot storage: only one set of script-run request values is held at a time.
        /// </summary>
        private EventHandler _requestRunScript;
        private List<Bar> _requestRunScriptBars;
        private TimeFrame _requestRunScriptTimeFrame;
        private Double _requestRunScriptAverage;
        private Double _requestRunScriptPoints;
        private Int32 _requestRunScriptATRLength;
        private Double _requestRunScriptInit;

        #endregion
    }
}
