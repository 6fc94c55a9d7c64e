/*
 * Describes an image drawing pinned to one moment in time. The full constructor sets the single
 * point's time and stores NaN as its price, and the type reports ObjType.Image with a point count
 * of 1.
 */
using System;
using System.Windows;
using GALNOTIA.Common.Attributes;
using zaldeMex.Languages;
using GALNOTIA.StockChartX;
using GALNOTIA.StockChartX.LineStudies;
using GALNOTIA.UserCode;

namespace GALNOTIA.Chart.ChartDrawings
{
    [Serializable]
    public class ChartEventImage : ChartObject
    {
        public ChartEventImage()
        {
        }

        public ChartEventImage(string name, int panel, DateTime time1)
            : base(name, panel)
        {
            Points[0].Time = time1;
            Points[0].Price = double.NaN;
        }

        public override ObjType Type
        {
            get { return ObjType.Image; }
        }

        protected override byte PointsCount
        {
            get { return 1; }
        }

        public override string DisplayName
        {
            get { return UserCodeResources.OBJ_HLINE; }
        }
    }
}
