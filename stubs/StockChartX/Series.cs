// Stand-in for the charting library's data series (GALNOTIA.StockChartX.Series and its value
// types): a named list of time-stamped values on one panel, keeping what is set on it.
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace GALNOTIA.StockChartX
{
    public enum SeriesTypeEnum
    {
        stLineChart,
        stCandleChart,
        stStockBarChart,
        stStockBarChartHLC,
        ClosePrice,
        ST_LINE,
        ST_DOT,
        ST_HISTO,
        ST_SIDE_BY_SIDE
    }

    public enum SeriesTypeOHLC
    {
        Open,
        High,
        Low,
        Close,
        Volume,
        Unknown
    }

    public enum PriceStyleEnum
    {
        psStandard,
        psHeikinAshi
    }

    public enum LinePattern
    {
        Solid,
        Dotted,
        Dashed1,
        Dashed2
    }

    public enum TickBoxPosition
    {
        None,
        Left,
        Right
    }

    public class DataPoint
    {
        public DataPoint(DateTime timeStamp, double? value)
        {
            TimeStamp = timeStamp;
            Value = value;
        }

        public DateTime TimeStamp { get; set; }
        public double? Value { get; set; }
    }

    public class Series
    {
        private readonly List<DataPoint> _points = new List<DataPoint>();

        internal Series(string name, ChartPanel panel, SeriesTypeOHLC ohlcType)
        {
            Name = name;
            Panel = panel;
            OHLCType = ohlcType;
            Title = name;
            DisplayName = name;
            Visible = true;
            StrokeThickness = 1;
            StrokeColor = Colors.White;
        }

        public string Name { get; private set; }
        public ChartPanel Panel { get; internal set; }
        public SeriesTypeOHLC OHLCType { get; private set; }
        public SeriesTypeEnum SeriesType { get; set; }
        public Color StrokeColor { get; set; }
        public double StrokeThickness { get; set; }
        public LinePattern StrokePattern { get; set; }
        public string Title { get; set; }
        public string DisplayName { get; set; }
        public bool Visible { get; set; }
        public string ArrowText { get; set; }
        public TickBoxPosition TickBox { get; set; }
        public Color? UpColorOverride { get; set; }
        public Color? DownColorOverride { get; set; }
        public Color? UpColor { get { return UpColorOverride; } }
        public bool Painted { get; set; }
        public bool Used { get; private set; }

        public DataPoint this[int index]
        {
            get { return _points[index]; }
        }

        public int Count
        {
            get { return _points.Count; }
        }

        public bool IsEmpty
        {
            get { return _points.Count == 0; }
        }

        public int RecordCount()
        {
            return _points.Count;
        }

        public int GetRecordCount()
        {
            return _points.Count;
        }

        public bool IsInvalid()
        {
            return Panel == null;
        }

        public void MarkUsed(bool used)
        {
            Used = used;
        }

        internal List<DataPoint> Points
        {
            get { return _points; }
        }
    }
}
