using System;
using System.Linq;
using FxServerAdapter;
using System.Runtime.CompilerServices;

namespace FxServerAdapter
{
    /// <summary>
    /// This is sent in response to a HeartBeatRequest when the PriceFilter is 0.
    /// We parse responses from the FXServer to a HeartBeatRequest message *** differently ***
    /// to other messages (because it has a different format!).
    /// This response has the same message format as the HeartBeatRequestFormat2.
    /// </summary>
    [Serializable]
    public class HeartBeatResponse
    {
        /// <summary>
        /// Filled from the server's heartbeat reply, which is parsed separately from the other
        /// message formats.
        /// </summary>
        public DateTime ServerTime;        // Current market system time.
        /// <summary>
        /// Nullable, so a reply without a trade date can leave this unset while ServerTime still
        /// holds a value.
        /// </summary>
        public DateTime? TradeDate;        // Current working day according to market system.

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HeartBeatResponse()
            : base()
        {

        }
    }
}
