/*
 * Defines the vertical line drawing, placed by a single time, and its constructor stores NaN as
 * the price. It also reports its object type and its localized display name.
 */
namespace GALNOTIA.Chart.ChartDrawings
{
    using GALNOTIA.UserCode;
    using zaldeMex.Languages;
    using System;
    using System.Runtime.CompilerServices;

    [Serializable]
    public class ChartVLine : ChartObject
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChartVLine()
        {
        }

        /// <summary>
        /// Only the time comes from the caller. The price of the single anchor is set explicitly to
        /// NaN.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChartVLine(string name, int panel, DateTime time1) : base(name, panel)
        {
            this.Points[0].Time = time1;
            this.Points[0].Price = double.NaN;
        }

        /// <summary>
        /// One anchor, the only point the constructor fills.
        /// </summary>
        protected override byte PointsCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return 1;
            }
        }

        public override ObjType Type
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ObjType.VLine;
            }
        }

        public override string DisplayName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return UserCodeResources.OBJ_VLINE;
            }
        }
    }
}
