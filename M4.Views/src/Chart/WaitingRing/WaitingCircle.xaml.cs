/*
 * Animates a busy indicator: nine ellipses are laid out on a circle when the canvas loads, and a
 * dispatcher timer turns the rotation angle while the control is visible. Visibility changes start
 * or stop the timer, and unloading stops it, detaching the tick handler.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace GALNOTIA.Views.Chart.WaitingRing
{
    /// <summary>
    /// Interaction logic for WaitingCircle.xaml
    /// </summary>
    public partial class WaitingCircle : UserControl
    {
        private readonly DispatcherTimer _timer;
        public WaitingCircle()
        {
            InitializeComponent();

            // ContextIdle priority runs ticks after higher-priority UI work; at 75 ms per tick, a
            // full turn takes 10 ticks, 750 ms.
            _timer = new DispatcherTimer(DispatcherPriority.ContextIdle, Dispatcher)
                         {
                             Interval = new TimeSpan(0, 0, 0, 0, 75)
                         };
        }

        private void Start()
        {
            _timer.Tick += OnRotate;
            _timer.Start();
        }

        private void Stop()
        {
            _timer.Stop();
            _timer.Tick -= OnRotate;
        }

        private void OnRotate(object d, EventArgs e)
        {
            // Each tick advances 36 degrees, one slot of the ring; the modulo keeps the angle
            // within 0..359, so 324 + 36 becomes 0.
            RotationAngle.Angle = (RotationAngle.Angle + 36)%360;
        }

        private void Canvas_Loaded(object sender, RoutedEventArgs e)
        {
            // Ten slots of 36 degrees starting at pi, of which only nine are filled, leaving one
            // gap.
            SetEllipsePosition(El0, Math.PI, 0, 2 * Math.PI / 10);
            SetEllipsePosition(El1, Math.PI, 1, 2 * Math.PI / 10);
            SetEllipsePosition(El2, Math.PI, 2, 2 * Math.PI / 10);
            SetEllipsePosition(El3, Math.PI, 3, 2 * Math.PI / 10);
            SetEllipsePosition(El4, Math.PI, 4, 2 * Math.PI / 10);
            SetEllipsePosition(El5, Math.PI, 5, 2 * Math.PI / 10);
            SetEllipsePosition(El6, Math.PI, 6, 2 * Math.PI / 10);
            SetEllipsePosition(El7, Math.PI, 7, 2 * Math.PI / 10);
            SetEllipsePosition(El8, Math.PI, 8, 2 * Math.PI / 10);
        }

        /// <summary>
        /// Places the ellipse on a circle of radius 50 centered at (50,50); for pos 0 and start pi,
        /// sin is 0 and cos is -1, giving Left 50 and Top 0.
        /// </summary>
        private void SetEllipsePosition(Ellipse ellipse, double start, double pos, double sectorWidth)
        {
            ellipse.SetValue(Canvas.LeftProperty, 50 + (Math.Sin(start + pos * sectorWidth)) * 50);
            ellipse.SetValue(Canvas.TopProperty, 50 + (Math.Cos(start + pos * sectorWidth)) * 50);
        }

        private void Canvas_Unloaded(object sender, RoutedEventArgs e)
        {
            Stop();
        }

        private void WaitingCircle_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var isVisible = (bool) e.NewValue;

            if (isVisible)
            {
                Start();
            }
            else
            {
                Stop();
            }
        }
    }
}
