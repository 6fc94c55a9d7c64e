/*
 * Defines a horizontal line fixed by a single price. The constructor sets the one point's time to
 * DateTime.MinValue and its price to the given value, and IgnoreDate1 reports that the first
 * point's date is to be disregarded.
 */
using System;
using GALNOTIA.UserCode;
using zaldeMex.Languages;

namespace GALNOTIA.Chart.ChartDrawings
{
    [Serializable]
    public class ChartHLine : ChartObject
    {

        public ChartHLine()
        {
        }

        public ChartHLine(string name, int panel, double price) : base(name, panel)
        {
            Points[0].Time = DateTime.MinValue;
            Points[0].Price = price;
        }

        public override ObjType Type
        {
            get { return ObjType.HLine; }
        }

        protected override bool IgnoreDate1
        {
            get { return true; }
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
