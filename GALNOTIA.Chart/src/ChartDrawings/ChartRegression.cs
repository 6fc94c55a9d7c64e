/*
 * Defines the regression drawing, which is placed by two times only because its constructor stores
 * NaN for both prices. It also reports its object type and its localized display name.
 */
namespace GALNOTIA.Chart.ChartDrawings
{
    using GALNOTIA.UserCode;
    using zaldeMex.Languages;
    using System;
    using System.Runtime.CompilerServices;

    [Serializable]
    public class ChartRegression : ChartObject
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChartRegression()
        {
        }

        /// <summary>
        /// Both prices are set to NaN, so only the two times come from the caller and no price is
        /// supplied for either anchor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChartRegression(string name, int panel, DateTime time1, DateTime time2) : base(name, panel)
        {
            this.Points[0].Time = time1;
            this.Points[0].Price = double.NaN;
            this.Points[1].Time = time2;
            this.Points[1].Price = double.NaN;
        }

        /// <summary>
        /// Two anchors, one for each time passed to the constructor.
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
                return ObjType.Regression;
            }
        }

        public override string DisplayName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return UserCodeResources.OBJ_REGRESSION;
            }
        }
    }
}
