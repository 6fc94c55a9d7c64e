/*
 * Draws a rectangle with a two-tone 1-pixel border, in the style of a raised or sunken panel. A
 * transparent Rectangle covers the area, and four Lines draw the edges: top and left in one brush,
 * bottom and right in another. The constructor creates the four-slot array, AddTo fills it and
 * adds all five shapes to the canvas, and SetRect and ZIndex must follow AddTo because they use
 * those shapes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using AbauLY4MAlxmoLF2sVD;
using GALNOTIA.StockChartX.PaintObjects.Types;
using Shape = System.Windows.Shapes.Shape;

namespace PaintShapes
{
    class XRectangle: PaintObjectBase
    {
        private readonly Line[] _borderLine;
        private Rectangle _rectangle;

        /// <summary>
        /// Takes no arguments; both border brushes are passed to SetRect instead.
        /// </summary>
        public void SetArgs(params object[] args)
        {
        }

        public void AddTo(Canvas canvas)
        {
            _rectangle = new Rectangle
            {
                Stroke = System.Windows.Media.Brushes.Transparent
            };

            canvas.Children.Add(_rectangle);

            // The lines are added after the rectangle, so they already draw over it before any
            // ZIndex is set.
            for (var i = 0; i < _borderLine.Length; i++)
            {
                _borderLine[i] = new Line
                {
                    StrokeThickness = 1d
                };

                canvas.Children.Add(_borderLine[i]);
            }
        }

        public void RemoveFrom(Canvas canvas)
        {
            canvas.Children.Remove(_rectangle);

            foreach (Line line in _borderLine)
            {
                canvas.Children.Remove(line);
            }
        }

        public int ZIndex
        {
            get
            {
                return Panel.GetZIndex(_rectangle);
            }
            set
            {
                // Every border line sits one layer above the rectangle, which keeps the rectangle
                // from covering them.
                Panel.SetZIndex(_rectangle, value);

                foreach(Line line in _borderLine)
                {
                    Panel.SetZIndex(line, value + 1);
                }
            }
        }

        public void SetRect(RectEx rect, System.Windows.Media.Brush topLeft, System.Windows.Media.Brush rightBottom)
        {
            Canvas.SetLeft(_rectangle, rect.Left);
            Canvas.SetTop(_rectangle, rect.Top);
            _rectangle.Width = rect.Width;
            _rectangle.Height = rect.Height;
            _rectangle.Fill = System.Windows.Media.Brushes.Transparent;

            // Slots 0 to 3 are the top, left, bottom and right edges. The top, bottom and right
            // lines end one pixel short of rect.Right, so for Right = 30 the right edge is drawn
            // at x = 29.
            _borderLine[0].X1 = rect.Left;
            _borderLine[0].Y1 = _borderLine[0].Y2 = rect.Top;
            _borderLine[0].X2 = rect.Right -  1;
            _borderLine[0].Stroke = topLeft;

            _borderLine[1].X1 = _borderLine[1].X2 = rect.Left;
            _borderLine[1].Y1 =rect.Top;
            _borderLine[1].Y2 = rect.Bottom;
            _borderLine[1].Stroke = topLeft;

            _borderLine[2].X1 = rect.Left;
            _borderLine[2].Y1 = _borderLine[2].Y2 = rect.Bottom;
            _borderLine[2].X2 = rect.Right - 1;
            _borderLine[2].Stroke = rightBottom;

            _borderLine[3].X1 = _borderLine[3].X2 = rect.Right - 1;
            _borderLine[3].Y1 = rect.Top;
            _borderLine[3].Y2 = rect.Bottom;
            _borderLine[3].Stroke = rightBottom;
        }

        public XRectangle()
        {
            _borderLine = new Line[4];
        }
    }
}
