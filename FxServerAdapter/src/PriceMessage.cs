/*
 * Serializable records for price alerts and market events. The alert uses nullable numbers and
 * dates, so a missing value stays null, and the event exposes its up to three contents as a
 * filtered sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;

namespace FxServerAdapter
{
	[Serializable]
	public class PriceAlertRecord
	{
        public string ID;
        public string Contract;
        public Nullable<int> GoodTill;
        public Nullable<int> Type;
        public Nullable<int> Active;
        public string AlertPrice;
        public Nullable<int> Mode;
        public Nullable<DateTime> timeinforce;
        public Nullable<DateTime> lastalerted;
    }

	[Serializable]
	public class MarketEventRecord
	{
        public string EventID;
        public string Contract;
        public string EventContent1;
        public string EventContent2;
        public string EventContent3;
        public DateTime EventTime;

        /// <summary>
        /// The non-empty ones of the three contents, in order.
        /// </summary>
        public IEnumerable<string> EventContents
        {
            // The three values are copied into the array when the property is read, and the filter
            // then runs lazily on each enumeration. If all three are null or empty, the sequence
            // is empty.
            get { return new[] { EventContent1, EventContent2, EventContent3 }.Where(t => !string.IsNullOrEmpty(t)); }
        }
    }
}
