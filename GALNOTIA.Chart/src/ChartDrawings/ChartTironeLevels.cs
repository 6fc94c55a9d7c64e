/*
 * Defines the Tirone levels drawing, a chart object with two time/price anchors. It also reports
 * its object type and its localized display name.
 */
namespace GALNOTIA.Chart.ChartDrawings
{
    using GALNOTIA.UserCode;
    using zaldeMex.Languages;
    using System;
    using System.Runtime.CompilerServices;

    [Serializable]
    public class ChartTironeLevels : ChartObject
    {
        /// <summary>
        /// The parameterless constructor sets no anchors and leaves Points as the base creates it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChartTironeLevels()
        {
        }

        /// <summary>
        /// Anchors are filled in argument order. This relies on the base constructor providing at
        /// least two entries in Points.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChartTironeLevels(string name, int panel, DateTime time1, double price1, DateTime time2, double price2) : base(name, panel)
        {
            this.Points[0].Time = time1;
            this.Points[0].Price = price1;
            this.Points[1].Time = time2;
            this.Points[1].Price = price2;
        }

        /// <summary>
        /// Two anchors, matching the two pairs the constructor writes.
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
                return ObjType.TironeLevels;
            }
        }

        public override string DisplayName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return UserCodeResources.OBJ_TIRONELEVELS;
            }
        }
    }
}
