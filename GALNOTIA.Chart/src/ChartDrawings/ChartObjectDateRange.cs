using System;
using System.Linq;

namespace GALNOTIA.Chart.ChartDrawings
{
    /// <summary>
    /// The time span of the loaded bars, to tell which saved drawings can be placed again.
    /// </summary>
    public class ChartObjectDateRange
    {
        public DateTime? dateOfFirstBar;
        public DateTime? dateOfLastBar;

        /// <summary>
        /// True when every point of the drawing lies between the first and the last bar; a point
        /// with no time (a price-only drawing) fits any range.
        /// </summary>
        public bool IsInRange(ChartObject chartObject)
        {
            if (!dateOfFirstBar.HasValue || !dateOfLastBar.HasValue)
                return false;
            return chartObject.Points.All(p => p.Time == DateTime.MinValue || (p.Time >= dateOfFirstBar.Value && p.Time <= dateOfLastBar.Value));
        }
    }
}
