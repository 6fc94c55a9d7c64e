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
        /// <summary>
        /// Texts for the selected LCID, kept ready for lookup.
        /// </summary>
        private static ConcurrentDictionary<string, string> currentMessages;

        /// <summary>
        /// The codes that the replies look up in MessagesMap2 directly. Their texts are not in
        /// the tree, so each language map holds every code as its own text; the application adds
        /// the server message texts over them.
        /// </summary>
        private static readonly string[] DirectMessageCodes = { "0", "OXUserError", "Unknown API Error", "order_not_found" };

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void English_Messages()
        {
            foreach (string code in DirectMessageCodes)
                LanguageMaps[1033][code] = code;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Chinese_Traditional_Messages()
        {
            foreach (string code in DirectMessageCodes)
                LanguageMaps[1028][code] = code;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Chinese_Simplified_Messages()
        {
            foreach (string code in DirectMessageCodes)
                LanguageMaps[2052][code] = code;
        }
    }
}
