/*
 * Defines three Gann drawings, a fan, a grid and a line, which differ only in the ObjType and
 * display name they report. Each uses two points: the first is a full time-price anchor, and the
 * second carries only a time with its price stored as NaN. That is why the constructors take no
 * second price.
 */
using System;
using GALNOTIA.Common.Attributes;
using GALNOTIA.StockChartX;
using GALNOTIA.StockChartX.LineStudies;
using GALNOTIA.UserCode;
using zaldeMex.Languages;

namespace GALNOTIA.Chart.ChartDrawings
{
    [Serializable]
    public class ChartGannFan : ChartObject
    {

        /// <summary>
        /// Sets no point values.
        /// </summary>
        public ChartGannFan()
        {
        }

        public ChartGannFan(string name, int panel, DateTime time1, double price1, DateTime time2)
            : base(name, panel)
        {
            Points[0].Time = time1;
            Points[0].Price = price1;
            Points[1].Time = time2;
            // The second point is stored with no price; only its time comes from time2.
            Points[1].Price = double.NaN;
        }

        public override ObjType Type
        {
            get { return ObjType.GannFan; }
        }

        protected override byte PointsCount
        {
            get { return 2; }
        }

        public override string DisplayName
        {
            get { return UserCodeResources.OBJ_GANNFAN; }
        }
    }

    [Serializable]
    public class ChartGannGrid : ChartObject
    {

        public ChartGannGrid()
        {
        }

        public ChartGannGrid(string name, int panel, DateTime time1, double price1, DateTime time2)
            : base(name, panel)
        {
            Points[0].Time = time1;
            Points[0].Price = price1;
            Points[1].Time = time2;
            // As in the fan, only time2 is kept for the second point.
            Points[1].Price = double.NaN;
        }

        public override ObjType Type
        {
            get { return ObjType.GannGrid; }
        }

        /// <summary>
        /// Both points count, even though the second has no price.
        /// </summary>
        protected override byte PointsCount
        {
            get { return 2; }
        }

        public override string DisplayName
        {
            get { return UserCodeResources.OBJ_GANNGRID; }
        }
    }

    [Serializable]
    public class ChartGannLine : ChartObject
    {

        public ChartGannLine()
        {
        }

        public ChartGannLine(string name, int panel, DateTime time1, double price1, DateTime time2)
            : base(name, panel)
        {
            Points[0].Time = time1;
            Points[0].Price = price1;
            Points[1].Time = time2;
            // The line's second point also keeps a time and a NaN price.
            Points[1].Price = double.NaN;
        }

        public override ObjType Type
        {
            get { return ObjType.GannLine; }
        }

        protected override byte PointsCount
        {
            get { return 2; }
        }

        public override string DisplayName
        {
            get { return UserCodeResources.OBJ_GANNLINE; }
        }
    }
}
