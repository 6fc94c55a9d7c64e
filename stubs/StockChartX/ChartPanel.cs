// Stand-in for the charting library's chart panel (GALNOTIA.StockChartX.ChartPanel): holds its
// series, keeps its brushes and height, and maps prices to pixels over the range of its values.
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using App.Rendering.PenCache;

namespace GALNOTIA.StockChartX
{
    public class ChartPanel
    {
        internal readonly List<Series> SeriesList = new List<Series>();

        internal ChartPanel(StockChartX chart, int index)
        {
            Chart = chart;
            Index = index;
            Height = 100;
            RootCanvas = new Canvas();
            Lines = new PaintLines(RootCanvas);
        }

        public StockChartX Chart { get; private set; }
        public StockChartX ChartX { get { return Chart; } }
        public int Index { get; internal set; }
        public int ChartPanelNumber { get { return Index; } }
        public double Height { get; set; }
        public Brush Background { get; set; }
        public Brush YAxesBackground { get; set; }
        public Brush TitleBarBackground { get; set; }
        public int YAxisScalePrecision { get; set; }
        public int LeftYAxisScalePrecision { get; set; }
        public Canvas RootCanvas { get; private set; }
        public PaintLines Lines { get; private set; }

        /// <summary>
        /// The value range of each series on the panel, over the visible records.
        /// </summary>
        public List<SeriesArgs> ArgsCollection
        {
            get
            {
                return SeriesList.Select(s => VisibleValues(s).ToList())
                    .Where(v => v.Count > 0)
                    .Select(v => new SeriesArgs(v.Max(), v.Min())).ToList();
            }
        }

        public double Max
        {
            get { var args = ArgsCollection; return args.Count == 0 ? 0 : args.Max(a => a.Max); }
        }

        public double Min
        {
            get { var args = ArgsCollection; return args.Count == 0 ? 0 : args.Min(a => a.Min); }
        }

        /// <summary>
        /// The price under the mouse, with the panels stacked in index order.
        /// </summary>
        public double CurrentPrice
        {
            get
            {
                double top = Chart.PanelsCollection.Where(p => p.Index < Index).Sum(p => p.Height);
                return GetReverseY(Chart.MousePosition.Y - top);
            }
        }

        public double GetY(double value)
        {
            double max = Max, min = Min;
            if (max <= min) return Height / 2;
            return (max - value) / (max - min) * Height;
        }

        public double GetReverseY(double y)
        {
            double max = Max, min = Min;
            if (Height <= 0) return max;
            return max - y / Height * (max - min);
        }

        public int GetSeriesCount()
        {
            return SeriesList.Count;
        }

        public string GetSymbol()
        {
            return Chart.Symbol;
        }

        public Series GetSeriesOHLCV(string symbol, SeriesTypeOHLC type)
        {
            return Chart.GetSeriesByName(symbol + ":" + type);
        }

        private IEnumerable<double> VisibleValues(Series series)
        {
            int first = System.Math.Max(0, Chart.FirstVisibleRecord);
            int last = Chart.LastVisibleRecord;
            for (int i = first; i <= last && i < series.Count; i++)
                if (series[i].Value.HasValue)
                    yield return series[i].Value.Value;
        }
    }

    public class SeriesArgs
    {
        public SeriesArgs(double max, double min)
        {
            Max = max;
            Min = min;
        }

        public double Max { get; private set; }
        public double Min { get; private set; }
    }

    /// <summary>
    /// Line layer of a panel: draws by adding plain shapes to the panel's canvas.
    /// </summary>
    public class PaintLines
    {
        private readonly Canvas _canvas;

        internal PaintLines(Canvas canvas)
        {
            _canvas = canvas;
        }

        public void DrawLine(double x1, double y1, double x2, double y2, PenStyle pen)
        {
            _canvas.Children.Add(new System.Windows.Shapes.Line { X1 = x1, Y1 = y1, X2 = x2, Y2 = y2, Stroke = pen.Brush, StrokeThickness = pen.StrokeThickness });
        }

        public void FillRectangle(Rect rect, Brush brush)
        {
            var rectangle = new System.Windows.Shapes.Rectangle { Width = rect.Width, Height = rect.Height, Fill = brush };
            Canvas.SetLeft(rectangle, rect.Left);
            Canvas.SetTop(rectangle, rect.Top);
            _canvas.Children.Add(rectangle);
        }
    }
}
