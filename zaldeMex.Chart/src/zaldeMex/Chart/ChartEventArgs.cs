using System;

namespace zaldeMex.Chart
{
    /// <summary>
    /// Names the instrument and scale whose bar reply has been stored; handlers read the bars back
    /// from the server.
    /// </summary>
    public class BarDataUpdatedEventArgs : EventArgs
    {
        public BarDataUpdatedEventArgs(string instrumentName, TimeScale scale)
        {
            InstrumentName = instrumentName;
            Scale = scale;
        }

        public string InstrumentName { get; private set; }
        public TimeScale Scale { get; private set; }
    }

    /// <summary>
    /// Carries one parsed quote line.
    /// </summary>
    public class QuoteUpdatedEventArgs : EventArgs
    {
        public QuoteUpdatedEventArgs(Quote quote)
        {
            Quote = quote;
        }

        public Quote Quote { get; private set; }
    }
}
