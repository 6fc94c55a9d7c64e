/*
 * Defines a price-level drawing with four points that relays mouse button releases on its drawn
 * line objects to its own events. Each time the base draws a line object, the override records the
 * chart, subscribes the relay handlers and queues a matching unsubscribe. Invalidate redraws on
 * the last recorded chart, and Dispose(true) runs the queued unsubscribes in drawing order.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Serialization;
using GALNOTIA.Common.Attributes;
using GALNOTIA.StockChartX;
using GALNOTIA.StockChartX.UserDataLines;
using GALNOTIA.UserCode;
using zaldeMex.Languages;

namespace GALNOTIA.Chart.ChartDrawings
{
    [Serializable]
    public class ChartPositionLine : ChartObject, IDisposable
    {
        #region Fields

        /// <summary>
        /// Holds one unsubscribe action per drawn line object; actions are added in
        /// DrawUserDataInternal and drained in Dispose.
        /// </summary>
        private Queue<Action> _unbindQueue;
        private bool _disposed;

        #endregion

        #region Constructor

        public ChartPositionLine()
        {
            // Both constructors must create the queue, since DrawUserDataInternal enqueues into it
            // without a null check.
            _unbindQueue = new Queue<Action>();
        }

        public ChartPositionLine(string name, int panel, double price)
            : base(name, panel)
        {
            _unbindQueue = new Queue<Action>();

            this.Points[0].Time = DateTime.MinValue;
            this.Points[0].Price = price;
        }
        #endregion

        public override ObjType Type
        {
            get { return ObjType.PositionLine; }
        }

        protected override bool IgnoreDate1
        {
            get { return true; }
        }

        protected override byte PointsCount
        {
            get { return 4; }
        }

        public override string DisplayName
        {
            get { return UserCodeResources.OBJ_HLINE; }
        }

        #region MouseButton

        public event MouseButtonEventHandler MouseRightButtonUp;

        public event MouseButtonEventHandler MouseLeftButtonUp;

        /// <summary>
        /// The sender is passed through unchanged, so handlers receive whatever sender the line
        /// object raised the event with.
        /// </summary>
        public void RaiseMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (MouseRightButtonUp != null)
                MouseRightButtonUp(sender, e);
        }

        public void RaiseMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (MouseLeftButtonUp != null)
                MouseLeftButtonUp(sender, e);
        }

        #endregion

        /// <summary>
        /// The chart the lines are drawn on.
        /// </summary>
        [XmlIgnore]
        public ChartX Chart { get; private set; }

        /// <summary>
        /// The level picked last: 0 the position, 1 take-profit, 2 stop-loss.
        /// </summary>
        [XmlIgnore]
        public int SelectedType { get; set; }

        /// <summary>
        /// Draws the lines again on their chart.
        /// </summary>
        public void Invalidate()
        {
            // Before the first draw, Chart is null and this does nothing.
            if (Chart != null)
                UpdateUserDataDrawingToChart(Chart);
        }

        protected override LineUserData DrawUserDataInternal(ChartX chart, int lineIndex)
        {
            var lineUserData = base.DrawUserDataInternal(chart, lineIndex);
            // Overwritten on every draw, so when several charts are used only the latest one is
            // kept.
            Chart = chart;

            lineUserData.MouseRightButtonUp += RaiseMouseRightButtonUp;
            lineUserData.MouseLeftButtonUp += RaiseMouseLeftButtonUp;
            // Drawing the same line twice subscribes the handlers twice, and each subscription
            // gets its own queued removal.
            _unbindQueue.Enqueue(()=>
                                     {
                                         lineUserData.MouseRightButtonUp -= RaiseMouseRightButtonUp;
                                         lineUserData.MouseLeftButtonUp -= RaiseMouseLeftButtonUp;
                                     });
            return lineUserData;
        }

        #region Dispose

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    try
                    {
                        // The loop stops when Dequeue on the empty queue throws
                        // InvalidOperationException, which the catch absorbs. An exception from an
                        // unbind action also ends the loop early and is absorbed the same way.
                        Action action = _unbindQueue.Dequeue();
                        while (action != null)
                        {
                            action();
                            action = _unbindQueue.Dequeue();
                        }
                    }
                    catch (Exception)
                    { }
                }

                _disposed = true;
            }
        }

        /// <summary>
        /// The finalizer passes false, so no unbind actions run and the object is only marked
        /// disposed.
        /// </summary>
        ~ChartPositionLine()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
