/*
 * Defines a Fibonacci channel anchored by three time/price points, with the base class's level
 * list. PointsCount of 3 tells the base class how many anchors to use. Type and DisplayName
 * identify it.
 */
using System;
using GALNOTIA.UserCode;

namespace GALNOTIA.Chart.ChartDrawings
{
    [Serializable]
    public class ChartFiboChannel : ChartFiboObject
    {
        public ChartFiboChannel()
        {
        }

        /// <summary>
        /// Fills points 0, 1 and 2 in argument order, then adds the nine default levels. The
        /// parameterless constructor leaves the level list empty.
        /// </summary>
        public ChartFiboChannel(string name, int panel, DateTime time1, double price1, DateTime time2,
                                double price2, DateTime time3, double price3)
            : base(name, panel)
        {
            Points[0].Time = time1;
            Points[0].Price = price1;

            Points[1].Time = time2;
            Points[1].Price = price2;

            Points[2].Time = time3;
            Points[2].Price = price3;

            FiboNumbers.AddRange(DefaultFiboNumbers);
        }

        public override ObjType Type
        {
            get { return ObjType.objFiboChannel; }
        }

        protected override byte PointsCount
        {
            get { return 3; }
        }

        public override string DisplayName
        {
            get { return zaldeMex.Languages.UserCodeResources.OBJ_FIBOCHANNEL; }
        }
    }
}
