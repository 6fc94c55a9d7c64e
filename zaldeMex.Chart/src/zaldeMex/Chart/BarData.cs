using System;

namespace zaldeMex.Chart
{
    /// <summary>
    /// One bar of an instrument at a time scale, as parsed from the server's bar reply.
    /// </summary>
    public class BarData
    {
        public string InstrumentName { get; set; }
        public TimeScale Scale { get; set; }
        public DateTime LocalTime { get; set; }
        public double Open { get; set; }
        public double High { get; set; }
        public double Low { get; set; }
        public double Last { get; set; }
        public long Volume { get; set; }
        public double ActivePrice { get; set; }
    }
}
