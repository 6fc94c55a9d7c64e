/*
 * Keeps user indicators and scripts attached to the chart and in step with it, on top of the
 * StockChartX base chart. An indicator added with AddIndicator is given a panel and an instance
 * number, then initialised and started, and each of its series becomes a named chart series whose
 * values are copied in by UpdateIndicatorSeries. The name that links an indicator series to its
 * chart series is always built from indicator Name, Number and series ID. Every method reads or
 * changes _indicators under a lock on that list. Scripts each run on their own thread, recorded in
 * _runningTask so StopScripts can abort them.
 */
using GALNOTIA.Chart.ChartDrawings;
using GALNOTIA.Chart.Properties;
using GALNOTIA.Common;
using GALNOTIA.Common.Classes;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.StockChartX;
using GALNOTIA.StockChartX.LineStudies;
using NLog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

namespace GALNOTIA.Chart
{
    public sealed partial class ChartX : StockChartX.StockChartX, IDisposable, IChart
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddIndicator([NotNull] IIndicator indicator)
        {
            // Index of the panel the indicator will draw on, decided by the branches below.
            int newIndicatorPanel;
            ChartPanel panel;

            if (indicator == null)
                throw new ArgumentNullException(Localization.t610);

            // A negative ChartPanel means no panel was requested. Overlays then share panel 0, and
            // any other indicator gets a new panel of its own.
            if (indicator.ChartPanel < 0)
            {
                if (indicator.IsOverlay)
                    newIndicatorPanel = 0;
                else
                {
                    panel = base.AddChartPanel();
                    if (panel != null)
                    {
                        newIndicatorPanel = panel.Index;

                        // The new panel's title bar gets a colour that contrasts with a solid
                        // chart background: brightness above 0.5 gives black, otherwise white. For
                        // any other kind of brush the title bar is left as it is.
                        SolidColorBrush background = Background as SolidColorBrush;

                        if (background != null)
                            panel.TitleBarBackground = GlobalHelper.Brightness(
                                background.Color.R,
                                background.Color.G,
                                background.Color.B) > 0.5 ? Brushes.Black : Brushes.White;
                    }
                    else
                    {
                        // Without a panel the indicator cannot be shown, so it is dropped before
                        // it is initialised or listed.
                        ChartX.Logger.Error(Localization.t600);
                        return;
                    }
                }
            }
            else
            {
                newIndicatorPanel = indicator.ChartPanel;
                // A requested index past the last panel is replaced by the index of a newly added
                // panel, so the indicator ends up on that panel rather than on the index it asked
                // for.
                if (newIndicatorPanel >= base.PanelsCount)
                    newIndicatorPanel = base.AddChartPanel().Index;
            }

            // Core and chart are set before BaseInit runs, so initialisation can use them. If
            // InitIndicator fails, nothing has been added to the chart yet.
            indicator.SetCore(_iCore);
            indicator.SetChart(this);
            if (!InitIndicator(indicator)) return;
            indicator.ChartPanel = newIndicatorPanel;
            // Number counts up from the highest Number already used under this name, not from how
            // many there are. With instances 1 and 3 present, the next one gets 4, so series names
            // never collide even after a middle instance is removed. The list is read under the
            // same lock as the Add below.
            List<IIndicator> indicators;
            lock (_indicators)
                indicators = _indicators.Where(x => (x.Name == indicator.Name)).ToList(); 
            indicator.Number = indicators.Count != 0 ? indicators.Max(x => x.Number) + 1 : 1;

            // One chart series is created for each indicator series. Its name comes from the
            // Number just assigned, so it is unique among instances with the same indicator name.
            foreach (IndicatorSeries seriesInfo in indicator.Series)
            {
                string series = IndicatorSeries.GetSeriesFullName(indicator.Name, indicator.Number, seriesInfo.ID);
                StockChartX.Series chartSeries = base.AddSeries(series, newIndicatorPanel);

                // SeriesType.None keeps the base chart's default type and leaves the series
                // hidden, so it carries values without drawing them.
                if ((SeriesType)seriesInfo.Type != SeriesType.None)
                    chartSeries.SeriesType = ToChartSeriesType((SeriesType)seriesInfo.Type);

                chartSeries.Title = seriesInfo.Name;
                chartSeries.DisplayName = seriesInfo.DisplayName;
                chartSeries.StrokeColor = seriesInfo.Color;
                chartSeries.StrokeThickness = seriesInfo.Width;
                chartSeries.Visible = (SeriesType)seriesInfo.Type != SeriesType.None;

                // Arrow series are drawn as lines that show a single character, taken from the
                // series' ArrowType.
                if ((SeriesType)seriesInfo.Type == SeriesType.Arrow)
                    chartSeries.ArrowText = new String((char)seriesInfo.ArrowType, 1);
            }

            // The indicator is listed only after all of its chart series exist, so methods that
            // walk _indicators can find every series name they build.
            lock (_indicators)
                _indicators.Add(indicator);

            // After BaseStart, one chart record is added per computed value, stamped with the time
            // of the bar at the same index. This relies on an indicator series never holding more
            // values than there are Bars.
            StartIndicator(indicator);
            foreach (IndicatorSeries seriesInfo in indicator.Series)
            {
                string series = IndicatorSeries.GetSeriesFullName(indicator.Name, indicator.Number, seriesInfo.ID);
                for (int i = 0; i < seriesInfo.Values.Count; ++i)
                    AppendValue(series, Bars[i].BarTime);
            }

            // Copies the computed values into the records just added.
            UpdateIndicatorSeries(indicator);

            Update(true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EditIndicator(IIndicator indicator)
        {
            // Indicators are matched by ID, not by reference, so the caller may pass an edited
            // copy.
            IIndicator oldIndicator;

            lock (_indicators)
                oldIndicator = _indicators.FirstOrDefault(x => x.ID == indicator.ID);

            if (oldIndicator == null)
                return;

            // The old instance is removed along with its chart series, and the new one then goes
            // through the whole AddIndicator path. It therefore gets a freshly computed Number and
            // may be placed on a different panel.
            DeleteIndicator(oldIndicator);
            AddIndicator(indicator);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DeleteIndicator([NotNull] IIndicator indicator)
        {
            IIndicator oldIndicator;

            // Matching is by ID. An indicator that is not listed is ignored without any error.
            if (indicator == null)
                throw new ArgumentNullException(Localization.t610);

            lock (_indicators)
            {
                oldIndicator = _indicators.FirstOrDefault(x => x.ID == indicator.ID);
                if (oldIndicator != null)
                    _indicators.Remove(oldIndicator);
                else
                    return;
            }

            // BaseDeInit is called only after the indicator is out of the list, so the other loops
            // over _indicators no longer visit it.
            DeInitIndicator(oldIndicator, 1);

            // Series names are rebuilt with the same formula AddIndicator used, which removes
            // exactly the chart series that indicator created.
            foreach (IndicatorSeries seriesInfo in oldIndicator.Series)
                base.RemoveSeries(IndicatorSeries.GetSeriesFullName(oldIndicator.Name, oldIndicator.Number, seriesInfo.ID));
            Update();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddBarToIndicators()
        {
            // Called once a bar has been appended to Bars. Each indicator series gets an empty
            // value, and its chart series gets a record stamped with the newest bar's time, so
            // both grow by one in step. Bars must not be empty here.
            lock (_indicators)
                foreach (IIndicator indicator in _indicators)
                {
                    indicator.AddEmptyValueToAllSeries();
                    foreach (IndicatorSeries seriesInfo in indicator.Series)
                    {
                        AppendValue(IndicatorSeries.GetSeriesFullName(indicator.Name, indicator.Number, seriesInfo.ID), Bars[Bars.Count - 1].BarTime);
                    }
                }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static SeriesTypeEnum ToChartSeriesType(SeriesType e)
        {
            switch (e)
            {
                // Only reached for visible series in AddIndicator; None is never passed there.
                case SeriesType.None:
                    return SeriesTypeEnum.ST_HISTO;
                case SeriesType.Line:
                    return SeriesTypeEnum.ST_LINE;
                // Arrows are drawn as line series; the arrow character comes from ArrowText, set
                // in AddIndicator.
                case SeriesType.Arrow:
                    return SeriesTypeEnum.ST_LINE;
                case SeriesType.Dot:
                    return SeriesTypeEnum.ST_DOT;
                case SeriesType.Histogram:
                    return SeriesTypeEnum.ST_SIDE_BY_SIDE;
                default:
                    // Any SeriesType without a case here throws an exception, and the message
                    // includes the value.
                    throw new InvalidEnumArgumentException(Localization.t611 + e);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RecalculateIndicators()
        {
            // Restarts every indicator and pushes its values to the chart while holding the lock,
            // so no indicator can be added or removed partway through.
            lock (_indicators)
                foreach (IIndicator indicator in _indicators)
                {
                    StartIndicator(indicator);
                    UpdateIndicatorSeries(indicator);
                }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateIndicatorSeries(IIndicator e)
        {
            try
            {
                foreach (IndicatorSeries seriesInfo in e.Series)
                {
                    string series = IndicatorSeries.GetSeriesFullName(e.Name, e.Number, seriesInfo.ID);
                    // Only records from MinBarUpdated onward are rewritten, so values before that
                    // index keep what the chart already holds.
                    for (int i = seriesInfo.Values.MinBarUpdated; i < seriesInfo.Values.Count; ++i)
                    {
                        double? value = null;

                        // The value drawn at record i comes from index i - Shift. For example,
                        // with Shift 2, record 5 shows value 3. Records whose source index falls
                        // outside the value range, or that come before StartIndexDraw, are set to
                        // null.
                        if (i - seriesInfo.Shift > 0 &&
                            i - seriesInfo.Shift < seriesInfo.Values.Count &&
                            i >= seriesInfo.StartIndexDraw)
                            value = seriesInfo.Values[i - seriesInfo.Shift, false];

                        // EmptyValue, int.MaxValue and, for indicators on panel 0, any negative
                        // value all become null, which leaves a gap in the chart series.
                        // Comparisons are within GlobalHelper.Precision.
                        if (value != null && (Math.Abs(value.Value - seriesInfo.EmptyValue) < GlobalHelper.Precision ||
                            Math.Abs(value.Value - int.MaxValue) < GlobalHelper.Precision ||
                            (value.Value < 0 && e.ChartPanel == 0)))
                            value = null;

                        base.EditValueByRecord(series, i, value);
                    }
                }
            }
            catch (Exception ex)
            {
                // An error is logged under the indicator's name and stops the update for the rest
                // of that indicator's series.
                ChartX.Logger.Log(LogLevel.Error, ex, Localization.t601 + e.Name);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RecalculateIndicatorsOnUiThread()
        {
            // Dispatcher.Invoke is synchronous, so a background caller waits until the
            // recalculation has finished on the UI thread.
            if (Dispatcher.CheckAccess())
                RecalculateIndicators();
            else
                Dispatcher.Invoke(new Action(RecalculateIndicators));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnChartPanelBeforeClose(object sender, ChartPanelBeforeCloseEventArgs e)
        {
            List<IIndicator> list;

            // Panel 0 is never allowed to close.
            if (e.ChartPanel.Index == 0)
                e.CancelClose = true;

            // A copy of the matching indicators is taken first, because DeleteIndicator removes
            // items from _indicators and the live list cannot change while it is being enumerated.
            lock (_indicators)
                list = _indicators.Where(x => x.ChartPanel == e.ChartPanel.Index).ToList();
            list.ForEach(DeleteIndicator);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReloadCustomIndicators()
        {
            List<IIndicator> allDefIndicators = _iCore.CodeManager.DefaultIndicators.ToList();
            IEnumerable<IManageableObject> allCustomIndicators = _iCore.CodeManager.CustomIndicators;
            // Indicators are compared by name only, so a rebuilt code type still matches instances
            // of the same name that are already on the chart.
            IEqualityComparer<IManageableObject> comparer = ManageableObjectNameComparer.Instance;
            List<IIndicator> indicatorsToDelete;
            List<IIndicator> indicatorsToUpdate;

            lock (_indicators)
            {
                // Intersect returns items from its first sequence, which here means the loaded
                // code types whose names are in use on this chart.
                IEnumerable<IManageableObject> appliedDefIndicators = allDefIndicators.Intersect(_indicators, comparer);
                var customAppliedIndTypes = allCustomIndicators.Intersect(_indicators, comparer).ToList();
                var allAppliedTypes = appliedDefIndicators.Union(customAppliedIndTypes, comparer);
                // Only custom-code indicators other than ExpertAdvisor.Core.Indicators are
                // affected. Those whose name no longer matches any loaded type are deleted, and
                // the rest are rebuilt.
                indicatorsToDelete = _indicators.Where(
                    x => !(x is ExpertAdvisor.Core.Indicators) &&
                        ((IManageableObject)x).IsCustomCode && !allAppliedTypes.Contains((IManageableObject)x, comparer)).ToList();
                indicatorsToUpdate = _indicators.Where(
                    x => !(x is ExpertAdvisor.Core.Indicators) &&
                        ((IManageableObject)x).IsCustomCode && allAppliedTypes.Contains((IManageableObject)x, comparer)).ToList();
            }

            ApplyIndicatorChanges(indicatorsToUpdate, indicatorsToDelete);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ApplyIndicatorChanges(IEnumerable<IIndicator> indicatorsToUpdate, IEnumerable<IIndicator> indicatorsToDelete)
        {
            // From a background thread, the same work is queued with BeginInvoke and the method
            // returns at once, without waiting for it to run. On the UI thread it runs directly
            // below.
            if (!CheckAccess())
            {
                Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(delegate
                    {
                        foreach (var i in indicatorsToDelete)
                        {
                            // Indicators whose code is gone are logged by name and then removed.
                            ChartX.Logger.Warn(string.Format(Localization.t254, i.Name));
                            DeleteIndicator(i);
                        }

                        foreach (var oldIndicator in indicatorsToUpdate)
                        {
                            DeleteIndicator(oldIndicator);
                            // Single throws unless exactly one custom indicator has this name.
                            Type indicatorType = _iCore.CodeManager.CustomIndicators.Single(x => x.Name == oldIndicator.Name).GetType();

                            IIndicator indicator;
                            try
                            {
                                // A new instance is made with the type's parameterless
                                // constructor. If that fails, the error is logged and the old
                                // instance stays deleted.
                                indicator = (IIndicator)Activator.CreateInstance(indicatorType);
                            }
                            catch (Exception ex)
                            {
                                ChartX.Logger.Log(LogLevel.Error, ex, string.Format(Localization.t436, indicatorType.Name, ex.Message));
                                continue;
                            }

                            try
                            {
                                // Settings are carried over from the removed instance. If that
                                // fails, a warning is logged and the new instance is not added.
                                indicator.UpdateProperties(oldIndicator);
                            }
                            catch (Exception ex)
                            {
                                ChartX.Logger.Warn(string.Format(Localization.t322, indicatorType.Name, ex.Message));
                                continue;
                            }

                            AddIndicator(indicator);
                        }
                    }));
                return;
            }

            // Same steps as the queued delegate above, run directly on the UI thread.
            foreach (var indicator in indicatorsToDelete)
            {
                ChartX.Logger.Warn(string.Format(Localization.t254, indicator.Name));
                DeleteIndicator(indicator);
            }

            foreach (IIndicator oldIndicator in indicatorsToUpdate)
            {
                DeleteIndicator(oldIndicator);
                Type indicatorType = _iCore.CodeManager.CustomIndicators.Single(x => x.Name == oldIndicator.Name).GetType();

                IIndicator indicator;
                try
                {
                    indicator = (IIndicator)Activator.CreateInstance(indicatorType);
                }
                catch (Exception ex)
                {
                    ChartX.Logger.Log(LogLevel.Error, ex, string.Format(Localization.t436, indicatorType.Name, ex.Message));
                    continue;
                }

                try
                {
                    indicator.UpdateProperties(oldIndicator);
                }
                catch (Exception ex)
                {
                    ChartX.Logger.Warn(string.Format(Localization.t322, indicatorType.Name, ex.Message));
                    continue;
                }

                AddIndicator(indicator);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool InitIndicator(IIndicator e)
        {
            try
            {
                // Returns false instead of throwing, so AddIndicator can stop before any chart
                // series exist.
                e.BaseInit();
            }
            catch (Exception ex)
            {
                ChartX.Logger.Log(LogLevel.Error, ex, Localization.t618 + e.Name);
                return false;
            }
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void StartIndicator(IIndicator e)
        {
            try
            {
                // Errors are only logged. AddIndicator and RecalculateIndicators go on and copy
                // whatever values the indicator already holds.
                e.BaseStart();
            }
            catch (Exception ex)
            {
                ChartX.Logger.Log(LogLevel.Error, ex, Localization.t619 + e.Name);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void DeInitIndicator(IIndicator e, int i)
        {
            try
            {
                // The argument is passed to BaseDeInit unchanged; DeleteIndicator passes 1.
                e.BaseDeInit(i);
            }
            catch (Exception ex)
            {
                ChartX.Logger.Log(LogLevel.Error, ex, Localization.t618 + e.Name);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddScript([NotNull] IScript script)
        {
            if (script == null)
                throw new ArgumentNullException(Localization.t382);

            script.SetCore(_iCore);
            script.SetChart(this);

            // Each script runs once on its own thread: BaseInit first, and, if that returns true,
            // one BaseTick with a new SourceData.
            Thread thread = new Thread(() =>
                {
                    try
                    {
                        if (!script.BaseInit()) return;
                        script.BaseTick(new SourceData(), true);
                    }
                    catch (ThreadAbortException)
                    {
                    }
                    catch (Exception ex)
                    {
                        ChartX.Logger.Log(LogLevel.Error, ex, Localization.t383 + script.Name);
                    }
                });

            // The script is recorded before its thread starts, so StopScripts can reach it even if
            // it is called straight away.
            lock (_runningTask)
                _runningTask.Add(new KeyValuePair<IScript, Thread>(script, thread));

            thread.Start();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StopScripts()
        {
            List<KeyValuePair<IScript, Thread>> scripts;
            // The list is copied and cleared under the lock, and the threads are aborted after the
            // lock is released.
            lock (_runningTask)
            {
                scripts = _runningTask.ToList();
                _runningTask.Clear();
            }

            foreach (KeyValuePair<IScript, Thread> pair in scripts)
                pair.Value.Abort();
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChartX(ICore core)
        {
            // The tool mode starts at this fixed numeric value, cast to StudyTypeEnum.
            _toolMode = (LineStudy.StudyTypeEnum) 10000;
            _isDisposed = false;
            _iCore = core;

            LicenseKey = Localization.t44;

            // The template, bar list and load tasks are set up before the layout thread starts,
            // which happens later in this constructor.
            DefaultTemplate();
            InitBars();
            InitLoadTasks();

            // When a core is supplied, code updates raised by its CodeManager reach this chart
            // through UiOnCodeUpdated. ChineseFontAdjustment is 0 if the current culture name
            // starts with Localization.t100 and 3 otherwise; without a core it is 0.
            if (core != null)
            {
                core.CodeManager.CodeUpdated += new Action(UiOnCodeUpdated);
                ChineseFontAdjustment = core.CurrentCluture.Name.StartsWith(Localization.t100) ? 0 : 3;
            }
            else
                ChineseFontAdjustment = 0;

            _isDisposed = false;
            ChartPanelBeforeClose += new EventHandler<ChartPanelBeforeCloseEventArgs>(OnChartPanelBeforeClose);
            UserDrawingComplete += new EventHandler<UserDrawingCompleteEventArgs>(ChartPropertiesChangingCallback);
            LineStudyDoubleClick += new EventHandler<LineStudyMouseEventArgs>(ChartSelectingCallback);
            // RunChartLayoutTask runs on its own named thread from construction onward.
            _threadDataIn = new Thread(RunChartLayoutTask) { Name = Localization.t608 };
            _threadDataIn.Start();
            // These read-only wrappers expose the live lists, so later adds and removes show up
            // through them without being reassigned.
            Indicators = new ReadOnlyCollection<IIndicator>(_indicators);
            ChartObjects = new ReadOnlyCollection<ChartObject>(_chartObjects);
            ExpertAdvisors = new ReadOnlyCollection<IExpertAdvisor>(_expertAdvisors);
        }

        /// <summary>
        /// Only this class can replace the list; InitBars sets it to an empty list.
        /// </summary>
        public List<Bar> Bars
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _bars; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { _bars = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitBars()
        {
            Bars = new List<Bar>();
        }
    }
}
