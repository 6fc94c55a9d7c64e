using System.Collections.Generic;
using GALNOTIA.Common.Classes;

namespace GALNOTIA.Interfaces.UserCode
{
    /// <summary>
    /// Represents the chart that user code runs on
    /// </summary>
    public interface IChart
    {
        string Symbol { get; }

        /// <summary>
        /// The chart's bars, oldest first.
        /// </summary>
        List<Bar> Bars { get; }
    }
}
