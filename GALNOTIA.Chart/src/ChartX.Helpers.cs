using System;
using System.Linq;
using GALNOTIA.Chart.ChartDrawings;
using GALNOTIA.StockChartX;

namespace GALNOTIA.Chart
{
    /// <summary>
    /// How far the chart is set up: settings and templates are applied only once it is initialized.
    /// </summary>
    public enum InitState
    {
        None,
        Initialized
    }

    /// <summary>
    /// The two readiness signals the chart waits for before it counts as loaded.
    /// </summary>
    [Flags]
    public enum ChartLoadingMark
    {
        None = 0,
        FrameworkControl = 1,
        StockChart = 2,
        Both = FrameworkControl | StockChart
    }

    public sealed partial class ChartX
    {
        /// <summary>
        /// The open, high, low and close series of the chart's symbol.
        /// </summary>
        private bool IsPriceSeries(Series series)
        {
            return series.Name.StartsWith(Symbol + ":") &&
                (series.OHLCType == SeriesTypeOHLC.Open || series.OHLCType == SeriesTypeOHLC.High ||
                 series.OHLCType == SeriesTypeOHLC.Low || series.OHLCType == SeriesTypeOHLC.Close);
        }

        private bool IsCloseSeries(Series series)
        {
            return IsPriceSeries(series) && series.OHLCType == SeriesTypeOHLC.Close;
        }

        /// <summary>
        /// After a redraw the drawings, trade lines and market events are placed again at the
        /// chart's current scale.
        /// </summary>
        private void ChartLayout()
        {
            ChartObject[] objects, dataObjects, marketEvents;
            lock (_chartObjects)
                objects = _chartObjects.ToArray();
            lock (_chartDataObjects)
                dataObjects = _chartDataObjects.ToArray();
            lock (_chartMarketEvents)
                marketEvents = _chartMarketEvents.ToArray();
            foreach (var chartObject in objects)
                chartObject.UpdateDrawingToChart(this);
            foreach (var chartObject in dataObjects)
                chartObject.UpdateUserDataDrawingToChart(this);
            foreach (var chartObject in marketEvents)
                chartObject.UpdateMarketEventDataDrawingToChart(this);
        }

        /// <summary>
        /// Stops the running scripts before the user code is reloaded.
        /// </summary>
        private void StopAlert()
        {
            StopScripts();
        }

        /// <summary>
        /// Rebuilds the custom indicators and expert advisors from the reloaded user code.
        /// </summary>
        private void StartAlert()
        {
            if (_iCore == null) return;
            ReloadCustomIndicators();
            ReloadAllExperts();
        }

        /// <summary>
        /// The type's name, with a counter appended when a drawing or line study already has it.
        /// </summary>
        private string GetUniqueChartObjectName(Type type)
        {
            int x = 0;
            string result = type.Name;
            while (IsManageableObject(result) || LineStudiesCollection.Any(l => l.Key == result))
            {
                x++;
                result = type.Name + x;
            }
            return result;
        }

        /// <summary>
        /// Draws a copy of a drawing under another name.
        /// </summary>
        private void CopyObject(string name, string newName)
        {
            var source = GetChartObjectFromKey(name);
            if (source == null) return;
            var copy = (ChartObject)source.Clone();
            copy.Name = newName;
            AddChartObject(copy);
        }
    }
}
