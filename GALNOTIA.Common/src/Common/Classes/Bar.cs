using System;

namespace GALNOTIA.Common.Classes
{
    /// <summary>
    /// One chart bar; BarTime is the start of its period.
    /// </summary>
    public class Bar : IBar
    {
        public DateTime BarTime { get; set; }
        public decimal Open { get; set; }
        public decimal High { get; set; }
        public decimal Low { get; set; }
        public decimal Close { get; set; }
        public long Volume { get; set; }
    }
}
