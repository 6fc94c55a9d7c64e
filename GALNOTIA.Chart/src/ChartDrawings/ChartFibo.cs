/*
 * Defines two Fibonacci drawings, a retracement and time zones, each spanning two time-price
 * points. The full constructors place both points and load DefaultFiboNumbers into FiboNumbers.
 * When settings are pushed to the chart, the base copies the common settings first; then, if every
 * FiboNumbers value is a number, the level arguments in Args go to the matching line study.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml.Serialization;
using GALNOTIA.Common.Attributes;
using GALNOTIA.StockChartX.LineStudies;
using GALNOTIA.UserCode;
using zaldeMex.Languages;

namespace GALNOTIA.Chart.ChartDrawings
{
    [Serializable]
    public class ChartFiboRetracement : ChartFiboObject
    {

        /// <summary>
        /// Adds no default Fibonacci numbers, unlike the full constructor.
        /// </summary>
        public ChartFiboRetracement() 
        {
        }

        public ChartFiboRetracement(string name, int panel, DateTime time1, double price1, DateTime time2, double price2) : base(name, panel)
        {
            Points[0].Time = time1;
            Points[0].Price = price1;
            Points[1].Time = time2;
            Points[1].Price = price2;

            // Appends to whatever FiboNumbers already holds rather than replacing it.
            FiboNumbers.AddRange(DefaultFiboNumbers);
        }

        public override ObjType Type
        {
            get { return ObjType.FiboRetracement; }
        }

        protected override byte PointsCount
        {
            get { return 2; }
        }

        public override void UpdateSettingsToChart(ChartX chart, LineStudy lineStudy)
        {
            base.UpdateSettingsToChart(chart, lineStudy);

            // custom fibonacci numbers
            if (FiboNumbers.All(e => !double.IsNaN(e.Value)))
            {
                // All is true for an empty FiboNumbers, so an empty list still reaches SetArgs,
                // while a single NaN value skips it. The cast throws InvalidCastException if
                // lineStudy is not a FibonacciRetracements.
                var fiboRetracement = (FibonacciRetracements)lineStudy;
                fiboRetracement.SetArgs(Args);
            }
        }

        public override string DisplayName
        {
            get { return UserCodeResources.OBJ_FIBO; }
        }
    }

    [Serializable]
    public class ChartFiboTime : ChartFiboObject
    {

        public ChartFiboTime()
        {
        }

        public ChartFiboTime(string name, int panel, DateTime time1, double price1, DateTime time2, double price2) : base(name, panel)
        {
            Points[0].Time = time1;
            Points[0].Price = price1;
            Points[1].Time = time2;
            Points[1].Price = price2;

            FiboNumbers.AddRange(DefaultFiboNumbers);
        }

        public override ObjType Type
        {
            get { return ObjType.FiboTime; }
        }

        protected override byte PointsCount
        {
            get { return 2; }
        }

        public override void UpdateSettingsToChart(ChartX chart, LineStudy lineStudy)
        {
            base.UpdateSettingsToChart(chart, lineStudy);

            // custom fibonacci numbers
            if (FiboNumbers.All(e => !double.IsNaN(e.Value)))
            {
                // Same rule as the retracement: the cast throws InvalidCastException unless
                // lineStudy is a FibonacciTimeZones.
                var fiboRetracement = (FibonacciTimeZones)lineStudy;
                fiboRetracement.SetArgs(Args);
            }
        }

        public override string DisplayName
        {
            get { return UserCodeResources.OBJ_FIBOTIMES; }
        }
    }

}
