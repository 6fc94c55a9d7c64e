/*
 * Defines the triangle drawing, a chart object with three time/price anchors. It also reports its
 * object type and its localized display name.
 */
namespace GALNOTIA.Chart.ChartDrawings
{
    using GALNOTIA.UserCode;
    using zaldeMex.Languages;
    using System;
    using System.Runtime.CompilerServices;

    [Serializable]
    public class ChartTriangle : ChartObject
    {
        /// <summary>
        /// The parameterless constructor sets no anchors and keeps Points as the base provides it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChartTriangle()
        {
        }

        /// <summary>
        /// Fills Points[0] through Points[2] in argument order, so it relies on the base
        /// constructor creating at least three entries. With fewer entries, the write to index 2
        /// would throw.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChartTriangle(string name, int panel, DateTime time1, double price1, DateTime time2, double price2, DateTime time3, double price3) : base(name, panel)
        {
            this.Points[0].Time = time1;
            this.Points[0].Price = price1;
            this.Points[1].Time = time2;
            this.Points[1].Price = price2;
            this.Points[2].Time = time3;
            this.Points[2].Price = price3;
        }

        public override ObjType Type
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ObjType.Triangle;
            }
        }

        /// <summary>
        /// Three anchors, one for each time/price pair passed to the constructor.
        /// </summary>
        protected override byte PointsCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return 3;
            }
        }

        public override string DisplayName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return UserCodeResources.OBJ_TRIANGLE;
            }
        }
    }
}
