/*
 * Defines the quadrant lines drawing, a chart object spanned by two time/price anchors. It also
 * reports its object type and its localized display name.
 */
namespace GALNOTIA.Chart.ChartDrawings
{
    using GALNOTIA.UserCode;
    using zaldeMex.Languages;
    using System;
    using System.Runtime.CompilerServices;

    [Serializable]
    public class ChartQuadrantLines : ChartObject
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChartQuadrantLines()
        {
        }

        /// <summary>
        /// Anchor 0 takes the first time and price, and anchor 1 takes the second. The order of the
        /// two times is not checked, so either may be the later one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChartQuadrantLines(string name, int panel, DateTime time1, double price1, DateTime time2, double price2) : base(name, panel)
        {
            this.Points[0].Time = time1;
            this.Points[0].Price = price1;
            this.Points[1].Time = time2;
            this.Points[1].Price = price2;
        }

        /// <summary>
        /// Two anchors, the number of Points entries that the full constructor writes.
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
                return ObjType.QuadrantLines;
            }
        }

        public override string DisplayName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return UserCodeResources.OBJ_QUADRANTLINES;
            }
        }
    }
}
