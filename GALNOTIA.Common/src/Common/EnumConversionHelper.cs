/*
 * Translates order-related enums between the server adapter types (FxServerOrder, fxServerClient,
 * ixroRo.Contract) and GALNOTIA.Common.Enums, and builds key and display-text pairs for selection
 * controls. Each converter starts from a fallback value, usually Unknown, and changes it only for
 * the cases it lists, so an unlisted input returns the fallback instead of throwing. Several
 * converter pairs are not exact inverses, so a value can change on a round trip. List keys are
 * either enum values or enum member names as strings, and GetTimeInForce turns a string key from
 * GetGoodtillList back into a TimeInForce. Every list method builds a new list on each call, so a
 * caller may change the list it gets.
 */
using System.Collections.Generic;
using System.Linq;
using zaldeMex.Settings;
using FxServerAdapter;
using GALNOTIA.Common.Enums;
using zaldeMex.Languages;
using FxServerClient;
using System.Runtime.CompilerServices;

namespace GALNOTIA.Common
{
    /// <summary>
    /// Holds only static members; ConvertBuySellTypeToTradeSide is declared as an extension method
    /// on FxServerOrder.BuySellType.
    /// </summary>
    public static class EnumConversionHelper
    {
        /// <summary>
        /// 把 ServerAdapter.API.FxServerOrder.OrderGoodTillType 转换为 M4.Common.Enums.TimeInForce
        /// <param name="goodTill"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static GALNOTIA.Common.Enums.TimeInForce ConvertGoodTillToTimeInForce(FxServerOrder.OrderGoodTillType goodTill)
        {
            // Any goodTill other than Friday, Cancel and Today leaves Unknown. The three listed
            // values map back exactly through ConvertTimeInForceToGoodTill: Friday to Week and
            // back, Cancel to GTC and back, Today to Day and back.
            GALNOTIA.Common.Enums.TimeInForce tif = GALNOTIA.Common.Enums.TimeInForce.Unknown;

            switch (goodTill)
            {
                case FxServerOrder.OrderGoodTillType.Friday:
                    tif = GALNOTIA.Common.Enums.TimeInForce.Week;
                    break;
                case FxServerOrder.OrderGoodTillType.Cancel:
                    tif = GALNOTIA.Common.Enums.TimeInForce.GTC;
                    break;
                case FxServerOrder.OrderGoodTillType.Today:
                    tif = GALNOTIA.Common.Enums.TimeInForce.Day;
                    break;
            }

            return tif;
        }

        /// <summary>
        /// 把 M4.Common.Enums.TimeInForce 转换为 ServerAdapter.API.FxServerOrder.OrderGoodTillType
        /// <param name="timeInForce"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FxServerOrder.OrderGoodTillType ConvertTimeInForceToGoodTill(GALNOTIA.Common.Enums.TimeInForce timeInForce)
        {

            // Day, Unknown and any other value fall through to Today, so Unknown does not survive
            // a round trip: Unknown becomes Today, which reads back as Day.
            FxServerOrder.OrderGoodTillType goodTill = FxServerOrder.OrderGoodTillType.Today;

            // Week and GTC are the only values that change the Today default. The chain mirrors
            // the switch in ConvertGoodTillToTimeInForce for these two values.
            if (timeInForce == GALNOTIA.Common.Enums.TimeInForce.Week)
            {
                goodTill = FxServerOrder.OrderGoodTillType.Friday;
            }
            else if (timeInForce == GALNOTIA.Common.Enums.TimeInForce.GTC)
            {
                goodTill = FxServerOrder.OrderGoodTillType.Cancel;
            }

            return goodTill;

        }



        /// <summary>
        /// 取得一个 Goodtill 列表。键: M4.Common.Enums.TimeInForce.xxx 转换为的字符串。值：页面显示文字
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<KeyValuePair<string, string>> GetGoodtillList()
        {
            // Entries come in a fixed order: Week, then Day, then GTC. Each one is added only when
            // its FxConstants flag is set, and with no flag set the result is an empty list.
            List<KeyValuePair<string, string>> result = new List<KeyValuePair<string, string>>();

            if (FxConstants.HasGoodtillFriday)
            {
                // Keys are enum member names, for example "Week", which GetTimeInForce maps back.
                // The Week entry shows the GOODTILL_FRIDAY text, while the price-alert list shows
                // GOODTILL_WEEK for its Week entry.
                result.Add(new KeyValuePair<string, string>(GALNOTIA.Common.Enums.TimeInForce.Week.ToString(), EnumTypeNames.GOODTILL_FRIDAY));
            }

            if (FxConstants.HasGoodtillToday)
            {

                result.Add(new KeyValuePair<string, string>(GALNOTIA.Common.Enums.TimeInForce.Day.ToString(), EnumTypeNames.GOODTILL_TODAY));
            }

            if (FxConstants.HasGoodtillCancel)
            {
                result.Add(new KeyValuePair<string, string>(GALNOTIA.Common.Enums.TimeInForce.GTC.ToString(), EnumTypeNames.GOODTILL_GTC));
            }

            return result;
        }

        /// <summary>
        /// 取得一个 PriceAlertGoodtill 列表
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<KeyValuePair<PriceAlertGoodTill, string>> GetPriceAlertGoodtillList()
        {
            // Unlike GetGoodtillList, all three entries are always present and no setting is
            // checked. The keys are PriceAlertGoodTill values, not strings.
            return new List<KeyValuePair<PriceAlertGoodTill, string>>() 
            { 
                new KeyValuePair<PriceAlertGoodTill, string>(PriceAlertGoodTill.Day,  EnumTypeNames.GOODTILL_TODAY), 
                new KeyValuePair<PriceAlertGoodTill, string>(PriceAlertGoodTill.Week, EnumTypeNames.GOODTILL_WEEK),
                new KeyValuePair<PriceAlertGoodTill, string>(PriceAlertGoodTill.Month,EnumTypeNames.GOODTILL_MONTH) 
            };
        }

        /// <summary>
        /// 取得一个 PriceAlertType 列表
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<KeyValuePair<PriceAlertTypeEnum, string>> GetPriceAlertTypeList()
        {
            // Bid and ask thresholds are separate alert types. PRICE_HIGHER and PRICE_LOWER pair
            // with the bid texts, and the members ending in _ASK pair with the ask texts.
            return new List<KeyValuePair<PriceAlertTypeEnum, string>>() 
            { 
                new KeyValuePair<PriceAlertTypeEnum, string>(PriceAlertTypeEnum.PRICE_HIGHER, EnumTypeNames.PRICEALERT_BID_HIGHER),
                new KeyValuePair<PriceAlertTypeEnum, string>(PriceAlertTypeEnum.PRICE_LOWER, EnumTypeNames.PRICEALERT_BID_LOWER),
                new KeyValuePair<PriceAlertTypeEnum, string>(PriceAlertTypeEnum.PRICE_HIGHER_ASK, EnumTypeNames.PRICEALERT_ASK_HIGHER),
                new KeyValuePair<PriceAlertTypeEnum, string>(PriceAlertTypeEnum.PRICE_LOWER_ASK, EnumTypeNames.PRICEALERT_ASK_LOWER) 
            };
        }

        /// <summary>
        /// 取得一个 EventSoundEnum 事件声音列表
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<KeyValuePair<string, string>> GetEventSoundList()
        {
            // Keys are EventSoundEnum member names as strings, so a stored key matches
            // EventSoundEnum.X.ToString() for the same member. All five entries are always
            // returned in this order.
            return new List<KeyValuePair<string, string>>() 
            { 
                new KeyValuePair<string, string>(GALNOTIA.Common.Enums.EventSoundEnum.DEAL_EVENT.ToString(),  EnumTypeNames.DEAL_EVENT), 
                new KeyValuePair<string, string>(GALNOTIA.Common.Enums.EventSoundEnum.ORDER_EVENT.ToString(), EnumTypeNames.ORDER_EVENT),
                new KeyValuePair<string, string>(GALNOTIA.Common.Enums.EventSoundEnum.ASK_ALERT_EVENT.ToString(),EnumTypeNames.ASK_ALERT_EVENT),
                new KeyValuePair<string, string>(GALNOTIA.Common.Enums.EventSoundEnum.BID_ALERT_EVENT.ToString(),EnumTypeNames.BID_ALERT_EVENT),
                new KeyValuePair<string, string>(GALNOTIA.Common.Enums.EventSoundEnum.LOST_CONNECTION.ToString(),EnumTypeNames.LOST_CONNECTION)
            };
        }

        /// <summary>
        /// 返回为键,名称为值的List
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<KeyValuePair<TradeSide, string>> GetTradeSideTypeList()
        {
            // All appears only in this list; ConvertTradeSideToBuySellType turns it into Unknown.
            return new List<KeyValuePair<TradeSide, string>>() 
            { 
                new KeyValuePair<TradeSide, string>(TradeSide.All,  EnumTypeNames.TRADE_SIDE_ALL),
                new KeyValuePair<TradeSide, string>(TradeSide.Buy,  EnumTypeNames.TRADE_SIDE_BUY), 
                new KeyValuePair<TradeSide, string>(TradeSide.Sell, EnumTypeNames.TRADE_SIDE_SELL) 
            };
        }

        /// <summary>
        /// 返回为键,名称为值的List
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<KeyValuePair<TradeSide, string>> GetTradeSideTypeListBS()
        {
            // All is left out, so every key picked from this list converts to B or S in
            // ConvertTradeSideToBuySellType and never to Unknown.
            return new List<KeyValuePair<TradeSide, string>>() 
            { 
                new KeyValuePair<TradeSide, string>(TradeSide.Buy,  EnumTypeNames.TRADE_SIDE_BUY), 
                new KeyValuePair<TradeSide, string>(TradeSide.Sell, EnumTypeNames.TRADE_SIDE_SELL) 
            };
        }

        /// <summary>
        /// 根据客户端选择的值取得 TimeInForce
        /// </summary>
        /// <param name="menuKey"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TimeInForce GetTimeInForce(string menuKey)
        {
            // The key is compared with the enum member names using string ==, which is ordinal and
            // case-sensitive. Example: "GTC" returns GTC, while "gtc", null, an empty string or
            // any other text reaches the Unknown return. The member names differ, so the order of
            // the checks does not change the result.
            if (menuKey == TimeInForce.Day.ToString())
            {
                return TimeInForce.Day;
            }
            else if (menuKey == TimeInForce.GTC.ToString())
            {
                return TimeInForce.GTC;
            }
            else if (menuKey == TimeInForce.Week.ToString())
            {
                return TimeInForce.Week;
            }

            return TimeInForce.Unknown;
        }

        /// <summary>
        /// 把买卖方向转换为交易方向
        /// </summary>
        /// <param name="buySellType"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TradeSide ConvertBuySellTypeToTradeSide(this FxServerOrder.BuySellType buySellType)
        {
            // Callers can write buySellType.ConvertBuySellTypeToTradeSide() because this is an
            // extension method. BuySellType.Unknown and any value other than B or S return
            // TradeSide.Unknown.
            TradeSide tradeSide = TradeSide.Unknown;

            switch (buySellType)
            {
                case FxServerOrder.BuySellType.B:
                    tradeSide = TradeSide.Buy;
                    break;
                case FxServerOrder.BuySellType.S:
                    tradeSide = TradeSide.Sell;
                    break;
            }

            return tradeSide;

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FxServerOrder.BuySellType ConvertTradeSideToBuySellType(TradeSide tradeSide)
        {
            // All, Unknown and any other side become Unknown.
            FxServerOrder.BuySellType buySellType = FxServerOrder.BuySellType.Unknown;

            // Buy and Sell are the only sides that pass through. The list from
            // GetTradeSideTypeListBS offers only these two, so its keys always reach one of these
            // cases.
            switch (tradeSide)
            {
                case TradeSide.Buy:
                    buySellType = FxServerOrder.BuySellType.B;
                    break;
                case TradeSide.Sell:
                    buySellType = FxServerOrder.BuySellType.S;
                    break;
            }

            return buySellType;
        }







        /// <summary>
        /// 把组件中的OrderStatus类型转换到API的OrderStatus类型
        /// </summary>
        /// <param name="orderStatus"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static GALNOTIA.Common.Enums.OrderStatus ConvertFxOrderStatusToOrderStatus(FxServerOrder.OrderStatus orderStatus)
        {
            // Each of the nine listed server statuses maps to the member of the same name. Any
            // other server status yields Unknown.
            GALNOTIA.Common.Enums.OrderStatus result = GALNOTIA.Common.Enums.OrderStatus.Unknown;


            switch (orderStatus)
            {
                case FxServerOrder.OrderStatus.Error:
                    result = GALNOTIA.Common.Enums.OrderStatus.Error;
                    break;

                case FxServerOrder.OrderStatus.Pending:
                    result = GALNOTIA.Common.Enums.OrderStatus.Pending;
                    break;

                case FxServerOrder.OrderStatus.TakeUp:
                    result = GALNOTIA.Common.Enums.OrderStatus.TakeUp;
                    break;

                case FxServerOrder.OrderStatus.Rejected:
                    result = GALNOTIA.Common.Enums.OrderStatus.Rejected;
                    break;

                case FxServerOrder.OrderStatus.Complete:
                    result = GALNOTIA.Common.Enums.OrderStatus.Complete;
                    break;

                case FxServerOrder.OrderStatus.PartialDeal:
                    result = GALNOTIA.Common.Enums.OrderStatus.PartialDeal;
                    break;

                case FxServerOrder.OrderStatus.Cancelled:
                    result = GALNOTIA.Common.Enums.OrderStatus.Cancelled;
                    break;

                case FxServerOrder.OrderStatus.Cancelling:
                    result = GALNOTIA.Common.Enums.OrderStatus.Cancelling;
                    break;

                case FxServerOrder.OrderStatus.Received:
                    result = GALNOTIA.Common.Enums.OrderStatus.Received;
                    break;
            }

            return result;
        }

        /// <summary>
        /// 把组件中的 OrderType 类型转换到M4.Common.Enums.TradeType类型
        /// </summary>
        /// <param name="orderType"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static GALNOTIA.Common.Enums.TradeType ConvertFxOrderTypeToTradeType(FxServerOrder.OrderType orderType)
        {
            // Unknown stays for any server order type outside the five cases below.
            GALNOTIA.Common.Enums.TradeType result = GALNOTIA.Common.Enums.TradeType.Unknown;

            switch (orderType)
            {
                // The server's Normal order type reads back as Normal, not Market, even though
                // Market is sent as Normal.
                case FxServerOrder.OrderType.Normal:
                    result = GALNOTIA.Common.Enums.TradeType.Normal;
                    break;

                case FxServerOrder.OrderType.Limit:
                    result = GALNOTIA.Common.Enums.TradeType.Limit;
                    break;

                case FxServerOrder.OrderType.Stop:
                    result = GALNOTIA.Common.Enums.TradeType.Stop;
                    break;

                // LimitStop is the only server type that is renamed here, becoming OrderOCOEntry.
                case FxServerOrder.OrderType.LimitStop:
                    result = GALNOTIA.Common.Enums.TradeType.OrderOCOEntry;
                    break;

                case FxServerOrder.OrderType.Cancel:
                    result = GALNOTIA.Common.Enums.TradeType.Cancel;
                    break;
            }

            return result;

        }

        /// <summary>
        /// 把M4.Common.Enums.TradeType类型转换为ServerAdapter.API.FxServerOrder.OrderType 类型
        /// </summary>
        /// <param name="tradeType"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FxServerOrder.OrderType ConvertTradeTypeToFxOrderType(GALNOTIA.Common.Enums.TradeType tradeType)
        {
            // Normal, Unknown and any unlisted type are also sent as the server's Normal, which
            // reads back as Normal on a round trip.
            FxServerOrder.OrderType result = FxServerOrder.OrderType.Normal;

            // Example: Limit gives OrderType.Limit. OrderOCOEntry, which
            // ConvertFxOrderTypeToTradeType produces from LimitStop, has no case here and goes out
            // as Normal rather than LimitStop.
            switch (tradeType)
            {
                case GALNOTIA.Common.Enums.TradeType.Cancel:
                    result = FxServerOrder.OrderType.Cancel;
                    break;

                case GALNOTIA.Common.Enums.TradeType.Limit:
                    result = FxServerOrder.OrderType.Limit;
                    break;

                case GALNOTIA.Common.Enums.TradeType.Market:
                    result = FxServerOrder.OrderType.Normal;
                    break;

                case GALNOTIA.Common.Enums.TradeType.Stop:
                    result = FxServerOrder.OrderType.Stop;
                    break;
            }

            return result;
        }

        /// <summary>
        /// 把M4.Common.Enums.TradeType类型转换为FxServerClient.fxServerClient.OxOrderType 类型
        /// </summary>
        /// <param name="tradeType"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static fxServerClient.OxOrderType ConvertTradeTypeToOxOrderType(GALNOTIA.Common.Enums.TradeType tradeType)
        {
            // Only Limit and Stop change the default; Market, Normal, Cancel and Unknown all go
            // out as Market.
            fxServerClient.OxOrderType result = fxServerClient.OxOrderType.Market;

            // This converter targets the fxServerClient order types, not FxServerOrder.OrderType,
            // so its results differ from ConvertTradeTypeToFxOrderType for the same input.
            switch (tradeType)
            {
                case GALNOTIA.Common.Enums.TradeType.Limit:
                    result = fxServerClient.OxOrderType.Limit;
                    break;

                // Stop goes out as the client's StopLimit type, while
                // ConvertTradeTypeToFxOrderType keeps Stop as Stop.
                case GALNOTIA.Common.Enums.TradeType.Stop:
                    result = fxServerClient.OxOrderType.StopLimit;
                    break;
            }

            return result;
        }

        /// <summary>
        /// 把ixroRo.Contract.TradeStatus类型转换到M4.Common.Enums.BrokerTradeStatus类型
        /// </summary>
        /// <param name="tradeStatus"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static GALNOTIA.Common.Enums.BrokerTradeStatus ConvertTradeStatus(ixroRo.Contract.TradeStatus tradeStatus)
        {

            // The method returns straight from the switch with no fallback variable. MarketClosed
            // and Stopping both give TradeDisabled, so callers cannot tell them apart after
            // conversion. Any status not listed returns Unknown.
            switch (tradeStatus)
            {
                case ixroRo.Contract.TradeStatus.MarketClosed:
                case ixroRo.Contract.TradeStatus.Stopping:
                    return GALNOTIA.Common.Enums.BrokerTradeStatus.TradeDisabled;

                case ixroRo.Contract.TradeStatus.Tradeable:
                    return GALNOTIA.Common.Enums.BrokerTradeStatus.Ok;

                default:
                    return GALNOTIA.Common.Enums.BrokerTradeStatus.Unknown;
            }
        }

    }
}
