using System;
using System.Collections.Generic;
using GALNOTIA.Common.Enums;

namespace GALNOTIA.Common.Classes
{
    /// <summary>
    /// An order as the client handles it; server orders are turned into it by ConvertToOrder.
    /// </summary>
    [Serializable]
    public class Order
    {
        /// <summary>
        /// Refs start empty rather than null and OCORefs as an empty list, so OCORef gives null
        /// until a ref is added.
        /// </summary>
        public Order()
        {
            OCORefs = new List<string>();
            ServerOrderRef = string.Empty;
            LiquidationRef = string.Empty;
            // ConvertToOrder overwrites this with the server's value, and orders built elsewhere
            // keep -1 unless it is set.
            TrailingStopPips = -1;
            AutoCancelOrder = string.Empty;
        }

        public string Symbol { get; set; }
        public string ContractName { get; set; }
        public decimal ContractSize { get; set; }
        public string ServerOrderRef { get; set; }
        public string LiquidationRef { get; set; }
        public List<string> OCORefs { get; set; }

        /// <summary>
        /// ConvertToOrder fills OrderType and Type, and BuySell and Side below, with the same
        /// value. PlaceMarketOrder sets only OrderType and BuySell, so the pairs can differ.
        /// </summary>
        public TradeType OrderType { get; set; }
        public TradeType Type { get; set; }
        public TradeSide BuySell { get; set; }
        public TradeSide Side { get; set; }
        public OrderStatus Status { get; set; }
        public TimeInForce GoodTill { get; set; }
        public TimeInForce OcoLimitGoodTill { get; set; }
        public TimeInForce OcoStopGoodTill { get; set; }

        public decimal Quantity { get; set; }
        public decimal Price { get; set; }
        public decimal CurrentPrice { get; set; }
        public decimal OcoLimitPrice { get; set; }
        public decimal OcoStopPrice { get; set; }
        public decimal StopLoss { get; set; }
        public decimal TakeProfit { get; set; }

        public int Slippage { get; set; }
        public int TrailingStopPips { get; set; }
        public string PriceTag { get; set; }
        public string QuoteID { get; set; }
        public bool isUnrestrictedMarket { get; set; }
        public string AutoCancelOrder { get; set; }
        public string Comment { get; set; }
        public string RejectReason { get; set; }
        public DateTime CancellationDate { get; set; }

        public string OrderID { get; set; }
        public string LiquidationMethod { get; set; }
        public decimal RequestedLot { get; set; }
        public bool BSD { get; set; }
        public int SLOrderPips { get; set; }
        public int TPOrderPips { get; set; }
        public DateTime ExpirationDate { get; set; }
        public DateTime DealTime { get; set; }

        /// <summary>
        /// Trade record fields of the orders report.
        /// </summary>
        public DateTime OpenDate { get; set; }
        public decimal OpenPrice { get; set; }
        public DateTime CloseDate { get; set; }
        public decimal ClosePrice { get; set; }
        public decimal TradeCommission { get; set; }
        public decimal AgentCommission { get; set; }
        public decimal Swap { get; set; }
        public decimal Profit { get; set; }

        /// <summary>
        /// The server reference left-padded with zeros to width 10, so text order is numeric order
        /// (as Position.SortedPositionRef).
        /// </summary>
        public string SortedOrderRef
        {
            // E.g. "123" gives "0000000123" and null gives ten zeros. PadLeft never shortens, so a
            // ref over 10 characters stays as it is and numeric order holds only up to that width.
            get { return (ServerOrderRef ?? string.Empty).PadLeft(10, '0'); }
        }

        /// <summary>
        /// The order linked with this one (one-cancels-other), if any.
        /// </summary>
        public string OCORef
        {
            // Only the first ref is given; any further refs in the list are not seen here.
            get { return OCORefs != null && OCORefs.Count > 0 ? OCORefs[0] : null; }
        }

        /// <summary>
        /// True while the order still works at the server: sent, taken up, received or partly dealt.
        /// </summary>
        public bool IsActiveTrade()
        {
            // Any other status counts as no longer active.
            return Status == OrderStatus.Pending || Status == OrderStatus.TakeUp || Status == OrderStatus.Received || Status == OrderStatus.PartialDeal;
        }

        /// <summary>
        /// Builds the client order from a server order: the requested amount and price become
        /// Quantity and Price, and the server enums are converted to the client ones.
        /// </summary>
        public static Order ConvertToOrder(FxServerAdapter.FxServerOrder fxOrder)
        {
            // fxOrder.request must not be null, since amount, price, tag, id and time are read
            // from it.
            TradeSide side = EnumConversionHelper.ConvertBuySellTypeToTradeSide(fxOrder.BuySell);
            TradeType type = EnumConversionHelper.ConvertFxOrderTypeToTradeType(fxOrder.Order_Type);
            // OCORefs is copied into a new list, so later changes to the server order's list don't
            // show here, and a null list gives an empty one. RequestedLot is amount over contract
            // size, e.g. 250000 / 100000 = 2.5, and 0 when the size is 0. With deals, OpenDate is
            // the first deal's time and DealTime the last one's; with none, both are the request
            // time.
            return new Order
            {
                Symbol = fxOrder.Symbol,
                ContractName = fxOrder.ContractName,
                ContractSize = (decimal)fxOrder.ContractSize,
                ServerOrderRef = fxOrder.ServerOrderRef,
                LiquidationRef = fxOrder.LiquidationRef,
                OCORefs = new List<string>(fxOrder.OCORefs ?? new List<string>()),
                OrderType = type,
                Type = type,
                BuySell = side,
                Side = side,
                Status = EnumConversionHelper.ConvertFxOrderStatusToOrderStatus(fxOrder.status),
                GoodTill = EnumConversionHelper.ConvertGoodTillToTimeInForce(fxOrder.GoodTill),
                OcoLimitGoodTill = EnumConversionHelper.ConvertGoodTillToTimeInForce(fxOrder.OcoLimitGoodTill),
                OcoStopGoodTill = EnumConversionHelper.ConvertGoodTillToTimeInForce(fxOrder.OcoStopGoodTill),
                Quantity = (decimal)fxOrder.request.RequestedAmount,
                Price = (decimal)fxOrder.request.RequestedPrice,
                CurrentPrice = (decimal)fxOrder.CurrentPrice,
                OcoLimitPrice = (decimal)fxOrder.OcoLimitPrice,
                OcoStopPrice = (decimal)fxOrder.OcoStopPrice,
                Slippage = fxOrder.Slippage,
                TrailingStopPips = fxOrder.TrailingStopPips,
                PriceTag = fxOrder.request.PriceTag,
                QuoteID = fxOrder.request.QuoteID,
                AutoCancelOrder = fxOrder.AutoCancelOrder,
                Comment = fxOrder.Comment,
                RejectReason = fxOrder.RejectReason,
                CancellationDate = fxOrder.CancellationDate,
                OrderID = fxOrder.OrderID,
                LiquidationMethod = fxOrder.LiquidationMethod,
                RequestedLot = fxOrder.ContractSize != 0 ? (decimal)(fxOrder.request.RequestedAmount / fxOrder.ContractSize) : 0,
                DealTime = fxOrder.deals != null && fxOrder.deals.Count > 0 ? fxOrder.deals[fxOrder.deals.Count - 1].time : fxOrder.request.time,
                OpenDate = fxOrder.deals != null && fxOrder.deals.Count > 0 ? fxOrder.deals[0].time : fxOrder.request.time,
                OpenPrice = (decimal)fxOrder.ExecutionPrice
            };
        }
    }
}
