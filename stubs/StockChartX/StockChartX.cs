// Stand-in for the charting control GALNOTIA.StockChartX.StockChartX (a commercial WPF chart
// that is not in the tree and not served): a plain Control that keeps its panels, series and
// their records, line studies, trade lines and market-event labels, its look settings and view
// range, and maps records and prices to pixels. It draws no bars, only its background (so the
// mouse hits it), and checks no licence key.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using GALNOTIA.StockChartX.Event;
using GALNOTIA.StockChartX.LineStudies;
using GALNOTIA.StockChartX.UserDataLines;
using GALNOTIA.StockChartX.PaintObjects.Types;

namespace GALNOTIA.StockChartX
{
    /// <summary>
    /// The time-zone offset of the chart's time axis. The stand-in draws no axis and keeps no
    /// offset, so Reset has nothing to clear.
    /// </summary>
    public class ZoneOffset
    {
        public void Reset()
        {
        }
    }

    public enum ScaleAlignmentTypeEnum
    {
        Right,
        Left,
        LeftAlignment
    }

    public enum CalendarVersionType
    {
        BasicCalendar,
        LegacyCalendar
    }

    public class ChartScrollerProperties
    {
        public Brush Background { get; set; }
        public Brush TrendBackground { get; set; }
        public Brush TrendStroke { get; set; }
    }

    public class StockChartXTheme
    {
        public bool FastTradingEnabled { get; set; }
    }

    public class LineStudyToolBar
    {
        private readonly List<object> _items = new List<object>();

        public IList<object> Items
        {
            get { return _items; }
        }

        public void DestroyAllItems(bool destroy)
        {
            if (destroy)
                _items.Clear();
        }
    }

    public class StockChartX : Control, INotifyPropertyChanged
    {
        private readonly List<ChartPanel> _panels = new List<ChartPanel>();
        private readonly List<Series> _series = new List<Series>();
        private readonly List<DateTime> _timestamps = new List<DateTime>();
        private readonly List<LineStudy> _lineStudies = new List<LineStudy>();
        private readonly List<LineUserData> _lineUserData = new List<LineUserData>();
        private readonly List<EventData> _marketEvents = new List<EventData>();
        private readonly List<object> _selectedObjects = new List<object>();
        private Dictionary<string, decimal> _orderQuantitySettings = new Dictionary<string, decimal>();
        private bool _chartObjectsEditingIsEnable;
        private LineStudy _pendingLineStudy;
        private Point? _drawingStart;
        private int _firstVisibleRecord;
        private int _lastVisibleRecord = -1;
        private int _frozen;
        private bool _loadedRaised;

        public StockChartX()
        {
            ChartScrollerProperties = new ChartScrollerProperties();
            StockChartXTheme = new StockChartXTheme();
            LineStudyToolBar = new LineStudyToolBar();
            PriceStyleParams = new double[3];
            DigParameters = new double[3];
            PriceStyleValues1 = new List<DataPoint>();
            PriceStyleValues2 = new List<DataPoint>();
            PriceStyleValues3 = new List<DataPoint>();
            PriceTop = new List<DataPoint>();
            PriceBottom = new List<DataPoint>();
            SignalsOnChart = new List<DataPoint>();
            FontFace = "Verdana";
            LeftChartSpace = 0;
            Loaded += (sender, e) =>
            {
                if (_loadedRaised) return;
                _loadedRaised = true;
                var handler = ChartLoaded;
                if (handler != null)
                    handler(this, System.EventArgs.Empty);
            };
        }

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler ChartLoaded;
        public event EventHandler<ChartPanelBeforeCloseEventArgs> ChartPanelBeforeClose;
        public event EventHandler<UserDrawingCompleteEventArgs> UserDrawingComplete;
        public event EventHandler<LineStudyMouseEventArgs> LineStudyDoubleClick;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region Settings kept as set

        public string LicenseKey { get; set; }
        public string Symbol { get; set; }
        public string DisplayName { get; set; }
        public bool IsActive { get; set; }
        public int ChineseFontAdjustment { get; set; }
        public PriceStyleEnum PriceStyle { get; set; }
        public Color UpColor { get; set; }
        public Color DownColor { get; set; }
        public Color CandleUpOutlineColor { get; set; }
        public Color CandleDownOutlineColor { get; set; }
        public Brush GridStroke { get; set; }
        public bool CrossHairs { get; set; }
        public Brush CrossHairsStroke { get; set; }
        public Brush CurrentPriceLineStroke { get; set; }
        public Brush FontForeground { get; set; }
        public Brush CalendarBackground { get; set; }
        public Brush ChartDisclaimerForeground { get; set; }
        public Brush LineStudyPropertyDialogBackground { get; set; }
        public ChartScrollerProperties ChartScrollerProperties { get; private set; }
        public StockChartXTheme StockChartXTheme { get; private set; }
        public LineStudyToolBar LineStudyToolBar { get; private set; }
        public bool StaticYAxis { get; set; }
        public ScaleAlignmentTypeEnum ScaleAlignment { get; set; }
        public CalendarVersionType CalendarVersion { get; set; }
        public bool RealTimeXLabels { get; set; }
        public bool DisableZoomArea { get; set; }
        public bool ThreeDStyle { get; set; }
        public int VolumeDivisor { get; set; }
        public DoubleCollection VerticalGridLinePattern { get; set; }
        public DoubleCollection HorizontalGridLinePattern { get; set; }
        public bool UseVolumeUpDownColors { get; set; }
        public string FontFace { get; set; }
        public int ScalePrecision { get; set; }
        public decimal DefaultOrderQuantity { get; set; }
        public int SelectedStartBarIndex { get; set; }
        public int SelectedBarCount { get; set; }
        public object SelectedChartObject { get; set; }
        public ChartStatus Status { get; private set; }
        public bool IsFrozen { get { return _frozen > 0; } }

        public Window OwnerWindow
        {
            get { return Window.GetWindow(this); }
        }

        public void SetOrderQuantitySettings(Dictionary<string, decimal> settings)
        {
            _orderQuantitySettings = settings ?? new Dictionary<string, decimal>();
        }

        public void SetChartObjectsEditingIsEnable(bool enable)
        {
            _chartObjectsEditingIsEnable = enable;
        }

        public void SetChartStatus(ChartStatus status)
        {
            Status = status;
        }

        #endregion

        #region Panels and series

        public IEnumerable<ChartPanel> PanelsCollection
        {
            get { return _panels.ToList(); }
        }

        public int PanelsCount
        {
            get { return _panels.Count; }
        }

        public IEnumerable<Series> SeriesCollection
        {
            get { return _series.ToList(); }
        }

        public ChartPanel AddChartPanel()
        {
            var panel = new ChartPanel(this, _panels.Count);
            _panels.Add(panel);
            return panel;
        }

        public ChartPanel GetPanelByIndex(int index)
        {
            return _panels.FirstOrDefault(p => p.Index == index);
        }

        public void SetPanelHeight(int index, double height)
        {
            var panel = GetPanelByIndex(index);
            if (panel != null)
                panel.Height = height;
        }

        public Series GetSeriesByName(string name)
        {
            return _series.FirstOrDefault(s => s.Name == name);
        }

        public Series AddSeries(string name, int panelIndex)
        {
            return AddSeries(name, panelIndex, SeriesTypeEnum.stLineChart);
        }

        public Series AddSeries(string name, int panelIndex, SeriesTypeEnum seriesType)
        {
            return AddSeries(name, panelIndex, seriesType, SeriesTypeOHLC.Unknown);
        }

        private Series AddSeries(string name, int panelIndex, SeriesTypeEnum seriesType, SeriesTypeOHLC ohlcType)
        {
            var panel = GetPanelByIndex(panelIndex);
            if (panel == null || GetSeriesByName(name) != null) return null;
            var series = new Series(name, panel, ohlcType) { SeriesType = seriesType };
            // A new series gets an empty record for each timestamp the chart already has.
            foreach (var timestamp in _timestamps)
                series.Points.Add(new DataPoint(timestamp, null));
            panel.SeriesList.Add(series);
            _series.Add(series);
            return series;
        }

        /// <summary>
        /// Adds the open, high, low and close series of a symbol, named "SYMBOL:Open" and so on.
        /// </summary>
        public Series[] AddOHLCSeries(string symbol, int panelIndex)
        {
            return new[] { SeriesTypeOHLC.Open, SeriesTypeOHLC.High, SeriesTypeOHLC.Low, SeriesTypeOHLC.Close }
                .Select(t => AddSeries(symbol + ":" + t, panelIndex, SeriesTypeEnum.stCandleChart, t)).ToArray();
        }

        public Series AddVolumeSeries(string symbol, int panelIndex)
        {
            return AddSeries(symbol + ":" + SeriesTypeOHLC.Volume, panelIndex, SeriesTypeEnum.ST_HISTO, SeriesTypeOHLC.Volume);
        }

        public void RemoveSeries(string name)
        {
            var series = GetSeriesByName(name);
            if (series == null) return;
            _series.Remove(series);
            series.Panel.SeriesList.Remove(series);
        }

        /// <summary>
        /// The series of the given kind for the symbol of the given series.
        /// </summary>
        public Series GetSeriesOHLCV(Series series, SeriesTypeOHLC type)
        {
            var name = series.Name;
            var separator = name.LastIndexOf(':');
            var symbol = separator < 0 ? name : name.Substring(0, separator);
            return GetSeriesByName(symbol + ":" + type);
        }

        #endregion

        #region Records

        public int RecordCount
        {
            get { return _timestamps.Count; }
        }

        /// <summary>
        /// Adds a record at the time given: a new timestamp gets an empty record in every series.
        /// </summary>
        private int EnsureRecord(DateTime timestamp)
        {
            int last = _timestamps.Count - 1;
            int index = last >= 0 && _timestamps[last] >= timestamp ? _timestamps.LastIndexOf(timestamp) : -1;
            if (index >= 0) return index;
            _timestamps.Add(timestamp);
            foreach (var series in _series)
                series.Points.Add(new DataPoint(timestamp, null));
            if (_lastVisibleRecord == _timestamps.Count - 2)
                _lastVisibleRecord = _timestamps.Count - 1;
            return _timestamps.Count - 1;
        }

        public void AppendValue(string name, DateTime timestamp)
        {
            AppendValue(name, timestamp, null);
        }

        public void AppendValue(string name, DateTime timestamp, decimal value)
        {
            AppendValue(name, timestamp, (double)value);
        }

        public void AppendValue(string name, DateTime timestamp, double? value)
        {
            int index = EnsureRecord(timestamp);
            var series = GetSeriesByName(name);
            if (series != null)
                series.Points[index].Value = value;
        }

        public void AppendOHLCVValues(string symbol, DateTime timestamp, double? open, double? high, double? low, double? close, double? volume, bool isEmpty)
        {
            int index = EnsureRecord(timestamp);
            SetRecordValue(symbol + ":" + SeriesTypeOHLC.Open, index, isEmpty ? null : open);
            SetRecordValue(symbol + ":" + SeriesTypeOHLC.High, index, isEmpty ? null : high);
            SetRecordValue(symbol + ":" + SeriesTypeOHLC.Low, index, isEmpty ? null : low);
            SetRecordValue(symbol + ":" + SeriesTypeOHLC.Close, index, isEmpty ? null : close);
            SetRecordValue(symbol + ":" + SeriesTypeOHLC.Volume, index, isEmpty ? null : volume);
        }

        public void AppendOHLCVValues(string symbol, DateTime timestamp, decimal open, decimal high, decimal low, decimal close, long volume, bool isEmpty)
        {
            AppendOHLCVValues(symbol, timestamp, (double)open, (double)high, (double)low, (double)close, (double)volume, isEmpty);
        }

        public void AppendOHLCValues(string symbol, DateTime timestamp, double open, double high, double low, double close)
        {
            int index = EnsureRecord(timestamp);
            SetRecordValue(symbol + ":" + SeriesTypeOHLC.Open, index, open);
            SetRecordValue(symbol + ":" + SeriesTypeOHLC.High, index, high);
            SetRecordValue(symbol + ":" + SeriesTypeOHLC.Low, index, low);
            SetRecordValue(symbol + ":" + SeriesTypeOHLC.Close, index, close);
        }

        public void EditValueByRecord(string name, int record, double? value)
        {
            SetRecordValue(name, record, value);
        }

        private void SetRecordValue(string name, int record, double? value)
        {
            var series = GetSeriesByName(name);
            if (series == null || record < 0 || record >= series.Count) return;
            series.Points[record].Value = value;
        }

        /// <summary>
        /// The time of a record; null outside the records.
        /// </summary>
        public DateTime? GetTimestampByIndex(int index)
        {
            if (index < 0 || index >= _timestamps.Count) return null;
            return _timestamps[index];
        }

        /// <summary>
        /// The record of a time: the exact record, else with roundup the first record after the
        /// time and without it the last one before (RecordCount past the end, -1 before the start).
        /// </summary>
        public int GetTimeStampIndex(DateTime timestamp, bool roundup)
        {
            int exact = _timestamps.IndexOf(timestamp);
            if (exact >= 0) return exact;
            int after = _timestamps.FindIndex(t => t > timestamp);
            if (after < 0) after = _timestamps.Count;
            return roundup ? after : after - 1;
        }

        public double GetMaxValue(Series series, bool visibleOnly)
        {
            var values = Values(series, visibleOnly).ToList();
            return values.Count == 0 ? 0 : values.Max();
        }

        public double GetMinValue(Series series, bool visibleOnly)
        {
            var values = Values(series, visibleOnly).ToList();
            return values.Count == 0 ? 0 : values.Min();
        }

        private IEnumerable<double> Values(Series series, bool visibleOnly)
        {
            int first = visibleOnly ? StartIndex : 0;
            int last = visibleOnly ? EndIndex : series.Count - 1;
            for (int i = Math.Max(0, first); i <= last && i < series.Count; i++)
                if (series[i].Value.HasValue)
                    yield return series[i].Value.Value;
        }

        #endregion

        #region View range and pixels

        public int FirstVisibleRecord
        {
            get { return _firstVisibleRecord; }
            set { _firstVisibleRecord = Math.Max(0, value); }
        }

        public int LastVisibleRecord
        {
            get { return _lastVisibleRecord < 0 ? RecordCount - 1 : Math.Min(_lastVisibleRecord, RecordCount - 1); }
            set { _lastVisibleRecord = value; }
        }

        public int MaxVisibleRecords { get; set; }
        public int StartIndex { get { return FirstVisibleRecord; } }
        public int EndIndex { get { return LastVisibleRecord + 1; } }
        public int LeftIndex { get { return StartIndex; } }
        public int RightIndex { get { return EndIndex; } }
        public double LeftChartSpace { get; set; }

        public double PaintableWidth
        {
            get { return Math.Max(0, ActualWidth - LeftChartSpace); }
        }

        public double[] XMap { get; set; }
        public int XCount { get; set; }
        public double[] PriceStyleParams { get; private set; }
        public List<DataPoint> PriceStyleValues1 { get; private set; }
        public List<DataPoint> PriceStyleValues2 { get; private set; }
        public List<DataPoint> PriceStyleValues3 { get; private set; }
        public double[] DigParameters { get; private set; }
        public double[] TargetPrices { get; set; }
        public int TargetPricesCount { get; set; }
        public List<DataPoint> PriceTop { get; private set; }
        public List<DataPoint> PriceBottom { get; private set; }
        public List<DataPoint> SignalsOnChart { get; private set; }

        private double BarWidth
        {
            get
            {
                int count = LastVisibleRecord - FirstVisibleRecord + 1;
                return count <= 0 ? 0 : PaintableWidth / count;
            }
        }

        public void SetViewBars(int first, int last)
        {
            FirstVisibleRecord = first;
            LastVisibleRecord = last;
        }

        public void MoveToLastBar()
        {
            int count = LastVisibleRecord - FirstVisibleRecord;
            LastVisibleRecord = RecordCount - 1;
            FirstVisibleRecord = LastVisibleRecord - count;
        }

        public void ZoomIn(int records)
        {
            if (LastVisibleRecord - FirstVisibleRecord > records * 2)
                FirstVisibleRecord += records;
        }

        public void ZoomOut(int records)
        {
            FirstVisibleRecord -= records;
        }

        public void ResetZoom()
        {
            FirstVisibleRecord = 0;
            LastVisibleRecord = -1;
        }

        /// <summary>
        /// The stand-in always scales a panel to its visible values, so there is no manual scale
        /// to undo.
        /// </summary>
        public void ResetYScale(int panelIndex)
        {
        }

        /// <summary>
        /// The pixel of a record offset within the visible window.
        /// </summary>
        public double GetXPixel(double record, bool center)
        {
            return LeftChartSpace + record * BarWidth + (center ? BarWidth / 2 : 0);
        }

        /// <summary>
        /// The record offset within the visible window of a pixel.
        /// </summary>
        public double GetReverseXInternal(double pixel)
        {
            double width = BarWidth;
            return width <= 0 ? 0 : (pixel - LeftChartSpace) / width;
        }

        public DateTime ChartDateTime(double pixel)
        {
            int record = FirstVisibleRecord + (int)GetReverseXInternal(pixel);
            return GetTimestampByIndex(Math.Max(0, Math.Min(record, RecordCount - 1))) ?? DateTime.MinValue;
        }

        public double GetTextHeight(string text)
        {
            return FontSize * FontFamily.LineSpacing;
        }

        #endregion

        #region Line studies, trade lines and market events

        public IEnumerable<LineStudy> LineStudiesCollection
        {
            get { return _lineStudies.ToList(); }
        }

        public IEnumerable<LineUserData> LineUserDataCollection
        {
            get { return _lineUserData.ToList(); }
        }

        public IEnumerable<EventData> MarketEventDataCollection
        {
            get { return _marketEvents.ToList(); }
        }

        public List<object> SelectedObjectsCollection
        {
            get { return _selectedObjects; }
        }

        private static LineStudy NewLineStudy(LineStudy.StudyTypeEnum type, string key, Brush stroke, ChartPanel panel)
        {
            switch (type)
            {
                case LineStudy.StudyTypeEnum.Text:
                    return new StaticText(key, stroke, panel);
                case LineStudy.StudyTypeEnum.FiboRetracement:
                    return new FibonacciRetracements(key, stroke, panel);
                case LineStudy.StudyTypeEnum.FiboTimeZone:
                    return new FibonacciTimeZones(key, stroke, panel);
                case LineStudy.StudyTypeEnum.FiboFan:
                    return new FibonacciFan(key, stroke, panel);
                case LineStudy.StudyTypeEnum.FiboArc:
                    return new FibonacciArcs(key, stroke, panel);
                default:
                    return new LineStudy(key, stroke, panel, type);
            }
        }

        /// <summary>
        /// Places a line study from code; null when the panel does not exist or the key is taken.
        /// </summary>
        public LineStudy CreateLineStudy(LineStudy.StudyTypeEnum type, string key, Brush stroke, int panelIndex, object[] args = null)
        {
            var panel = GetPanelByIndex(panelIndex);
            if (panel == null || _lineStudies.Any(l => l.Key == key)) return null;
            var lineStudy = NewLineStudy(type, key, stroke, panel);
            lineStudy.SetArgs(args);
            _lineStudies.Add(lineStudy);
            return lineStudy;
        }

        /// <summary>
        /// Starts drawing a line study with the mouse: it is added now and completed by the next
        /// mouse button release over the chart.
        /// </summary>
        public LineStudy AddLineStudy(LineStudy.StudyTypeEnum type, string key, Brush stroke, object[] args)
        {
            CancelLineStudy();
            var panel = _panels.FirstOrDefault();
            if (panel == null || _lineStudies.Any(l => l.Key == key)) return null;
            _pendingLineStudy = NewLineStudy(type, key, stroke, panel);
            _pendingLineStudy.SetArgs(args);
            _lineStudies.Add(_pendingLineStudy);
            return _pendingLineStudy;
        }

        public void CancelLineStudy()
        {
            if (_pendingLineStudy == null) return;
            _lineStudies.Remove(_pendingLineStudy);
            _pendingLineStudy = null;
        }

        /// <summary>
        /// The last mouse position over the chart.
        /// </summary>
        internal Point MousePosition { get; private set; }

        /// <summary>
        /// Fills the chart's area with its background (transparent when none), so the mouse hits it.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            drawingContext.DrawRectangle(Background ?? Brushes.Transparent, null, new Rect(RenderSize));
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            MousePosition = e.GetPosition(this);
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);
            if (_pendingLineStudy == null) return;
            var lineStudy = _pendingLineStudy;
            _pendingLineStudy = null;
            // The study runs from where the button was pressed to where it is released.
            var start = _drawingStart ?? e.GetPosition(this);
            var end = e.GetPosition(this);
            _drawingStart = null;
            lineStudy.SetXYValues(FirstVisibleRecord + GetReverseXInternal(start.X), lineStudy.Panel.GetReverseY(start.Y),
                FirstVisibleRecord + GetReverseXInternal(end.X), lineStudy.Panel.GetReverseY(end.Y));
            var handler = UserDrawingComplete;
            if (handler != null)
                handler(this, new UserDrawingCompleteEventArgs(lineStudy));
        }

        /// <summary>
        /// A press within a few pixels of a line study selects it; elsewhere clears the selection.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            var position = e.GetPosition(this);
            if (_pendingLineStudy != null)
            {
                _drawingStart = position;
                return;
            }
            var hit = _lineStudies.FirstOrDefault(l => DistanceTo(l, position) <= 5);
            ClearSelectedChartObject();
            if (hit == null) return;
            _selectedObjects.Add(hit);
            SelectedChartObject = hit;
        }

        private double DistanceTo(LineStudy lineStudy, Point point)
        {
            var panel = lineStudy.Panel;
            double top = _panels.Where(p => p.Index < panel.Index).Sum(p => p.Height);
            var a = new Point(GetXPixel(lineStudy.X1Value - FirstVisibleRecord, true), top + panel.GetY(lineStudy.Y1Value));
            var b = new Point(GetXPixel(lineStudy.X2Value - FirstVisibleRecord, true), top + panel.GetY(lineStudy.Y2Value));
            var ab = b - a;
            double length = ab.LengthSquared;
            double t = length == 0 ? 0 : Math.Max(0, Math.Min(1, Vector.Multiply(point - a, ab) / length));
            return (point - (a + t * ab)).Length;
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            var lineStudy = _selectedObjects.OfType<LineStudy>().LastOrDefault();
            var handler = LineStudyDoubleClick;
            if (lineStudy != null && handler != null)
                handler(this, new LineStudyMouseEventArgs(lineStudy));
        }

        /// <summary>
        /// Adds a trade line; null when the panel does not exist or the key is taken.
        /// </summary>
        public LineUserData CreateLineUserData(LineUserData.UserTypeEnum type, string key, Brush stroke, int panelIndex, int lineIndex)
        {
            var panel = GetPanelByIndex(panelIndex);
            if (panel == null || _lineUserData.Any(l => l.Key == key)) return null;
            LineUserData lineUserData;
            switch (type)
            {
                case LineUserData.UserTypeEnum.PositionLine:
                    lineUserData = new PositionLine(key, stroke, panel);
                    break;
                default:
                    return null;
            }
            lineUserData.SetLineIndex(lineIndex);
            _lineUserData.Add(lineUserData);
            return lineUserData;
        }

        public EventData CreateMarketEventObject(string key, int panelIndex, string content)
        {
            var panel = GetPanelByIndex(panelIndex);
            if (panel == null || _marketEvents.Any(m => m.Key == key)) return null;
            var eventData = new EventData(key, panel, content);
            _marketEvents.Add(eventData);
            return eventData;
        }

        public void UpdateMarketEventContent(string key, string content)
        {
            var eventData = _marketEvents.FirstOrDefault(m => m.Key == key);
            if (eventData != null)
                eventData.Content = content;
        }

        public virtual void RemoveChartObject(string key)
        {
            RemoveGraphicsObject(key);
        }

        public virtual void RemoveChartUserDataObject(string key)
        {
            RemoveUserDataGraphicsObject(key);
        }

        public virtual void RemoveChartMarketEventObject(string key)
        {
            _marketEvents.RemoveAll(m => m.Key == key);
        }

        public void RemoveGraphicsObject(string key)
        {
            var lineStudy = _lineStudies.FirstOrDefault(l => l.Key == key);
            if (lineStudy == null) return;
            _lineStudies.Remove(lineStudy);
            _selectedObjects.Remove(lineStudy);
            if (ReferenceEquals(SelectedChartObject, lineStudy))
                SelectedChartObject = null;
        }

        public void RemoveUserDataGraphicsObject(string key)
        {
            var lineUserData = _lineUserData.FirstOrDefault(l => l.Key == key);
            if (lineUserData == null) return;
            lineUserData.RemoveLines();
            _lineUserData.Remove(lineUserData);
        }

        /// <summary>
        /// Hides the given line of every trade line of the given kind (1 main, 2 take-profit, 3
        /// stop-loss).
        /// </summary>
        public void RemovedChartPositionByType(int lineType, int userType)
        {
            foreach (var lineUserData in _lineUserData)
            {
                var lines = lineUserData.lineSet;
                if (lines == null || lineType < 1 || lineType > lines.Length || lines[lineType - 1] == null) continue;
                lines[lineType - 1].IsVisible = false;
                lineUserData.ProcessStatus(LineUserData.LineStatus.RePaint, lineUserData.lineIndex);
            }
        }

        public void ObjectWeight(string key, double weight)
        {
            foreach (var lineStudy in _lineStudies.Where(l => l.Key == key))
                lineStudy.StrokeThickness = weight;
            foreach (var lineUserData in _lineUserData.Where(l => l.Key == key))
                lineUserData.StrokeThickness = weight;
        }

        public void ObjectColor(string key, Color color)
        {
            foreach (var lineStudy in _lineStudies.Where(l => l.Key == key))
                lineStudy.Stroke = new SolidColorBrush(color);
            foreach (var lineUserData in _lineUserData.Where(l => l.Key == key))
                lineUserData.Stroke = new SolidColorBrush(color);
        }

        public void ClearSelectedChartObject()
        {
            _selectedObjects.Clear();
            SelectedChartObject = null;
        }

        public void ClearChartButtons()
        {
            LineStudyToolBar.DestroyAllItems(true);
        }

        #endregion

        #region Whole chart

        public void ClearAll()
        {
            CancelLineStudy();
            _series.Clear();
            _panels.Clear();
            _timestamps.Clear();
            _lineStudies.Clear();
            foreach (var lineUserData in _lineUserData)
                lineUserData.RemoveLines();
            _lineUserData.Clear();
            _marketEvents.Clear();
            _selectedObjects.Clear();
            SelectedChartObject = null;
            _firstVisibleRecord = 0;
            _lastVisibleRecord = -1;
        }

        public void Freeze()
        {
            _frozen++;
        }

        public void Melt()
        {
            if (_frozen > 0) _frozen--;
            Update();
        }

        public void Update()
        {
            Update(false);
        }

        /// <summary>
        /// The time-zone offset of the time axis.
        /// </summary>
        public ZoneOffset ZoneOffset { get; } = new ZoneOffset();

        /// <summary>
        /// Repaints the trade lines at the current scale; nothing happens while frozen.
        /// </summary>
        public void Update(bool recalculate)
        {
            if (IsFrozen) return;
            foreach (var lineUserData in _lineUserData.ToList())
                lineUserData.ProcessStatus(LineUserData.LineStatus.RePaint, lineUserData.lineIndex);
        }

        public void StopTimer()
        {
        }

        public ImageSource GetImageSourceScreenshot()
        {
            int width = Math.Max(1, (int)ActualWidth), height = Math.Max(1, (int)ActualHeight);
            var bitmap = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(this);
            return bitmap;
        }

        public Image GetImage()
        {
            return new Image { Source = GetImageSourceScreenshot() };
        }

        public void SaveImageToFile(ImageSource source, string fileName)
        {
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create((BitmapSource)source));
            using (var stream = File.Create(fileName))
                encoder.Save(stream);
        }

        public void SaveImageToFile(string fileName)
        {
            SaveImageToFile(GetImageSourceScreenshot(), fileName);
        }

        public void SaveAsImage(string fileName)
        {
            SaveImageToFile(fileName);
        }

        #endregion

        #region Nested types

        public enum ChartStatus
        {
            Default,
            LineStudyMoving
        }

        public class UserDrawingCompleteEventArgs : System.EventArgs
        {
            public UserDrawingCompleteEventArgs(LineStudy lineStudy)
            {
                LineStudy = lineStudy;
            }

            public LineStudy LineStudy { get; private set; }
        }

        public class LineStudyMouseEventArgs : System.EventArgs
        {
            public LineStudyMouseEventArgs(LineStudy lineStudy)
            {
                LineStudy = lineStudy;
            }

            public LineStudy LineStudy { get; private set; }
        }

        #endregion
    }
}
