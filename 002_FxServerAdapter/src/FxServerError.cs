using System.Collections.Concurrent;
using System.Resources;
using System.Runtime.CompilerServices;
using NLog;
using NLog.Config;

namespace FxServerAdapter
{
    public partial class FxServerError
    {
        public const string MSG_CODE_TRADE_LOT_MIN = "620";
        public const string MSG_CODE_TRADE_LOT_MULTIPLE = "621";
        /// <summary>
        /// Message texts keyed first by language LCID, then by message code; concurrent
        /// dictionaries allow access from several threads.
        /// </summary>
        private static readonly ConcurrentDictionary<int, ConcurrentDictionary<string, string>> messagesByLcid;
        public static int LCID;
        /// <summary>
        /// Texts for the selected LCID, kept ready for lookup.
        /// </summary>
        private static ConcurrentDictionary<string, string> currentMessages;
    }
}
