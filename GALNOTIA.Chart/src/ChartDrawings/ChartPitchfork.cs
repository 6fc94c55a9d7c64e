/*
 * Defines the pitchfork drawing as a chart object placed by three time/price anchors. It also
 * reports its object type and its localized display name.
 */
namespace GALNOTIA.Chart.ChartDrawings
{
    using GALNOTIA.UserCode;
    using System;
    using System.Runtime.CompilerServices;

    [Serializable]
    public class ChartPitchfork : ChartObject
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChartPitchfork()
        {
        }

        /// <summary>
        /// The three anchors are written in order, so this relies on the base constructor having
        /// created Points with at least three entries. With fewer entries, the write to Points[2]
        /// would be out of range.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChartPitchfork(string name, int panel, DateTime time1, double price1, DateTime time2, double price2, DateTime time3, double price3) : base(name, panel)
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
                return ObjType.Pitchfork;
            }
        }

        /// <summary>
        /// Three anchors, one for each time/price pair that the full constructor fills.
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
                return zaldeMex.Languages.UserCodeResources.OBJ_PITCHFORK;
            }
        }
    }
}
