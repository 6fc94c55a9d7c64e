/*
 * Provides the chart control's drawing and tool-state API: script-facing Draw methods build named
 * chart objects from time and price points and report the outcome as RunTimeErrors codes, while
 * the object methods look objects up by name to read or change them. Selecting one drawing tool
 * clears the others, because every selection setter raises a change that OnPropertyChanged reacts
 * to. ClearAll and DeleteObject do their removal work on the control's Dispatcher thread. Dispose
 * detaches the code-update handler, waits a bounded time for the data thread and stops the timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using GALNOTIA.Interfaces.UserCode;
using NLog;
using System.ComponentModel;
using GALNOTIA.Common.Enums;
using GALNOTIA.Chart.ChartDrawings;
using GALNOTIA.StockChartX.LineStudies;
using GALNOTIA.Interfaces;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace GALNOTIA.Chart
{
    public sealed partial class ChartX : StockChartX.StockChartX, IDisposable, IChart
    {
        #region Public Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearAll()
        {
            // Calls from other threads are re-run on the UI thread through a synchronous Invoke
            // and then return, so every step below runs on the dispatcher thread.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(new Action(ClearAll));
                return;
            }
            // Each collection is copied under its lock and then walked without the lock. The
            // delete calls can then change the live collection without breaking the enumeration,
            // and the lock is not held during those calls.
            List<IIndicator> indicators;
            lock (_indicators)
                indicators = _indicators.ToList();
            foreach (var i in indicators)
                DeleteIndicator(i);
            // Indicators go first, then chart objects and then user data objects, each removed by
            // name. The same list variable is reused for the user data snapshot.
            List<ChartObject> objects;
            lock (_chartObjects)
                objects = _chartObjects.ToList();
            foreach (var o in objects)
                RemoveChartObject(o.Name);
            lock (_chartDataObjects)
                objects = _chartDataObjects.ToList();
            foreach (var o in objects)
                RemoveChartUserDataObject(o.Name);

            // The selection and buttons are cleared before base.ClearAll. The bar series and the
            // cached bid and ask are reset only after the base clear.
            ClearSelectedChartObject();
            ClearChartButtons();
            base.ClearAll();

            Bars.Clear();
            AskPrice = 0;
            BidPrice = 0;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update()
        {
            // Only raises a flag and draws nothing here; the layout work happens wherever
            // _isLayoutRequested is read.
            _isLayoutRequested = true;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        void UiOnCodeUpdated()
        {

            // Runs on each CodeUpdated event of the core's code manager; Dispose detaches it.
            // Alerts are stopped before they are started again, in that order.
            StopAlert();
            StartAlert();
        }

        #endregion

        #region Dtors & FreeR's

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            Dispose(true);
            // Stops the finalizer from running again after an explicit dispose.
            GC.SuppressFinalize(this);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        ~ChartX()
        {
            // Passing false keeps the finalizer away from managed members.
            Dispose(false);
        }
        /// <summary>
        /// Follows the standard dispose pattern. The flag at the top is set even when called
        /// from the finalizer. Managed members such as the thread, the event handler and the timer
        /// are touched only when disposing is true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void Dispose(bool disposing)
        {
            _isDisposed = true;
            if (disposing)
            {
                // Join on a thread that was never started throws ThreadStateException, so an
                // unstarted thread is skipped. Join(1000) waits at most one second and returns
                // even if the thread is still running.
                if (_threadDataIn != null && _threadDataIn.ThreadState != ThreadState.Unstarted)
                {
                    _threadDataIn.Join(1000);
                }
                if (_iCore != null && _iCore.CodeManager != null)
                {
                    _iCore.CodeManager.CodeUpdated -= UiOnCodeUpdated;
                }
                ClearSelectedChartObject();
                StopTimer();
            }
        }

        #endregion

        #region INPC
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnPropertyChanged(string propertyName)
        {
            // Listeners are notified before the tool flags are adjusted. Any setter changed below
            // raises its own nested call into this method.
            base.OnPropertyChanged(propertyName);
            // Clears every tool selection when the tool-reset property changes, or when a tool's
            // own property changes to its off state while no other tool is being selected. A tool
            // turned off while another is chosen only cancels the line study. Each setter below raises its event only on a
            // real change, so the cascade of false assignments here stops once all flags are
            // already off.
            if (propertyName == L.t(2136) || (propertyName == L.t(2176) && SelectedLineStudyType == LineStudy.StudyTypeEnum.None) || (propertyName == L.t(2220) && !UpArrowSelected) || (propertyName == L.t(2256) && !DownArrowSelected) || (propertyName == L.t(2292) && !BuySymbolSelected) || propertyName == L.t(2330) && !SellSymbolSelected)
            {
                CancelLineStudy();
                // For any key other than the 2136 one, this returns as soon as some tool is still
                // selected. Only the 2136 key, or a state with nothing selected, reaches the full
                // reset below.
                if (propertyName != L.t(2136) && (SelectedLineStudyType != LineStudy.StudyTypeEnum.None || UpArrowSelected || DownArrowSelected || BuySymbolSelected || SellSymbolSelected)) return;
                SelectedLineStudyType = LineStudy.StudyTypeEnum.None;
                UpArrowSelected = false;
                DownArrowSelected = false;
                BuySymbolSelected = false;
                SellSymbolSelected = false;
                // Clearing OverrideCursor hands cursor control back to the elements under the
                // mouse, for the whole application.
                Mouse.OverrideCursor = null;
                return;
            }
            // The 2176 key is the name the SelectedLineStudyType setter raises. Picking a line
            // study turns off all four symbol flags.
            if (propertyName == L.t(2176) && SelectedLineStudyType != LineStudy.StudyTypeEnum.None)
            {
                UpArrowSelected = false;
                DownArrowSelected = false;
                BuySymbolSelected = false;
                SellSymbolSelected = false;
            }
            // Only one branch of this chain can match a given name. The branch whose flag just
            // turned on clears the line study and the other three symbols.
            if (propertyName == L.t(2220) && UpArrowSelected)
            {
                SelectedLineStudyType = LineStudy.StudyTypeEnum.None;
                DownArrowSelected = false;
                BuySymbolSelected = false;
                SellSymbolSelected = false;
            }
            else if (propertyName == L.t(2256) && DownArrowSelected)
            {
                SelectedLineStudyType = LineStudy.StudyTypeEnum.None;
                UpArrowSelected = false;
                BuySymbolSelected = false;
                SellSymbolSelected = false;
            }
            else if (propertyName == L.t(2292) && BuySymbolSelected)
            {
                SelectedLineStudyType = LineStudy.StudyTypeEnum.None;
                UpArrowSelected = false;
                DownArrowSelected = false;
                SellSymbolSelected = false;
            }
            else if (propertyName == L.t(2330) && SellSymbolSelected)
            {
                SelectedLineStudyType = LineStudy.StudyTypeEnum.None;
                UpArrowSelected = false;
                DownArrowSelected = false;
                BuySymbolSelected = false;
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Plain storage with no change notification, unlike the tool flags below.
        /// </summary>
        public TimeFrame TimeFrame
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _timeFrame; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _timeFrame = value;
            }
        }
        public StockChartX.LineStudies.LineStudy.StudyTypeEnum SelectedLineStudyType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _toolMode; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The name raised here is the key OnPropertyChanged matches for the line-study
                // tool.
                if (_toolMode == value) return;
                _toolMode = value;
                OnPropertyChanged(L.t(2176));
            }
        }
        public bool UpArrowSelected
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _upArrowSelected; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Raises the key matched by the up-arrow branches of OnPropertyChanged.
                if (_upArrowSelected == value) return;
                _upArrowSelected = value;
                OnPropertyChanged(L.t(2220));
            }
        }
        public bool DownArrowSelected
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _downArrowSelected; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Raises the key matched by the down-arrow branches of OnPropertyChanged.
                if (_downArrowSelected == value) return;
                _downArrowSelected = value;
                OnPropertyChanged(L.t(2256));
            }
        }
        public bool BuySymbolSelected
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _buySymbolSelected; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {

                // Raises the key matched by the buy-symbol branches of OnPropertyChanged.
                if (_buySymbolSelected == value) return;
                _buySymbolSelected = value;
                OnPropertyChanged(L.t(2292));
            }
        }
        public bool SellSymbolSelected
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _sellSymbolSelected; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Raises the key matched by the sell-symbol branches of OnPropertyChanged.
                if (_sellSymbolSelected == value) return;
                _sellSymbolSelected = value;
                OnPropertyChanged(L.t(2330));
            }
        }

        /// <summary>
        /// Difference of the visible record indexes. For example, first 100 and last 150 give 50.
        /// </summary>
        public int BarsPerChart
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return base.LastVisibleRecord - base.FirstVisibleRecord; }
        }

        public int FirstVisibleBar
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return base.FirstVisibleRecord; }
        }

        /// <summary>
        /// Reports the base chart's panel count; a window number in the Draw methods refers to one
        /// of these panels.
        /// </summary>
        public int WindowsTotal
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return base.PanelsCount; }
        }

        /// <summary>
        /// Plain cached value with no notification; ClearAll resets it to 0.
        /// </summary>
        public double BidPrice
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _bidPrice; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _bidPrice = value; }
        }
        /// <summary>
        /// Plain cached value with no notification; ClearAll resets it to 0.
        /// </summary>
        public double AskPrice
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _askPrice; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _askPrice = value; }
        }

        /// <summary>
        /// Stored as given, with no range check and no effect on drawing in this code.
        /// </summary>
        public int Digits
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _digits; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _digits = value; }
        }

        public double Points
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _points; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _points = value; }
        }

        #endregion Properties

        #region Chart Objects
        /// <summary>
        /// The object is built from the script's datetime values and then handed to
        /// TryAddChartObject with the same name and window. That helper's code is returned
        /// unchanged. Most Draw methods below follow this shape.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RunTimeErrors DrawTrendLine(string name, int window, datetime time1, double price1, datetime time2, double price2)
        {
            var co = new ChartTrendLine(name, window, time1.DateTime, price1, time2.DateTime, price2);
            return TryAddChartObject(name, window, co);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RunTimeErrors DrawArrow(string name, int window, datetime time1, double price1, int arrow)
        {
            // A non-null result is an error code and is returned as is; null lets creation
            // continue.
            var res = TryPrepareChartObjectBeforeCreate(name, window);
            if (res.HasValue) return res.Value;

            // The cast to object forces a reference null test, so any == operator that datetime
            // defines is not used.
            if ((object)time1 == null) return RunTimeErrors.ERR_INVALID_OBJECT_PROPERTY_FOR_GETTING;
            // Only codes from 32 through 255 are accepted. For example, 31 or 256 returns an error
            // before any object is built.
            if (arrow < 32 || arrow > 255) return RunTimeErrors.ERR_INVALID_OBJECT_PROPERTY_FOR_GETTING;
            try
            {
                // The arrow becomes a one-character text object whose character code equals the
                // arrow value, drawn in DefaultFont.
                ChartText text = new ChartText(name, window, time1.DateTime, price1, new string((char)arrow, 1))
                {
                    TextFont = DefaultFont
                };
                AddChartObject(text);
                // UpdateX runs only after AddChartObject returns without throwing.
                UpdateX();
            }
            catch (Exception e)
            {
                // Any exception from building or adding the text is logged and returned as
                // ERR_UNKNOWN_SYMBOL, so none escapes to the caller.
                Logger.Log(LogLevel.Error, e, "Error in DrawArrow");
                return RunTimeErrors.ERR_UNKNOWN_SYMBOL;
            }
            return RunTimeErrors.NO_ERROR;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RunTimeErrors DrawChannel(string name, int window, datetime time1, double price1, datetime time2, double price2)
        {
            var co = new ChartChannel(name, window, time1.DateTime, price1, time2.DateTime, price2);
            return TryAddChartObject(name, window, co);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RunTimeErrors DrawRectangle(string name, int window, datetime time1, double price1, datetime time2, double price2)
        {
            var co = new ChartRectangle(name, window, time1.DateTime, price1, time2.DateTime, price2);
            return TryAddChartObject(name, window, co);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RunTimeErrors DrawCycles(string name, int window, datetime time1, double price1, datetime time2, double price2)
        {
            var co = new ChartCycles(name, window, time1.DateTime, price1, time2.DateTime, price2);
            return TryAddChartObject(name, window, co);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RunTimeErrors DrawFiboArc(string name, int window, datetime time1, double price1, datetime time2, double price2)
        {
            var co = new ChartFiboArc(name, window, time1.DateTime, price1, time2.DateTime, price2);
            return TryAddChartObject(name, window, co);
        }
        /// <summary>
        /// The three-point objects pass all three time and price pairs to the constructor in the
        /// order given.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RunTimeErrors DrawFibChannel(string name, int window, datetime time1, double price1, datetime time2, double price2, datetime time3, double price3)
        {
            var co = new ChartFiboChannel(name, window, time1.DateTime, price1, time2.DateTime, price2, time3.DateTime, price3);
            return TryAddChartObject(name, window, co);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RunTimeErrors DrawFibExpansion(string name, int window, datetime time1, double price1, datetime time2, double price2, datetime time3, double price3)
        {
            var co = new ChartFiboExpansion(name, window, time1.DateTime, price1, time2.DateTime, price2, time3.DateTime, price3);
            return TryAddChartObject(name, window, co);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RunTimeErrors DrawFibFan(string name, int window, datetime time1, double price1, datetime time2, double price2)
        {
            var co = new ChartFiboFan(name, window, time1.DateTime, price1, time2.DateTime, price2);
            return TryAddChartObject(name, window, co);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RunTimeErrors DrawFibTimes(string name, int window, datetime time1, double price1, datetime time2, double price2)
        {
            var co = new ChartFiboTime(name, window, time1.DateTime, price1, time2.DateTime, price2);
            return TryAddChartObject(name, window, co);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RunTimeErrors DrawFibRetracement(string name, int window, datetime time1, double price1, datetime time2, double price2)
        {
            var co = new ChartFiboRetracement(name, window, time1.DateTime, price1, time2.DateTime, price2);
            return TryAddChartObject(name, window, co);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RunTimeErrors DrawGannFan(string name, int window, datetime time1, double price1, datetime time2, double price2)
        {
            var co = new ChartGannFan(name, window, time1.DateTime, price1, time2.DateTime);
            return TryAddChartObject(name, window, co);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RunTimeErrors DrawGannGrid(string name, int window, datetime time1, double price1, datetime time2, double price2)
        {
            var co = new ChartGannGrid(name, window, time1.DateTime, price1, time2.DateTime);
            return TryAddChartObject(name, window, co);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RunTimeErrors DrawGannLine(string name, int window, datetime time1, double price1, datetime time2, double price2)
        {
            var co = new ChartGannLine(name, window, time1.DateTime, price1, time2.DateTime);
            return TryAddChartObject(name, window, co);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RunTimeErrors DrawEllipse(string name, int window, datetime time1, double price1, datetime time2, double price2)
        {
            var co = new ChartEllipse(name, window, time1.DateTime, price1, time2.DateTime, price2);
            return TryAddChartObject(name, window, co);
        }
        /// <summary>
        /// A horizontal line takes only a price and a window, with no time point.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RunTimeErrors DrawHLine(string name, int window, double price1)
        {
            var co = new ChartHLine(name, window, price1);
            return TryAddChartObject(name, window, co);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RunTimeErrors DrawLabel(string name, int window, datetime time1, double price1, string text)
        {
            var co = new ChartLabel(name, window, time1.DateTime, price1, text);
            return TryAddChartObject(name, window, co);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RunTimeErrors DrawPitchfork(string name, int window, datetime time1, double price1, datetime time2, double price2, datetime time3, double price3)
        {
            var co = new ChartPitchfork(name, window, time1.DateTime, price1, time2.DateTime, price2, time3.DateTime, price3);
            return TryAddChartObject(name, window, co);
        }
        /// <summary>
        /// Built from two times only; no price arguments are passed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RunTimeErrors DrawRegression(string name, int window, datetime time1, datetime time2)
        {
            var co = new ChartRegression(name, window, time1.DateTime, time2.DateTime);
            return TryAddChartObject(name, window, co);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RunTimeErrors DrawStdDeviationChannel(string name, int window, datetime time1, datetime time2)
        {
            var co = new ChartStdDevChannel(name, window, time1.DateTime, time2.DateTime);
            return TryAddChartObject(name, window, co);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RunTimeErrors DrawText(string name, int window, datetime time1, double price1, string text)
        {
            var co = new ChartText(name, window, time1.DateTime, price1, text);
            return TryAddChartObject(name, window, co);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RunTimeErrors DrawTrendByAngle(string name, int window, datetime time1, double price1, double angle)
        {
            var co = new ChartTrendLineByAngle(name, window, time1.DateTime, price1, angle);
            return TryAddChartObject(name, window, co);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RunTimeErrors DrawTriangle(string name, int window, datetime time1, double price1, datetime time2, double price2, datetime time3, double price3)
        {
            var co = new ChartTriangle(name, window, time1.DateTime, price1, time2.DateTime, price2, time3.DateTime, price3);
            return TryAddChartObject(name, window, co);
        }
        /// <summary>
        /// A vertical line takes only a time and a window.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RunTimeErrors DrawVLine(string name, int window, datetime time1)
        {
            var co = new ChartVLine(name, window, time1.DateTime);
            return TryAddChartObject(name, window, co);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RunTimeErrors DeleteObject(string name)
        {
            // A failed name check returns its code before anything is touched on the UI thread.
            var res = TryValidateExistingName(name);
            if (res.HasValue) return res.Value;

            try
            {
                // Both removals run synchronously on the dispatcher thread, the user data object
                // first and then the graphics object with the same name. Both are attempted for
                // every call.
                Dispatcher.Invoke(new Action(() =>
                {
                    RemoveUserDataGraphicsObject(name);
                    RemoveGraphicsObject(name);
                }));
            }
            catch (Exception e)
            {
                // Exceptions thrown inside the dispatched delegate surface here through Invoke and
                // are logged and mapped to ERR_UNKNOWN_SYMBOL.
                Logger.Log(LogLevel.Error, e, "Use StockChartX");
                return RunTimeErrors.ERR_UNKNOWN_SYMBOL;
            }
            return RunTimeErrors.NO_ERROR;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public String ObjectDescription(string name)
        {
            var res = TryValidateExistingName(name);
            // Callers can get three outcomes: an empty string when the name check fails, null when
            // the lookup finds nothing, and otherwise the object's Description.
            if (res.HasValue) return string.Empty;
            var co = GetChartObjectFromKey(name);

            if (co == null)
            {
                return null;
            }

            return co.Description;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RunTimeErrors ObjectSetText(string name, string text, int fontSize, string fontName, color fontColor)
        {
            ChartObject co;
            // A non-null result means the lookup failed, and its code is returned before co is
            // used.
            var res = TryGetChartObject(name, out co);
            if (res.HasValue) return res.Value;
            // Color, font family and size are applied only to text objects. Other objects keep
            // their styling and receive only the new description.
            if (co is ChartTextObject)
            {
                var cto = (ChartTextObject)co;
                cto.Color = fontColor;
                // The font family is built from the given name string.
                cto.TextFont = new FontFamily(fontName);
                cto.FontSize = fontSize;
            }
            co.Description = text;
            // The object redraws itself on this chart after both the style and the description are
            // updated.
            co.UpdateDrawingToChart(this);
            return RunTimeErrors.NO_ERROR;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Int32 ObjectFind(string name)
        {
            // No name validation is done here. A missing object gives -1; otherwise the result is
            // the panel that holds the object.
            var co = GetChartObjectFromKey(name);
            if (co != null)
            {
                return co.ChartPanelNumber;
            }
            return -1;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChartResult<string> ObjectGetFiboDescription(string name, int index)
        {
            // The lambda reads the description of the Fibonacci level at the given index and wraps
            // it in a ChartResult.
            return InternalObjectPropertyGetT<string, ChartFiboObject>(name, o => new ChartResult<string> { Value = o.FiboNumbers[index].Description });
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RunTimeErrors ObjectSetFiboDescription(string name, int index, string text)
        {
            return InternalObjectPropertySetT<ChartFiboObject>(name, o =>
            {
                // Returning null follows the convention of the Try helpers in this file, where a
                // null result carries no error code.
                o.FiboNumbers[index].Description = text;
                return null;
            });
        }
        #endregion Chart Objects
    }
}
