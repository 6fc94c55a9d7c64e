/*
 * Defines a channel drawing anchored by two time/price points. PointsCount of 2 tells the base
 * class how many anchors to use. Type and the localized DisplayName identify the object.
 */
using System;
using GALNOTIA.UserCode;

namespace GALNOTIA.Chart.ChartDrawings
{
    [Serializable]
    public class ChartChannel : ChartObject
    {
        public ChartChannel()
        {
        }

        /// <summary>
        /// Fills both anchors in order: the first pair goes to point 0 and the second to point 1.
        /// </summary>
        public ChartChannel(string name, int panel, DateTime time1, double price1, DateTime time2, double price2)
            : base(name, panel)
        {
            Points[0].Time = time1;
            Points[0].Price = price1;

            Points[1].Time = time2;
            Points[1].Price = price2;
        }

        public override ObjType Type
        {
            get { return ObjType.Channel; }
        }

        protected override byte PointsCount
        {
            get { return 2; }
        }

        public override string DisplayName
        {
            get { return zaldeMex.Languages.UserCodeResources.OBJ_CHANNEL; }
        }
    }
}
