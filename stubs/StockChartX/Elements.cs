// Stand-in for the charting library's small types: generic event arguments, market-event
// labels, indicator series, value bridges and the chart-element property dialog. Each keeps
// what is set on it; the dialog renders nothing of its own.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using GALNOTIA.StockChartX.Interfaces;

namespace GALNOTIA.StockChartX
{
    public class EventArgs<T> : System.EventArgs
    {
        public EventArgs(T data)
        {
            Data = data;
        }

        public T Data { get; private set; }
    }

    public class ChartPanelBeforeCloseEventArgs : System.EventArgs
    {
        public ChartPanelBeforeCloseEventArgs(ChartPanel chartPanel)
        {
            ChartPanel = chartPanel;
        }

        public ChartPanel ChartPanel { get; private set; }
        public bool CancelClose { get; set; }
    }

    /// <summary>
    /// The level a trade line click reports.
    /// </summary>
    public enum StockChartX_WPF
    {
        Position,
        TakeProfit,
        StopLoss
    }

    public class IndicatorParameter
    {
        public IndicatorParameter(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public static class StockChartX_IndicatorsParameters
    {
        private static readonly Dictionary<string, List<IndicatorParameter>> Parameters = new Dictionary<string, List<IndicatorParameter>>();

        public static void Register(string indicatorType, List<IndicatorParameter> parameters)
        {
            lock (Parameters)
                Parameters[indicatorType] = parameters;
        }

        public static List<IndicatorParameter> GetIndicatorParameters(string indicatorType)
        {
            lock (Parameters)
            {
                List<IndicatorParameter> list;
                return Parameters.TryGetValue(indicatorType, out list) ? list : new List<IndicatorParameter>();
            }
        }
    }
}

namespace GALNOTIA.StockChartX.Event
{
    /// <summary>
    /// A market-event label on a panel: its key, text and position.
    /// </summary>
    public class EventData
    {
        public EventData(string key, ChartPanel panel, string content)
        {
            Key = key;
            Panel = panel;
            Content = content;
        }

        public string Key { get; private set; }
        public ChartPanel Panel { get; private set; }
        public string Content { get; set; }
        public double X1Value { get; private set; }
        public double Y1Value { get; private set; }
        public double X2Value { get; private set; }
        public double Y2Value { get; private set; }

        public void SetXYValues(double x1, double y1, double x2, double y2)
        {
            X1Value = x1;
            Y1Value = y1;
            X2Value = x2;
            Y2Value = y2;
        }
    }
}

namespace GALNOTIA.StockChartX.Indicators
{
    public class Indicator : Series
    {
        private readonly List<object> _parameters = new List<object>();

        public Indicator(string name, ChartPanel panel, string indicatorType) : base(name, panel, SeriesTypeOHLC.Unknown)
        {
            IndicatorType = indicatorType;
            ChartPane = new ChartPane(panel);
        }

        public string IndicatorType { get; private set; }
        public ChartPane ChartPane { get; private set; }
        public Color? DrawingColor { get; set; }
        public Color? DrawingColorDown { get; set; }

        public new OHLCSeriesType OHLCType
        {
            get { return OHLCSeriesType.Undefined; }
        }

        public object GetParameterValue(int index)
        {
            return index < _parameters.Count ? _parameters[index] : null;
        }

        public enum OHLCSeriesType
        {
            Undefined,
            Open,
            High,
            Low,
            Close
        }
    }

    public class IndicatorWrapper : Indicator
    {
        public IndicatorWrapper(Indicator indicator) : base(indicator.Name, indicator.Panel, indicator.IndicatorType)
        {
            Indicator = indicator;
        }

        public Indicator Indicator { get; private set; }
    }

    /// <summary>
    /// The pane an indicator paints on.
    /// </summary>
    public class ChartPane
    {
        private readonly ChartPanel _panel;

        public ChartPane(ChartPanel panel)
        {
            _panel = panel;
            PaintGDef = new PaintSurface(panel);
        }

        public StockChartX SSC
        {
            get { return _panel.Chart; }
        }

        public PaintSurface PaintGDef { get; private set; }

        public double GetY(double value)
        {
            return _panel.GetY(value);
        }
    }

    public class PaintSurface
    {
        private readonly ChartPanel _panel;

        public PaintSurface(ChartPanel panel)
        {
            _panel = panel;
        }

        public void Rectangle(Rect rect, Brush brush)
        {
            _panel.Lines.FillRectangle(rect, brush);
        }
    }
}

namespace GALNOTIA.StockChartX.Interfaces
{
    public interface IValueBridge<T>
    {
        void AttachDataSupplier(T supplier, params Type[] parameterTypes);
        void NotifyDataChanged(params object[] values);
    }

    public interface IValuePresenter
    {
        object Value { get; set; }
    }
}

namespace GALNOTIA.StockChartX.ChartElementProperties
{
    public delegate void SetChartElementPropertyValueHandler(IValuePresenter presenter);

    public interface IChartElementPropertyAble
    {
        string Title { get; }
        IEnumerable<IChartElementProperty> Properties { get; }
    }

    public interface IChartElementProperty
    {
        string Title { get; }
        IValuePresenter ValuePresenter { get; }
        void Apply();
    }

    /// <summary>
    /// One editable property of a chart element: its value and the handler that applies it.
    /// </summary>
    public abstract class ChartProperty : IChartElementProperty
    {
        private sealed class Presenter : IValuePresenter
        {
            public object Value { get; set; }
        }

        protected ChartProperty(string title)
        {
            Title = title;
            ValuePresenter = new Presenter();
        }

        public string Title { get; private set; }
        public IValuePresenter ValuePresenter { get; private set; }
        public event SetChartElementPropertyValueHandler SetChartElementPropertyValue;

        public void Apply()
        {
            var handler = SetChartElementPropertyValue;
            if (handler != null)
                handler(ValuePresenter);
        }
    }

    public class ColorChartProperty : ChartProperty
    {
        public ColorChartProperty(string title) : base(title)
        {
        }
    }

    public class OpacityChartProperty : ChartProperty
    {
        public OpacityChartProperty(string title) : base(title)
        {
        }
    }

    public class ThicknessChartProperty : ChartProperty
    {
        public ThicknessChartProperty(string title) : base(title)
        {
        }
    }

    public class StrokeTypeChartProperty : ChartProperty
    {
        public StrokeTypeChartProperty(string title) : base(title)
        {
        }
    }

    /// <summary>
    /// The properties dialog: on OK every property applies its value.
    /// </summary>
    public class PropertiesDialog : Window
    {
        private readonly List<IChartElementProperty> _properties;

        public PropertiesDialog(string title, List<IChartElementProperty> properties)
        {
            Title = title;
            _properties = properties;
            Closing += (sender, e) =>
            {
                if (DialogResult == true)
                    _properties.ForEach(p => p.Apply());
            };
        }

        public IList<IChartElementProperty> ChartElementProperties
        {
            get { return _properties; }
        }
    }
}
