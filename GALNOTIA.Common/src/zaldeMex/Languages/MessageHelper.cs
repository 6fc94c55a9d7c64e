/*
 * Turns server codes and enum values into display text. ServerMessages holds error, login and
 * system messages, Messages holds liquidation and new-position remarks, and EnumTypeNames holds
 * side and order-type names. Each lookup builds a resource key, usually as a prefix plus the code,
 * and falls back to the raw code when the resources have no entry or an empty one. Lookups take an
 * explicit culture rather than relying on the thread's culture.
 */
using System;
using System.Globalization;
using FxServerAdapter;

namespace zaldeMex.Languages
{
    public static class MessageHelper
    {
        /// <summary>
        /// Codes for the minimum-lot and lot-multiple trade errors, passed as msg to
        /// GetErrorMessage.
        /// </summary>
        public const string MSG_CODE_TRADE_LOT_MIN = "620";
        public const string MSG_CODE_TRADE_LOT_MULTIPLE = "621";

        /// <summary>
        /// The login status the broker hands back untranslated when the account is already logged
        /// in (FxBroker.ConnectWithRetry).
        /// </summary>
        public const string LOGIN_STATUS_NOT_RIGHT = "error.USER_ALREADY_LOGGED_IN";

        public static string GetBuySellDisplayName(FxServerOrder.BuySellType buySell)
        {
            FxServerOrder.BuySellType buySellType = buySell;
            if (buySellType == FxServerOrder.BuySellType.B)
            {
                return EnumTypeNames.TRADE_SIDE_BUY;
            }
            if (buySellType != FxServerOrder.BuySellType.S)
            {
                // Any value other than B or S gives an empty name.
                return string.Empty;
            }
            return EnumTypeNames.TRADE_SIDE_SELL;
        }

        public static string GetErrorMessage(string msg, CultureInfo cultureInfo)
        {
            string result;
            string text;
            // The code itself is the key here, with no prefix.
            if (string.IsNullOrEmpty(text = ServerMessages.ResourceManager.GetString(msg, cultureInfo)))
            {
                result = msg;
            }
            else
            {
                result = text;
            }
            return result;
        }

        public static string GetErrorMessage(string msg, string extraInfo, CultureInfo cultureInfo)
        {
            string text = MessageHelper.GetErrorMessage(msg, cultureInfo);
            // Only codes 403 and 423 get placeholders filled in. An extraInfo of "10,20" replaces
            // %1 with 10 and %2 with 20; any other number of comma-separated parts leaves the text
            // unchanged.
            if (msg == "403" || msg == "423")
            {
                if (extraInfo != null)
                {
                    string[] parts = extraInfo.Split(new char[]
                    {
                        ','
                    });
                    if (parts.Length == 2)
                    {
                        text = text.Replace("%1", parts[0]).Replace("%2", parts[1]);
                    }
                }
            }
            return text;
        }

        public static string GetLiquidationRemark(string msg, CultureInfo cultureInfo)
        {
            string result;
            string text;
            // Example: code "X" is looked up as REMARK_LIQUIDATION_X, and "X" is returned if that
            // key is absent.
            if (string.IsNullOrEmpty(text = Messages.ResourceManager.GetString("REMARK_LIQUIDATION_" + msg, cultureInfo)))
            {
                result = msg;
            }
            else
            {
                result = text;
            }
            return result;
        }

        public static string GetLoginMessage(string msg, CultureInfo cultureInfo)
        {
            string result;
            string text;
            // Looked up under a LOGIN_ prefix; unknown statuses come back as the raw status text.
            if (string.IsNullOrEmpty(text = ServerMessages.ResourceManager.GetString("LOGIN_" + msg, cultureInfo)))
            {
                result = msg;
            }
            else
            {
                result = text;
            }
            return result;
        }

        public static string GetNewPositionRemark(string msg, CultureInfo cultureInfo)
        {
            string result;
            string text;
            if (string.IsNullOrEmpty(text = Messages.ResourceManager.GetString("REMARK_NEW_POSITION_" + msg, cultureInfo)))
            {
                result = msg;
            }
            else
            {
                result = text;
            }
            return result;
        }

        public static string GetOrderTypeDisplayName(FxServerOrder.OrderType type)
        {
            FxServerOrder.OrderType orderType = type;
            // Adding 1 shifts the underlying value so it can serve as a case label: value −1 maps
            // to normal, 0 to limit, 1 to stop and 3 to cancel. Every other value, 2 included,
            // gives an empty string.
            switch ((int)orderType + 1)
            {
            case 0:
                return EnumTypeNames.ORDER_TYPE_NORMAL;
            case 1:
                return EnumTypeNames.ORDER_TYPE_LIMIT;
            case 2:
                return EnumTypeNames.ORDER_TYPE_STOP;
            case 4:
                return EnumTypeNames.ORDER_TYPE_CANCEL;
            }
            return string.Empty;
        }

        public static string GetSystemMessage(string msg, CultureInfo cultureInfo)
        {
            string result;
            string text;
            // Same fallback rule as the other lookups, under a SYSTEM_MESSAGE_ prefix.
            if (string.IsNullOrEmpty(text = ServerMessages.ResourceManager.GetString("SYSTEM_MESSAGE_" + msg, cultureInfo)))
            {
                result = msg;
            }
            else
            {
                result = text;
            }
            return result;
        }

        /// <summary>
        /// The same mapping as GetBuySellDisplayName, but for the application's own TradeSide enum.
        /// </summary>
        public static string GetTradeSideDisplayName(GALNOTIA.Common.Enums.TradeSide tradeSide)
        {
            GALNOTIA.Common.Enums.TradeSide tradeSide2 = tradeSide;
            if (tradeSide2 == GALNOTIA.Common.Enums.TradeSide.Buy)
            {
                return EnumTypeNames.TRADE_SIDE_BUY;
            }
            if (tradeSide2 != GALNOTIA.Common.Enums.TradeSide.Sell)
            {
                return string.Empty;
            }
            return EnumTypeNames.TRADE_SIDE_SELL;
        }
    }
}
