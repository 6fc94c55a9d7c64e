/*
 * Defines a trend line placed by one time/price anchor and an Angle value. It is built on
 * ChartRay, so it also carries the IsRay flag.
 */
namespace GALNOTIA.Chart.ChartDrawings
{
    using GALNOTIA.UserCode;
    using zaldeMex.Languages;
    using System;
    using System.Runtime.CompilerServices;

    [Serializable]
    public class ChartTrendLineByAngle : ChartRay
    {
        private double _angle;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChartTrendLineByAngle()
        {
        }

        /// <summary>
        /// The single anchor is filled first, and then Angle is set through its property. IsRay
        /// starts false from the ChartRay constructor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChartTrendLineByAngle(string name, int panel, DateTime time1, double price1, double angle) : base(name, panel)
        {
            this.Points[0].Time = time1;
            this.Points[0].Price = price1;
            this.Angle = angle;
        }

        /// <summary>
        /// One anchor, the only point the constructor fills. Angle is stored separately from
        /// Points.
        /// </summary>
        protected override byte PointsCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// Unlike IsRay and Deviation, the setter stores the value without calling
        /// NotifyDrawingPropertiesChanged, so changing Angle raises no notification here.
        /// </summary>
        public double Angle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._angle;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._angle = value;
            }
        }

        public override ObjType Type
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ObjType.TrendLineByAngle;
            }
        }

        public override string DisplayName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return UserCodeResources.OBJ_TRENDBYANGLE;
            }
        }
    }
}
