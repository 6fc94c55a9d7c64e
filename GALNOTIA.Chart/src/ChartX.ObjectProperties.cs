/*
 * Lets user code read and change the properties of named drawing objects on the chart, and tracks
 * when the chart has finished loading and coalesces layout requests. Each setter passes a lambda
 * to InternalObjectPropertySet or InternalObjectPropertySetT, and each getter passes one to
 * InternalObjectPropertyGet or InternalObjectPropertyGetT; the T variants write the lambda against
 * a specific drawing type. Loading completes only after both the WPF Loaded event and the
 * inherited ChartLoaded event have fired, in either order, and the shared _loadingMarks flags
 * record which ones have arrived. A polling loop turns the _isLayoutRequested flag into
 * LayoutChart calls on the dispatcher thread, and LayoutChart then starts ChartLayout as a
 * background task.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using EventHandler = System.EventHandler;

namespace GALNOTIA.Chart
{
    public sealed partial class ChartX : StockChartX.StockChartX, IDisposable, GALNOTIA.Interfaces.UserCode.IChart
    {
        /// <summary>
        /// Explicit interface implementation that forwards to the inherited Symbol, so user code
        /// reading IChart.Symbol gets the same value as the chart itself.
        /// </summary>
        string Interfaces.UserCode.IChart.Symbol => Symbol;

        #region ‘Опции изменения объектов на графике в коде'

        /// <summary>
        /// Back can be set on any drawing, so this uses the untyped helper and the lambda sees the
        /// common object type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Interfaces.UserCode.RunTimeErrors SetObjectBack(string name, bool value)
            => InternalObjectPropertySet(name, obj => obj.Back = value);

        /// <summary>
        /// The generic helper names the drawing type that declares the property, here ChartRay for
        /// IsRay; the lambda is compiled against that type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Interfaces.UserCode.RunTimeErrors SetObjectRay(string name, bool value)
            => InternalObjectPropertySetT<ChartDrawings.ChartRay>(name, obj => obj.IsRay = value);

        /// <summary>
        /// IsEllipse is declared on ChartFiboArc, so that type is the generic argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Interfaces.UserCode.RunTimeErrors SetObjectEllipse(string name, bool value)
            => InternalObjectPropertySetT<ChartDrawings.ChartFiboArc>(name, obj => obj.IsEllipse = value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Interfaces.UserCode.RunTimeErrors SetObjectScale(string name, double value)
            => InternalObjectPropertySet(name, obj => obj.Scale = value);

        /// <summary>
        /// Angle exists only on ChartTrendLineByAngle.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Interfaces.UserCode.RunTimeErrors SetObjectAngle(string name, double value)
            => InternalObjectPropertySetT<ChartDrawings.ChartTrendLineByAngle>(name, obj => obj.Angle = value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Interfaces.UserCode.RunTimeErrors SetObjectArrowCode(string name, int value)
            => InternalObjectPropertySetT<ChartDrawings.ChartArrow>(name, obj => obj.ArrowCode = value);

        /// <summary>
        /// The int is cast to ObjectVisibility unchanged. A C# enum cast accepts values that have no
        /// named member, so no range check happens here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Interfaces.UserCode.RunTimeErrors SetObjectTimeFrames(string name, int value)
            => InternalObjectPropertySet(name, obj => obj.TimeFrameVisibility = (GALNOTIA.UserCode.ObjectVisibility)value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Interfaces.UserCode.RunTimeErrors SetObjectDeviation(string name, double value)
            => InternalObjectPropertySetT<ChartDrawings.ChartStdDevChannel>(name, obj => obj.Deviation = value);

        /// <summary>
        /// The value stays a float end to end; GetObjectFontSize returns it as a float too.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Interfaces.UserCode.RunTimeErrors SetObjectFontSize(string name, float value)
            => InternalObjectPropertySetT<ChartDrawings.ChartTextObject>(name, obj => obj.FontSize = value);

        /// <summary>
        /// Corner, XDistance and YDistance are all ChartLabel members; the three setters differ
        /// only in the field they write.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Interfaces.UserCode.RunTimeErrors SetObjectCorner(string name, int value)
            => InternalObjectPropertySetT<ChartDrawings.ChartLabel>(name, obj => obj.Corner = value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Interfaces.UserCode.RunTimeErrors SetObjectXDistance(string name, int value)
            => InternalObjectPropertySetT<ChartDrawings.ChartLabel>(name, obj => obj.XDistance = value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Interfaces.UserCode.RunTimeErrors SetObjectYDistance(string name, int value)
            => InternalObjectPropertySetT<ChartDrawings.ChartLabel>(name, obj => obj.YDistance = value);

        /// <summary>
        /// This setter and the three after it target ChartFiboObject and change the level count,
        /// color, dash style and width shared by its levels.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Interfaces.UserCode.RunTimeErrors SetObjectFiboLevels(string name, int value)
            => InternalObjectPropertySetT<ChartDrawings.ChartFiboObject>(name, obj => obj.Levels = value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Interfaces.UserCode.RunTimeErrors SetObjectLevelColor(string name, Interfaces.UserCode.color value)
            => InternalObjectPropertySetT<ChartDrawings.ChartFiboObject>(name, obj => obj.LevelColor = value);

        /// <summary>
        /// Takes a WPF DashStyle directly. GetObjectLevelStyle converts the stored DashStyle to an
        /// int, so the getter and setter use different value types.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Interfaces.UserCode.RunTimeErrors SetObjectLevelStyle(string name, System.Windows.Media.DashStyle value)
            => InternalObjectPropertySetT<ChartDrawings.ChartFiboObject>(name, obj => obj.LevelStyle = value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Interfaces.UserCode.RunTimeErrors SetObjectLevelWidth(string name, int value)
            => InternalObjectPropertySetT<ChartDrawings.ChartFiboObject>(name, obj => obj.LevelWidth = value);

        /// <summary>
        /// The lambda returns a RunTimeErrors value; it returns null after writing a level and an
        /// error code for a bad index.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Interfaces.UserCode.RunTimeErrors SetObjectFirstLevel(string name, int index, double value)
            => InternalObjectPropertySetT<ChartDrawings.ChartFiboObject>(name, obj =>
            {
                // Only indices 0 through 9 are accepted. For example, index 3 writes
                // FiboNumbers[3], while index 10 or -1 reaches the default case.
                switch (index)
                {
                    case 0:
                        obj.FiboNumbers[0].Value = value;
                        break;
                    case 1:
                        obj.FiboNumbers[1].Value = value;
                        break;
                    case 2:
                        obj.FiboNumbers[2].Value = value;
                        break;
                    case 3:
                        obj.FiboNumbers[3].Value = value;
                        break;
                    case 4:
                        obj.FiboNumbers[4].Value = value;
                        break;
                    case 5:
                        obj.FiboNumbers[5].Value = value;
                        break;
                    case 6:
                        obj.FiboNumbers[6].Value = value;
                        break;
                    case 7:
                        obj.FiboNumbers[7].Value = value;
                        break;
                    case 8:
                        obj.FiboNumbers[8].Value = value;
                        break;
                    case 9:
                        obj.FiboNumbers[9].Value = value;
                        break;
                    default:
                        // An out-of-range index returns this error code before any level has been
                        // changed.
                        return Interfaces.UserCode.RunTimeErrors.OBJSP_INVALID_INDEX;
                }

                // Null is returned once the level value has been written.
                return null;
            });

        #endregion

        #region ‘Опции выбора полей объектов в коде'

        /// <summary>
        /// The numbered getters map 1-based names to 0-based anchor points, so Time1 and Price1
        /// pass 0 and Time3 and Price3 pass 2.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Interfaces.UserCode.ChartResult<Interfaces.UserCode.datetime> GetObjectTime1(string name)
            => InternalGetObjectTime(name, 0);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Interfaces.UserCode.ChartResult<double> GetObjectPrice1(string name)
            => InternalGetObjectPrice(name, 0);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Interfaces.UserCode.ChartResult<Interfaces.UserCode.datetime> GetObjectTime2(string name)
            => InternalGetObjectTime(name, 1);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Interfaces.UserCode.ChartResult<double> GetObjectPrice2(string name)
            => InternalGetObjectPrice(name, 1);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Interfaces.UserCode.ChartResult<Interfaces.UserCode.datetime> GetObjectTime3(string name)
            => InternalGetObjectTime(name, 2);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Interfaces.UserCode.ChartResult<double> GetObjectPrice3(string name)
            => InternalGetObjectPrice(name, 2);

        /// <summary>
        /// Color, Style, Width, Back, Scale and TimeFrames use the untyped getter because every
        /// drawing has them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Interfaces.UserCode.ChartResult<Interfaces.UserCode.color> GetObjectColor(string name)
            => InternalObjectPropertyGet<Interfaces.UserCode.color>(name, obj => obj.Color);

        /// <summary>
        /// Returns the object's MqlDashStyle as an int. The level style getter below converts the
        /// WPF DashStyle of LevelStyle through CodeBase.DashStyleToInt instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Interfaces.UserCode.ChartResult<int> GetObjectStyle(string name)
            => InternalObjectPropertyGet<int>(name, obj => (int)obj.Style);

        /// <summary>
        /// Width is returned as a double.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Interfaces.UserCode.ChartResult<double> GetObjectWidth(string name)
            => InternalObjectPropertyGet<double>(name, obj => obj.Width);

        /// <summary>
        /// Bool properties are returned as ints, with 1 for true and 0 for false; GetObjectRay and
        /// GetObjectEllipse do the same.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Interfaces.UserCode.ChartResult<int> GetObjectBack(string name)
            => InternalObjectPropertyGet<int>(name, obj => obj.Back ? 1 : 0);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Interfaces.UserCode.ChartResult<int> GetObjectRay(string name)
            => InternalObjectPropertyGetT<int, ChartDrawings.ChartRay>(name, obj => obj.IsRay ? 1 : 0);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Interfaces.UserCode.ChartResult<int> GetObjectEllipse(string name)
            => InternalObjectPropertyGetT<int, ChartDrawings.ChartFiboArc>(name, obj => obj.IsEllipse ? 1 : 0);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Interfaces.UserCode.ChartResult<double> GetObjectScale(string name)
            => InternalObjectPropertyGet<double>(name, obj => obj.Scale);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Interfaces.UserCode.ChartResult<double> GetObjectAngle(string name)
            => InternalObjectPropertyGetT<double, ChartDrawings.ChartTrendLineByAngle>(name, obj => obj.Angle);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Interfaces.UserCode.ChartResult<int> GetObjectArrowCode(string name)
            => InternalObjectPropertyGetT<int, ChartDrawings.ChartArrow>(name, obj => obj.ArrowCode);

        /// <summary>
        /// The enum is cast straight back to int. An unnamed value stored through
        /// SetObjectTimeFrames therefore comes back unchanged, for example 7 in and 7 out.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Interfaces.UserCode.ChartResult<int> GetObjectTimeFrames(string name)
            => InternalObjectPropertyGet<int>(name, obj => (int)obj.TimeFrameVisibility);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Interfaces.UserCode.ChartResult<double> GetObjectDeviation(string name)
            => InternalObjectPropertyGetT<double, ChartDrawings.ChartStdDevChannel>(name, obj => obj.Deviation);

        /// <summary>
        /// Typed getters read members that exist only on one drawing type, for example FontSize on
        /// ChartTextObject.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Interfaces.UserCode.ChartResult<float> GetObjectFontSize(string name)
            => InternalObjectPropertyGetT<float, ChartDrawings.ChartTextObject>(name, obj => obj.FontSize);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Interfaces.UserCode.ChartResult<int> GetObjectCorner(string name)
            => InternalObjectPropertyGetT<int, ChartDrawings.ChartLabel>(name, obj => obj.Corner);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Interfaces.UserCode.ChartResult<int> GetObjectXDistance(string name)
            => InternalObjectPropertyGetT<int, ChartDrawings.ChartLabel>(name, obj => obj.XDistance);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Interfaces.UserCode.ChartResult<int> GetObjectYDistance(string name)
            => InternalObjectPropertyGetT<int, ChartDrawings.ChartLabel>(name, obj => obj.YDistance);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Interfaces.UserCode.ChartResult<int> GetObjectFiboLevels(string name)
            => InternalObjectPropertyGetT<int, ChartDrawings.ChartFiboObject>(name, obj => obj.Levels);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Interfaces.UserCode.ChartResult<Interfaces.UserCode.color> GetObjectLevelColor(string name)
            => InternalObjectPropertyGetT<Interfaces.UserCode.color, ChartDrawings.ChartFiboObject>(name, obj => obj.LevelColor);

        /// <summary>
        /// CodeBase.DashStyleToInt maps the stored WPF DashStyle to the int form that user code
        /// receives.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Interfaces.UserCode.ChartResult<int> GetObjectLevelStyle(string name)
            => InternalObjectPropertyGetT<int, ChartDrawings.ChartFiboObject>(name, obj => GALNOTIA.UserCode.CustomMethod.CodeBase.DashStyleToInt(obj.LevelStyle));

        /// <summary>
        /// The width is set as an int but read back as a double.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Interfaces.UserCode.ChartResult<double> GetObjectLevelWidth(string name)
            => InternalObjectPropertyGetT<double, ChartDrawings.ChartFiboObject>(name, obj => obj.LevelWidth);

        /// <summary>
        /// The lambda must produce a double for every index, so this getter has no error path like
        /// the one in SetObjectFirstLevel.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Interfaces.UserCode.ChartResult<double> GetObjectFirstLevel(string name, int index)
            => InternalObjectPropertyGetT<double, ChartDrawings.ChartFiboObject>(name, obj =>
            {
                // Index 0 through 9 reads the matching FiboNumbers entry; for example, index 2
                // returns FiboNumbers[2].Value.
                switch (index)
                {
                    case 0:
                        return obj.FiboNumbers[0].Value;
                    case 1:
                        return obj.FiboNumbers[1].Value;
                    case 2:
                        return obj.FiboNumbers[2].Value;
                    case 3:
                        return obj.FiboNumbers[3].Value;
                    case 4:
                        return obj.FiboNumbers[4].Value;
                    case 5:
                        return obj.FiboNumbers[5].Value;
                    case 6:
                        return obj.FiboNumbers[6].Value;
                    case 7:
                        return obj.FiboNumbers[7].Value;
                    case 8:
                        return obj.FiboNumbers[8].Value;
                    case 9:
                        return obj.FiboNumbers[9].Value;
                    default:
                        // Any other index yields 0, and no error code is reported.
                        return 0;
                }
            });

        #endregion

        /// <summary>
        /// True only when both loading marks have been recorded, which happens in the same step
        /// that raises ChartLoaded.
        /// </summary>
        public bool IsChartLoaded => _loadingMarks == ChartLoadingMark.Both;
        /// <summary>
        /// This event hides the inherited ChartLoaded of the same name, so code in this class
        /// reaches the base event as base.ChartLoaded.
        /// </summary>
        public event EventHandler ChartLoaded;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitLoadTasks()
        {
            // The two readiness signals are independent, and each handler records its own mark in
            // _loadingMarks.
            Loaded += OnLoaded;
            // The base qualifier subscribes to the inherited StockChartX event, not to the
            // ChartLoaded event declared above.
            base.ChartLoaded += OnChartInitialized;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The handler removes itself so it runs at most once for this subscription.
            Loaded -= OnLoaded;
            // The mark is ORed in, so the mark that arrived earlier is kept.
            _loadingMarks |= ChartLoadingMark.FrameworkControl;
            // Whichever of the two handlers runs second sees Both and raises the event; the first
            // one returns here.
            if (_loadingMarks != ChartLoadingMark.Both) return;
            RiseChartLoaded();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnChartInitialized(object sender, EventArgs e)
        {
            // As in OnLoaded, the handler detaches itself after its first call.
            base.ChartLoaded -= OnChartInitialized;
            // Records the StockChart mark next to any FrameworkControl mark already set.
            _loadingMarks |= ChartLoadingMark.StockChart;
            // If the WPF Loaded event has not come yet, OnLoaded will raise the event later.
            if (_loadingMarks != ChartLoadingMark.Both) return;
            RiseChartLoaded();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RiseChartLoaded()
        {
            // The state is set before the event is raised, so handlers already see the chart as
            // initialized.
            _initState = InitState.Initialized;
            // The null-conditional call skips raising the event when nothing is subscribed.
            ChartLoaded?.Invoke(this, EventArgs.Empty);
        }

        #region T

        /// <summary>
        /// Runs until the chart is disposed. It polls every 50 ms, so any number of layout requests
        /// raised within one interval collapse into a single LayoutChart call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RunChartLayoutTask()
        {
            // The loop checks _isDisposed only once per cycle, so it can take up to one more sleep
            // and one layout before it exits after disposal.
            while (!_isDisposed)
            {
                // The sleep comes before the check, so a request is handled at the next 50 ms tick
                // at the earliest. Requests made 10 ms and 30 ms after a tick both end up in the
                // one layout at the next tick.
                Thread.Sleep(50);
                // With no pending request the loop sleeps again without touching the dispatcher.
                if (!_isLayoutRequested) continue;
                // The flag is cleared before the layout runs, so a request made during LayoutChart
                // sets it again and is handled on the next tick.
                _isLayoutRequested = false;
                // When the loop already has dispatcher access it calls LayoutChart directly.
                // Otherwise Dispatcher.Invoke runs it on the dispatcher thread and blocks this
                // loop until it returns.
                if (Dispatcher.CheckAccess())
                    LayoutChart();
                else
                    Dispatcher.Invoke(new Action(LayoutChart));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LayoutChart()
        {
            // The synchronous chart update runs on the dispatcher thread before any background
            // layout work starts.
            base.Update();
            // A new ChartLayout task starts only when none exists or the last one ran to
            // completion. While one is still running, the call does only the update above, so two
            // ChartLayout runs never overlap.
            if (_taskSynchronizeData == null || _taskSynchronizeData.Status == TaskStatus.RanToCompletion)
            {
                // StartNew runs ChartLayout on a thread-pool thread, and the Task is stored so the
                // next LayoutChart call can check its status.
                _taskSynchronizeData = Task.Factory.StartNew(ChartLayout);
            }
        }

        #endregion
    }
}
