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
        /// The loaders give each language the entries that the replies look up directly; the
        /// application adds the server message texts over them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void English_Messages()
        {
            ConcurrentDictionary<string, string> map = LanguageMaps[1033];
            map["0"] = "Server error: ";
            map["OXUserError"] = "The request was rejected by the gateway.";
            map["Unknown API Error"] = "Unknown API error.";
            map["order_not_found"] = "Order not found.";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Chinese_Traditional_Messages()
        {
            ConcurrentDictionary<string, string> map = LanguageMaps[1028];
            map["0"] = "伺服器錯誤：";
            map["OXUserError"] = "請求被網關拒絕。";
            map["Unknown API Error"] = "未知的API錯誤。";
            map["order_not_found"] = "找不到訂單。";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Chinese_Simplified_Messages()
        {
            ConcurrentDictionary<string, string> map = LanguageMaps[2052];
            map["0"] = "服务器错误：";
            map["OXUserError"] = "请求被网关拒绝。";
            map["Unknown API Error"] = "未知的API错误。";
            map["order_not_found"] = "找不到订单。";
        }
    }
}
