/*
 * Defines a two-point Fibonacci fan with the base class's level list. When it pushes settings to
 * the chart, it also hands the level values to the FibonacciFan study, but only when every value
 * is a real number.
 */
using System;
using System.Linq;
using GALNOTIA.StockChartX.LineStudies;
using GALNOTIA.UserCode;
using zaldeMex.Languages;

namespace GALNOTIA.Chart.ChartDrawings
{
    [Serializable]
    public class ChartFiboFan : ChartFiboObject
    {
        public ChartFiboFan()
        {
        }

        public ChartFiboFan(string name, int panel, DateTime time1, double price1, DateTime time2, double price2)
            : base(name, panel)
        {
            Points[0].Time = time1;
            Points[0].Price = price1;

            Points[1].Time = time2;
            Points[1].Price = price2;

            // Only this constructor seeds the nine default levels; the parameterless one starts
            // with no levels.
            FiboNumbers.AddRange(DefaultFiboNumbers);
        }

        public override ObjType Type
        {
            get { return ObjType.FiboFan; }
        }

        protected override byte PointsCount
        {
            get { return 2; }
        }

        public override void UpdateSettingsToChart(ChartX chart, LineStudy lineStudy)
        {
            base.UpdateSettingsToChart(chart, lineStudy);

            // If any level value is NaN, the fan keeps its previous levels. The cast throws unless
            // the study is a FibonacciFan.
            if (FiboNumbers.All(n => !double.IsNaN(n.Value)))
            {
                var fa = (FibonacciFan)lineStudy;
                fa.SetArgs(Args);
            }
        }

        public override string DisplayName
        {
            get { return UserCodeResources.OBJ_FIBOFAN; }
        }
    }
}
