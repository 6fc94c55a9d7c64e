/*
 * Defines the standard deviation channel drawing, placed by two times with NaN prices, plus a
 * Deviation setting. A change to Deviation that is larger than EPSILON is stored and announced
 * through NotifyDrawingPropertiesChanged. Smaller changes are dropped and the old value stays.
 */
namespace GALNOTIA.Chart.ChartDrawings
{
    using GALNOTIA.UserCode;
    using zaldeMex.Languages;
    using System;
    using System.Runtime.CompilerServices;

    [Serializable]
    public class ChartStdDevChannel : ChartObject
    {
        private double _deviation;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChartStdDevChannel()
        {
        }

        /// <summary>
        /// Only the times come from the caller. Deviation stays at the field default of zero until
        /// it is set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChartStdDevChannel(string name, int panel, DateTime time1, DateTime time2) : base(name, panel)
        {
            this.Points[0].Time = time1;
            this.Points[0].Price = double.NaN;
            this.Points[1].Time = time2;
            this.Points[1].Price = double.NaN;
        }

        public double Deviation
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._deviation;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The tolerance test also rejects NaN. Math.Abs of a difference involving NaN is
                // NaN, and NaN > EPSILON is false, so assigning NaN keeps the previous value and
                // sends no notification.
                if (Math.Abs(this._deviation - value) > EPSILON)
                {
                    this._deviation = value;
                    base.NotifyDrawingPropertiesChanged(true);
                }
            }
        }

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
                return ObjType.StdDevChannel;
            }
        }

        public override string DisplayName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return UserCodeResources.OBJ_STDDEVCHANNEL;
            }
        }
    }
}
