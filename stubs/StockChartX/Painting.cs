// Stand-in for the charting library's painting helpers (paint objects, pens, pooled shapes,
// layers, rectangles and custom lines) that 015's files build on. Shapes go onto the panel's
// canvas as plain WPF shapes; nothing is rendered by the stand-in itself.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using GALNOTIA.StockChartX;
using GALNOTIA.StockChartX.PaintObjects.Types;
using App.Rendering.PenCache;

namespace AbauLY4MAlxmoLF2sVD
{
    /// <summary>
    /// A shape set that can be placed on and taken off a canvas.
    /// </summary>
    public interface PaintObjectBase
    {
        void SetArgs(params object[] args);
        void AddTo(Canvas canvas);
        void RemoveFrom(Canvas canvas);
        int ZIndex { get; set; }
    }
}

namespace GALNOTIA.StockChartX.PaintObjects.Types
{
    public enum ControlPointType
    {
        None,
        Move,
        TopLeft,
        Top,
        TopRight,
        Right,
        BottomRight,
        Bottom,
        BottomLeft,
        Left,
        Center
    }

    public struct RectEx
    {
        public RectEx(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left;
        public double Top;
        public double Right;
        public double Bottom;

        public double Width { get { return Math.Abs(Right - Left); } }
        public double Height { get { return Math.Abs(Bottom - Top); } }

        public Rect ToRect()
        {
            return new Rect(new Point(Left, Top), new Point(Right, Bottom));
        }
    }

    /// <summary>
    /// A pool of paint objects on one canvas: items are reused between updates and the ones not
    /// asked for in an update are taken off the canvas when it ends.
    /// </summary>
    public class LineSegmentList<T> where T : AbauLY4MAlxmoLF2sVD.PaintObjectBase, new()
    {
        private readonly List<T> _items = new List<T>();
        private Canvas _canvas;
        private int _used;

        public void Attach(Canvas canvas)
        {
            _canvas = canvas;
        }

        public void BeginUpdate()
        {
            _used = 0;
        }

        public T NextItem()
        {
            if (_used == _items.Count)
            {
                var item = new T();
                item.AddTo(_canvas);
                _items.Add(item);
            }
            return _items[_used++];
        }

        public void EndUpdate()
        {
            for (int i = _items.Count - 1; i >= _used; i--)
            {
                _items[i].RemoveFrom(_canvas);
                _items.RemoveAt(i);
            }
        }

        public void ForEach(Action<T> action)
        {
            _items.ForEach(action);
        }

        public void Clear()
        {
            _used = 0;
            EndUpdate();
        }
    }

    /// <summary>
    /// A pooled ellipse.
    /// </summary>
    public class ChartPaintObject : AbauLY4MAlxmoLF2sVD.PaintObjectBase
    {
        public Ellipse Ellipse { get; private set; }

        public void SetArgs(params object[] args)
        {
        }

        public void AddTo(Canvas canvas)
        {
            Ellipse = new Ellipse();
            canvas.Children.Add(Ellipse);
        }

        public void RemoveFrom(Canvas canvas)
        {
            canvas.Children.Remove(Ellipse);
        }

        public int ZIndex
        {
            get { return Panel.GetZIndex(Ellipse); }
            set { Panel.SetZIndex(Ellipse, value); }
        }

        public void SetLayer(int layer)
        {
            ZIndex = layer;
        }
    }

    public abstract class ChartPaintBase
    {
        protected ChartPaintBase(Series series)
        {
            OwnerSeries = series;
        }

        protected ChartPaintBase(ChartPaintContext context)
        {
            Indicator = context.Indicator;
            OwnerSeries = context.Indicator;
        }

        public Series OwnerSeries { get; private set; }
        public GALNOTIA.StockChartX.Indicators.Indicator Indicator { get; private set; }

        public abstract bool Paint();
        public abstract void RemovePaint();
    }

    public class ChartPaintContext
    {
        public ChartPaintContext(GALNOTIA.StockChartX.Indicators.Indicator indicator)
        {
            Indicator = indicator;
        }

        public GALNOTIA.StockChartX.Indicators.Indicator Indicator { get; private set; }
    }
}

namespace GALNOTIA.StockChartX.UserDataLines.PaintObjects
{
    public static class Types
    {
        public static void SetStrokeType(Shape shape, LinePattern pattern)
        {
            shape.StrokeDashArray = ColorBlender.ToDashArray(pattern);
        }
    }
}

namespace GALNOTIA.StockChartX
{
    public static class LayerOrder
    {
        public static class PaintLayer
        {
            public const int Unknown = 0;
            public const int UserDataLine = 50;
            public const int Class2DPopup = 100;
        }
    }

    /// <summary>
    /// A line of the trade lines: its records and values, and the pixel position worked out from
    /// them.
    /// </summary>
    public class CustomLine
    {
        /// <summary>
        /// An empty slot: not shown.
        /// </summary>
        public CustomLine()
        {
        }

        public CustomLine(double startRecord, double startValue, double endRecord, double endValue, Brush lineColor, LinePattern strokeType, decimal lot)
        {
            StartRecord = startRecord;
            StartValue = startValue;
            EndRecord = endRecord;
            EndValue = endValue;
            LineColor = lineColor;
            StrokeType = strokeType;
            this.lot = lot;
            IsVisible = true;
        }

        public double StartRecord { get; set; }
        public double EndRecord { get; set; }
        public double StartValue { get; set; }
        public double EndValue { get; set; }
        public double StartX { get; set; }
        public double EndX { get; set; }
        public double StartY { get; set; }
        public double EndY { get; set; }
        public Brush LineColor { get; set; }
        public LinePattern StrokeType { get; set; }
        public bool IsVisible { get; set; }
        public decimal lot { get; set; }

        public double Top
        {
            get { return StartY; }
        }
    }

    public static class ColorBlender
    {
        public static void DrawLine(double x1, double y1, double x2, double y2, Brush stroke, LinePattern pattern, double thickness, double opacity, Line line)
        {
            line.X1 = x1;
            line.Y1 = y1;
            line.X2 = x2;
            line.Y2 = y2;
            line.Stroke = stroke;
            line.StrokeThickness = thickness;
            line.Opacity = opacity;
            line.StrokeDashArray = ToDashArray(pattern);
        }

        /// <summary>
        /// A brush of the colour shaded halfway towards another.
        /// </summary>
        public static Brush Blend(Color color, Color with)
        {
            return new SolidColorBrush(Color.FromArgb((byte)((color.A + with.A) / 2), (byte)((color.R + with.R) / 2), (byte)((color.G + with.G) / 2), (byte)((color.B + with.B) / 2)));
        }

        internal static DoubleCollection ToDashArray(LinePattern pattern)
        {
            switch (pattern)
            {
                case LinePattern.Dotted:
                    return new DoubleCollection { 1, 2 };
                case LinePattern.Dashed1:
                    return new DoubleCollection { 4, 2 };
                case LinePattern.Dashed2:
                    return new DoubleCollection { 8, 4 };
                default:
                    return null;
            }
        }
    }

    public static class ReflectionHelper
    {
        /// <summary>
        /// Two objects are equal when they are of one type and their public properties are equal.
        /// </summary>
        public static bool AreEqual(object a, object b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (a == null || b == null || a.GetType() != b.GetType()) return false;
            return a.GetType().GetProperties().Where(p => p.CanRead && p.GetIndexParameters().Length == 0)
                .All(p => Equals(p.GetValue(a, null), p.GetValue(b, null)));
        }
    }
}

/// <summary>
/// The charting library's brush factory: a disposable holder of a frozen copy of a brush.
/// </summary>
internal sealed class BrushConverter : IDisposable
{
    private readonly Brush _brush;

    private BrushConverter(Brush brush)
    {
        _brush = brush.CloneCurrentValue();
        _brush.Freeze();
    }

    public static BrushConverter Create(Brush brush)
    {
        return new BrushConverter(brush);
    }

    public static BrushConverter CreateDrawingBrush(Brush brush)
    {
        return new BrushConverter(brush);
    }

    public static implicit operator Brush(BrushConverter converter)
    {
        return converter._brush;
    }

    public void Dispose()
    {
    }
}

namespace App.Rendering.PenCache
{
    public abstract class PenStyle
    {
        protected PenStyle(int strokeThickness, LinePattern pattern)
        {
            StrokeThickness = strokeThickness;
            LinePattern = pattern;
        }

        public int StrokeThickness { get; private set; }
        public LinePattern LinePattern { get; private set; }
        public abstract Brush Brush { get; }
    }

    public class BrushPen : PenStyle
    {
        private readonly Brush _brush;

        public BrushPen(Brush brush, int strokeThickness, LinePattern pattern) : base(strokeThickness, pattern)
        {
            _brush = brush;
        }

        public override Brush Brush { get { return _brush; } }
    }

    public class ColorPen : PenStyle
    {
        public ColorPen(Color color, int strokeThickness, double opacity, LinePattern pattern, bool isAntialiased) : base(strokeThickness, pattern)
        {
            Color = color;
            Opacity = opacity;
            IsAntialiased = isAntialiased;
        }

        public Color Color { get; private set; }
        public double Opacity { get; private set; }
        public bool IsAntialiased { get; private set; }
        public override Brush Brush { get { return new SolidColorBrush(Color) { Opacity = Opacity }; } }
    }
}

namespace App.Rendering.Bitmaps
{
    /// <summary>
    /// A line of a bitmap being drawn to.
    /// </summary>
    public struct BitmapContext
    {
    }
}
