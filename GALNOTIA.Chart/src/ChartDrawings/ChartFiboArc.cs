/*
 * Defines a two-point Fibonacci arc drawing with the base class's level list. It adds an IsEllipse
 * flag that raises a drawing-change notification. When it pushes settings to the chart, it also
 * hands the level values to the FibonacciArcs study, but only when every value is a real number.
 */
using System;
using System.Linq;
using GALNOTIA.Common.Attributes;
using GALNOTIA.StockChartX.LineStudies;
using GALNOTIA.UserCode;
using zaldeMex.Languages;

namespace GALNOTIA.Chart.ChartDrawings
{
    [Serializable]
    public class ChartFiboArc : ChartFiboObject
    {
        private bool _isEllipse;

        public ChartFiboArc()
        {
        }

        public ChartFiboArc( string name, int panel, DateTime time1, double price1, DateTime time2, double price2 )
            : base( name, panel )
        {
            Points[0].Time = time1;
            Points[0].Price = price1;

            Points[1].Time = time2;
            Points[1].Price = price2;

            // The named constructor seeds the nine default levels; the parameterless one leaves
            // the list empty.
            FiboNumbers.AddRange(DefaultFiboNumbers);
        }

        [LocalizableCategory("INDCAT_Misc", typeof(UserCodeResources))]
        [LocalizableDisplayName("FiboObject_IsEllipse", typeof(UserCodeResources))]
        public bool IsEllipse
        {
            get { return _isEllipse; }
            set
            {
                // Only a real change sets the flag and raises the notification, so assigning the
                // same value does nothing.
                if (_isEllipse != value)
                {
                    _isEllipse = value;
                    NotifyDrawingPropertiesChanged(true);
                }
            }
        }

        public override ObjType Type
        {
            get { return ObjType.FiboArc; }
        }

        protected override byte PointsCount
        {
            get { return 2; }
        }

        public override void UpdateSettingsToChart(ChartX chart, LineStudy lineStudy)
        {
            base.UpdateSettingsToChart(chart, lineStudy);

            // If any level value is NaN, SetArgs is skipped and the study keeps the levels it
            // already has. An empty list passes this check and sends no levels.
            if (FiboNumbers.All(n => !double.IsNaN(n.Value)))
            {
                var fa = (FibonacciArcs)lineStudy;
                fa.SetArgs(Args);
            }
        }

        public override string DisplayName
        {
            get { return UserCodeResources.OBJ_FIBOARC; }
        }
    }
}
