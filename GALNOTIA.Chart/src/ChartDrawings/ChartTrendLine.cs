/*
 * Defines the trend line drawing as a ChartRay, so it has two time/price anchors. It also inherits
 * the IsRay flag together with how that flag is cloned and copied.
 */
namespace GALNOTIA.Chart.ChartDrawings
{
    using GALNOTIA.UserCode;
    using zaldeMex.Languages;
    using System;
    using System.Runtime.CompilerServices;

    [Serializable]
    public class ChartTrendLine : ChartRay
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChartTrendLine()
        {
        }

        /// <summary>
        /// The ChartRay constructor sets IsRay to false, so a trend line built this way starts with
        /// the flag off. The anchors are then filled in argument order.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChartTrendLine(string name, int panel, DateTime time1, double price1, DateTime time2, double price2) : base(name, panel)
        {
            this.Points[0].Time = time1;
            this.Points[0].Price = price1;
            this.Points[1].Time = time2;
            this.Points[1].Price = price2;
        }

        /// <summary>
        /// Two anchors, matching the constructor.
        /// </summary>
        protected override byte PointsCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return 2;
            }
        }

        public override ObjType Type
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ObjType.TrendLine;
            }
        }

        public override string DisplayName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return UserCodeResources.OBJ_TREND;
            }
        }
    }
}
