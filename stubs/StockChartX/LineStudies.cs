// Stand-in for the charting library's line studies (GALNOTIA.StockChartX.LineStudies): drawing
// tools held by key on a panel, keeping their coordinates, stroke and arguments.
using System.Windows.Media;

namespace GALNOTIA.StockChartX.LineStudies
{
    public class LineStudy
    {
        private object[] _args = new object[0];

        public LineStudy(string key, Brush stroke, ChartPanel panel, StudyTypeEnum studyType)
        {
            Key = key;
            Stroke = stroke;
            Panel = panel;
            StudyType = studyType;
            StrokeThickness = 1;
        }

        public string Key { get; private set; }
        public ChartPanel Panel { get; internal set; }
        public StudyTypeEnum StudyType { get; private set; }
        public Brush Stroke { get; set; }
        public LinePattern StrokeType { get; set; }
        public double StrokeThickness { get; set; }
        public double X1Value { get; private set; }
        public double Y1Value { get; private set; }
        public double X2Value { get; private set; }
        public double Y2Value { get; private set; }

        public object[] Args
        {
            get { return _args; }
        }

        public void SetXYValues(double x1, double y1, double x2, double y2)
        {
            X1Value = x1;
            Y1Value = y1;
            X2Value = x2;
            Y2Value = y2;
        }

        public void SetArgs(params object[] args)
        {
            _args = args ?? new object[0];
        }

        /// <summary>
        /// A control point of the study was pressed: the study becomes the selected object and
        /// the chart starts moving it.
        /// </summary>
        internal void nCftzqdh49(object controlPoint, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (Panel == null) return;
            var chart = Panel.Chart;
            if (!chart.SelectedObjectsCollection.Contains(this))
                chart.SelectedObjectsCollection.Add(this);
            chart.SelectedChartObject = this;
            chart.SetChartStatus(StockChartX.ChartStatus.LineStudyMoving);
        }

        public enum StudyTypeEnum
        {
            VLine,
            HLine,
            TrendLine,
            InsideFanLine,
            Channel,
            Regression,
            FiboArc,
            FiboFan,
            FiboRetracement,
            FiboTimeZone,
            Ellipse,
            Rectangle,
            SpeedResistFan,
            QuadrantLines,
            TironeLevels,
            Text,
            None,
            Cursor,
            unknown
        }
    }

    public class StaticText : LineStudy
    {
        public StaticText(string key, Brush stroke, ChartPanel panel) : base(key, stroke, panel, StudyTypeEnum.Text)
        {
        }

        public string Text { get; set; }
        public string FontName { get; set; }
        public FontFamily FontFamily { get; set; }
        public double FontSize { get; set; }
    }

    public class FibonacciRetracements : LineStudy
    {
        public FibonacciRetracements(string key, Brush stroke, ChartPanel panel) : base(key, stroke, panel, StudyTypeEnum.FiboRetracement)
        {
        }
    }

    public class FibonacciTimeZones : LineStudy
    {
        public FibonacciTimeZones(string key, Brush stroke, ChartPanel panel) : base(key, stroke, panel, StudyTypeEnum.FiboTimeZone)
        {
        }
    }

    public class FibonacciFan : LineStudy
    {
        public FibonacciFan(string key, Brush stroke, ChartPanel panel) : base(key, stroke, panel, StudyTypeEnum.FiboFan)
        {
        }
    }

    public class FibonacciArcs : LineStudy
    {
        public FibonacciArcs(string key, Brush stroke, ChartPanel panel) : base(key, stroke, panel, StudyTypeEnum.FiboArc)
        {
        }
    }
}
