/*
 * Draws one 8-pixel handle for a chart object on a WPF Canvas, as an ellipse for corners and
 * center or a rectangle for edges. SetArgs must run before AddTo, because AddTo reads MarkerType
 * and Enabled to decide which shape to create and whether it reacts to the mouse. SetPosition,
 * ZIndex, SetClip and RemoveFrom all act on the one shape AddTo created; SetPosition and
 * RemoveFrom do nothing before then. An enabled handle shows a resize or move cursor and passes
 * left-button presses to the LineStudy held in Tag.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using AbauLY4MAlxmoLF2sVD;
using GALNOTIA.StockChartX.LineStudies;
using GALNOTIA.StockChartX.PaintObjects.Types;
using Point = System.Windows.Point;
using Shape = System.Windows.Shapes.Shape;

namespace ControlPointShapes
{
    class ControlPoint: PaintObjectBase
    {
        private Ellipse _ellipse;
        private Rectangle _rectangle;

        private ControlPointType _markerType;

        private bool _enabled;
        private object _tag;

        public ControlPointType MarkerType
        {
            get { return _markerType; }
            private set { _markerType = value; }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        public Shape MarkerShape
        {
            // Returns whichever shape AddTo created, the rectangle taking precedence; it is null
            // before AddTo runs.
            get { return _rectangle ?? (Shape)_ellipse; }
        }

        /// <summary>
        /// args[0] must be a ControlPointType; an optional second element, a bool, sets Enabled,
        /// otherwise Enabled keeps its current value (false unless set).
        /// </summary>
        public void SetArgs(params object[] args)
        {
            MarkerType = (ControlPointType)args[0];
            if(args.Length > 1)
                Enabled = (bool)args[1];
        }

        public void AddTo(Canvas canvas)
        {
            // Corner and center handles become ellipses and edge handles become rectangles; a
            // MarkerType outside these cases creates no shape.
            switch(MarkerType)
            {
                case ControlPointType.TopLeft:
                case ControlPointType.BottomRight:
                case ControlPointType.TopRight:
                case ControlPointType.BottomLeft:
                case ControlPointType.Center:
                    _ellipse = new Ellipse();
                    canvas.Children.Add(_ellipse);
                    _ellipse.Stroke = System.Windows.Media.Brushes.Navy;
                    _ellipse.Fill = System.Windows.Media.Brushes.SkyBlue;
                    break;

                case ControlPointType.Top:
                case ControlPointType.Bottom:
                case ControlPointType.Left:
                case ControlPointType.Right:
                    _rectangle = new Rectangle();

                    canvas.Children.Add(_rectangle);
                    _rectangle.Stroke = System.Windows.Media.Brushes.Navy;
                    _rectangle.Fill = System.Windows.Media.Brushes.SkyBlue;
                    break;
            }

            // Disabled handles are still drawn but get no cursor and no click handler.
            if (Enabled)
            {
                var shape = _rectangle ?? (Shape)_ellipse;
                // The cursor shows the drag direction: opposite corners share a diagonal cursor,
                // edges resize along one axis, and the center uses a hand cursor.
                switch (MarkerType)
                {
                    case ControlPointType.BottomRight:
                    case ControlPointType.TopLeft:
                        shape.Cursor = Cursors.SizeNWSE;
                        break;
                    case ControlPointType.BottomLeft:
                    case ControlPointType.TopRight:
                        shape.Cursor = Cursors.SizeNESW;
                        break;
                    case ControlPointType.Top:
                    case ControlPointType.Bottom:
                        shape.Cursor = Cursors.SizeNS;
                        break;
                    case ControlPointType.Left:
                    case ControlPointType.Right:
                        shape.Cursor = Cursors.SizeWE;
                        break;
                    case ControlPointType.Center:
                        shape.Cursor = Cursors.Hand;
                        break;
                }

                // Tag is read when the click happens, not here, so it may be assigned after AddTo;
                // a click is ignored when Tag is not a LineStudy.
                shape.MouseLeftButtonDown += (sender, e) =>
                {
                    var study = Tag as LineStudy;
                    if (study != null) 
                        study.nCftzqdh49(this, e);
                };
            }
        }

        public void RemoveFrom(Canvas canvas)
        {
            var shape = _rectangle ?? (Shape)_ellipse;
            if(shape == null)
                return;
            shape.Visibility = Visibility.Collapsed;
            canvas.Children.Remove(shape);
        }

        public int ZIndex
        {
            get
            {
                return Panel.GetZIndex(_rectangle ?? (UIElement)_ellipse);
            }
            set
            {
                Panel.SetZIndex(_rectangle ?? (UIElement)_ellipse, value);
            }
        }

        public void SetPosition(Point point)
        {
            var shape = _rectangle ?? (Shape)_ellipse;
            if(shape == null)
                return;
            // Centers the 8x8 shape on the point, so a point at (100, 50) puts its left edge at 96
            // and its top at 46.
            Canvas.SetLeft(shape, point.X - 4);
            Canvas.SetTop(shape, point.Y - 4);
            shape.Width = 8;
            shape.Height = 8;
        }

        /// <summary>
        /// Each field is checked on its own, so the clip reaches whichever shape exists.
        /// </summary>
        public void SetClip(System.Windows.Media.Geometry geometry)
        {
            if (_rectangle != null)
                _rectangle.Clip = geometry;
            if (_ellipse != null)
                _ellipse.Clip = geometry;
        }
    }
}
