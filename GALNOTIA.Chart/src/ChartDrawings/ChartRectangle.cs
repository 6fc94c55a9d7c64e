/*
 * Defines the rectangle drawing, placed by two time/price anchors. It also reports its object type
 * and its localized display name.
 */
namespace GALNOTIA.Chart.ChartDrawings
{
    using GALNOTIA.UserCode;
    using System;
    using System.Runtime.CompilerServices;

    [Serializable]
    public class ChartRectangle : ChartObject
    {
        /// <summary>
        /// The parameterless constructor sets no anchors and keeps Points as the base constructor
        /// provides it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChartRectangle()
        {
        }

        /// <summary>
        /// Copies the two anchors into Points[0] and Points[1]. Any two times and prices are
        /// accepted, including equal ones.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChartRectangle(string name, int panel, DateTime time1, double price1, DateTime time2, double price2) : base(name, panel)
        {
            this.Points[0].Time = time1;
            this.Points[0].Price = price1;
            this.Points[1].Time = time2;
            this.Points[1].Price = price2;
        }

        public override ObjType Type
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ObjType.Rectangle;
            }
        }

        /// <summary>
        /// Two anchors, matching what the full constructor fills.
        /// </summary>
        protected override byte PointsCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return 2;
            }
        }

        public override string DisplayName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return zaldeMex.Languages.UserCodeResources.OBJ_RECTANGLE;
            }
        }
    }
}
