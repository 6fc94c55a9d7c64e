/*
 * Builds the information messages shown when an order or position changes state: entry, market,
 * rejected, cancelled and filled orders, opened and closed positions, and liquidation orders. Each
 * builder first calls SetCulture with the core's current culture. It then looks up the instrument
 * by symbol to derive price and lot format strings, and fills an ordered list of label/value pairs
 * that becomes the message's items. The cancelled and filled builders start from the entry-order
 * message and append rows to its list, so that list must stay appendable. Two builders touch
 * shared broker state: the position-closed builder consumes and removes a pendingOrders entry, and
 * the liquidation builder searches openPositions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FxServerAdapter;
using FxServerClient;
using GALNOTIA.Common;
using GALNOTIA.Common.Classes;
using GALNOTIA.Common.Log;
using GALNOTIA.IBroker;
using GALNOTIA.Interfaces.UserCode;
using zaldeMex.Languages;
using NLog;

using SystemMessage = GALNOTIA.Common.SystemMessage;
using Logger = GALNOTIA.Common.Log.Logger;
using Util = GALNOTIA.Common.Util;

namespace GALNOTIA.FxBroker
{
	public partial class FxBroker : GALNOTIA.IBroker.IBroker, IDisposable, GALNOTIA.Interfaces.IConnector
    {
		#region Working order messages

        /// <summary>
        /// Entry-order message. Rows come in a fixed order: contract, order type, side, lots, then
        /// an optional requested price and an optional server reference, then limit and stop
        /// prices. Lots are the requested amount divided by the contract size, so 250000 over
        /// 100000 shows as 2.5 in the lot format.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private SystemMessage BuildEntryOrderMessage(String title, FxServerOrder order)
        {
            // Trace entry records the title and both references, so this message can be matched to
            // the order in the log.
            Logger.Log(LogLevel.Trace, String.Format("FxBroker.PopStopEntryOrderOpenMessage ({0}, {1}, {2})", title, order.LiquidationRef, order.ServerOrderRef));
			// Called before any label or number is produced below, so the whole message is built
			// under one culture.
			this.SetCulture(core.CurrentCluture);

            // Information type is set here and on every builder in this region; none of them
            // produces a warning or error type.
            var message = new SystemMessage();
            message.MessageType = SystemMessage.Type.Information;
            message.Title = title;

            var messageItems = new List<KeyValuePair<String, String>>();

            var instrument = core.DataProvider.GetInstrumentBySymbol(order.Symbol);
            // Wraps the quote pattern for the instrument's digit count in a composite placeholder,
            // so every price row in this message uses the same precision.
            var priceFormat = "{0:" + GlobalHelper.GetQuoteFormat(instrument.Digits) + "}";
            // The lot pattern is derived from the instrument's incremental trade lot, so the
            // displayed lot precision follows the instrument's lot step.
            var lotFormat = "{0:" + Util.GetUpDownStringFormatForValue(instrument.IncrementalTradeLot) + "}";

            ////////////Contract
            messageItems.Add(new KeyValuePair<string, string>(Messages.CONTRACT, instrument.DisplayName));
            ////////////Deal type
            messageItems.Add(new KeyValuePair<string, string>(Messages.ORDER_TYPE, Messages.Entry_Order));
            ////////////Sell/Buy
            if (order.BuySell == FxServerOrder.BuySellType.B)
            {
                // Only B is shown as buy; every other side value falls to the sell branch.
                messageItems.Add(new KeyValuePair<string, string>(Messages.SELL_BUY, Messages.BUY));
            }
            else
            {
                messageItems.Add(new KeyValuePair<string, string>(Messages.SELL_BUY, Messages.SELL));
            }
            ///////////Lots
            messageItems.Add(new KeyValuePair<string, string>(Messages.LOTS, String.Format(lotFormat, order.request.RequestedAmount / (double)order.ContractSize)));

            /////////Requested Price
            if (order.request.RequestedPrice > 0)
            {
                // The requested-price row is omitted when the price is zero or negative, so the
                // number of rows varies between messages.
                messageItems.Add(new KeyValuePair<string, string>(Messages.REQUESTED_PRICE, String.Format(priceFormat, order.request.RequestedPrice)));
            }

            /////////Order ID
            if (!String.IsNullOrEmpty(order.ServerOrderRef))
            {
                // The server reference row is added only once the server has assigned a non-empty
                // reference.
                messageItems.Add(new KeyValuePair<string, string>(Messages.SERVER_ORDER_REF, order.ServerOrderRef));
            }

			// Unlike the requested price, the limit row is always present and shows "-" when no
			// OCO limit price is set, so readers always find a limit row.
			if (order.OcoLimitPrice > 0)
            {
                messageItems.Add(new KeyValuePair<string, string>(Messages.LIMIT_ORDER_PRICE, String.Format(priceFormat, order.OcoLimitPrice)));
            }
            else
            {
                messageItems.Add(new KeyValuePair<string, string>(Messages.LIMIT_ORDER_PRICE, "-"));
            }

			// Same rule as the limit row: the stop row is always present, with "-" standing in for
			// an unset OCO stop price.
			if (order.OcoStopPrice > 0)
            {
                messageItems.Add(new KeyValuePair<string, string>(Messages.STOP_ORDER_PRICE, String.Format(priceFormat, order.OcoStopPrice)));
            }
            else
            {
                messageItems.Add(new KeyValuePair<string, string>(Messages.STOP_ORDER_PRICE, "-"));
            }

            // A List is assigned here, and BuildCancelledOrderMessage and BuildOrderFilledMessage
            // rely on this when they call Add on the returned items.
            message.MessageItems = messageItems;

            return message;
        }

        /// <summary>
        /// Market-order message. It has the same rows and rules as the entry-order builder, but
        /// labels the second row as the deal type with the market-order text.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private SystemMessage BuildMarketOrderMessage(String title, FxServerOrder order)
        {
            // Trace entry with title and references, as in the entry builder.
            Logger.Log(LogLevel.Trace, String.Format("FxBroker.PopEntryOrderOpenMessage ({0}, {1}, {2})",title, order.LiquidationRef, order.ServerOrderRef));
			this.SetCulture(core.CurrentCluture);

            var message = new SystemMessage();
            message.MessageType = SystemMessage.Type.Information;
            message.Title = title;

            var messageItems = new List<KeyValuePair<String, String>>();

            // Instrument lookup is by symbol; its digits and lot step drive every formatted value
            // below.
            Instrument instrument = core.DataProvider.GetInstrumentBySymbol(order.Symbol);
            var priceFormat = "{0:" + GlobalHelper.GetQuoteFormat(instrument.Digits) + "}";
            var lotFormat = "{0:" + Util.GetUpDownStringFormatForValue(instrument.IncrementalTradeLot) + "}";

            ////////////Contract
            messageItems.Add(new KeyValuePair<string, string>(Messages.CONTRACT, instrument.DisplayName));
            ////////////Deal type
            messageItems.Add(new KeyValuePair<string, string>(Messages.DEAL_TYPE, Messages.Market_Order));
            ////////////Sell/Buy
            if (order.BuySell == FxServerOrder.BuySellType.B)
            {
                // B maps to buy, any other side value to sell.
                messageItems.Add(new KeyValuePair<string, string>(Messages.SELL_BUY, Messages.BUY));
            }
            else
            {
                messageItems.Add(new KeyValuePair<string, string>(Messages.SELL_BUY, Messages.SELL));
            }
            ///////////Lots
            messageItems.Add(new KeyValuePair<string, string>(Messages.LOTS, String.Format(lotFormat, order.request.RequestedAmount / (double)order.ContractSize)));

            /////////Requested Price
            if (order.request.RequestedPrice > 0)
            {
                // Requested price appears only when positive.
                messageItems.Add(new KeyValuePair<string, string>(Messages.REQUESTED_PRICE, String.Format(priceFormat, order.request.RequestedPrice)));
            }
            /////////Order ID
            if (!String.IsNullOrEmpty(order.ServerOrderRef))
            {
                // Server reference appears only when non-empty.
                messageItems.Add(new KeyValuePair<string, string>(Messages.SERVER_ORDER_REF, order.ServerOrderRef));
            }
            // The limit row is always present, with "-" when unset.
            if (order.OcoLimitPrice > 0)
            {
                messageItems.Add(new KeyValuePair<string, string>(Messages.LIMIT_ORDER_PRICE, String.Format(priceFormat, order.OcoLimitPrice)));
            }
            else
            {
                messageItems.Add(new KeyValuePair<string, string>(Messages.LIMIT_ORDER_PRICE, "-"));
            }
            // The stop row is always present, with "-" when unset.
            if (order.OcoStopPrice > 0)
            {
                messageItems.Add(new KeyValuePair<string, string>(Messages.STOP_ORDER_PRICE, String.Format(priceFormat, order.OcoStopPrice)));
            }
            else
            {
                messageItems.Add(new KeyValuePair<string, string>(Messages.STOP_ORDER_PRICE, "-"));
            }

            // Items are assigned as a fresh List for this message.
            message.MessageItems = messageItems;

            return message;
        }

        /// <summary>
        /// Cancelled-order message. It reuses the full entry-order row set and then appends the
        /// cancel time and cancel reason at the end.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private SystemMessage BuildCancelledOrderMessage(String title, FxServerOrder order)
        {
			this.SetCulture(core.CurrentCluture);

            // Starts from the entry message, which sets culture, title and type itself, so only
            // the two cancel rows are added here.
            SystemMessage message = BuildEntryOrderMessage(title, order);
            // Reject reason and comment are joined with no separator and trimmed. String
            // concatenation treats a null part as empty, so "Expired " plus null gives "Expired".
            var great = (order.RejectReason+order.Comment).Trim();
            // Month and day have no leading zero and the hour is on a 24-hour clock.
            message.MessageItems.Add(new KeyValuePair<string, string>(Messages.CANCEL_TIME, order.CancellationDate.ToString("yyyy-M-d HH:mm:ss")));
            message.MessageItems.Add(new KeyValuePair<string, string>(Messages.CANCEL_REASON, great));

            return message;
        }

        /// <summary>
        /// Opened-position message. Side and lots come from the position, and the limit and stop
        /// rows come from working orders whose liquidation reference points back to this position.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private SystemMessage BuildOpenPositionMessage(String title, FxServerPosition position)
        {
			this.SetCulture(core.CurrentCluture);
            SystemMessage message = new SystemMessage();
            message.MessageType = SystemMessage.Type.Information;
            message.Title = title;

            var messageItems = new List<KeyValuePair<String, String>>();

			Instrument instrument = core.DataProvider.GetInstrumentBySymbol(position.Symbol);
            var priceFormat = "{0:" + GlobalHelper.GetQuoteFormat(instrument.Digits) + "}";
            var lotFormat = "{0:" + Util.GetUpDownStringFormatForValue(instrument.IncrementalTradeLot) + "}";

            //////
            messageItems.Add(new KeyValuePair<string, string>(Messages.CONTRACT, instrument.DisplayName));
            ////////////Deal type
            messageItems.Add(new KeyValuePair<string, string>(Messages.DEAL_TYPE, MessageHelper.GetNewPositionRemark(position.NewPoistionRemark, core.CurrentCluture)));
            ////////////Sell/Buy
            if (position.BuySell == FxServerOrder.BuySellType.B)
            {
                // B maps to buy, any other side value to sell.
                messageItems.Add(new KeyValuePair<string, string>(Messages.SELL_BUY, Messages.BUY));
            }
            else
            {
                messageItems.Add(new KeyValuePair<string, string>(Messages.SELL_BUY, Messages.SELL));
            }
            ///////////Lots
            messageItems.Add(new KeyValuePair<string, string>(Messages.LOTS, String.Format(lotFormat, (decimal)(double)position.Amount / instrument.ContractSize)));

			//////////Execution Price
            messageItems.Add(new KeyValuePair<string, string>(Messages.EXECUTION_PRICE, String.Format(priceFormat, position.Price)));

			/////////Transaction ID
            messageItems.Add(new KeyValuePair<string, string>(Messages.TRANSACTION_REF, position.ServerPositionRef));

            // Orders attached to a position carry its server reference plus "|TBD" as their
            // liquidation reference. BuildLiquidationOrderMessage splits on the same pipe to
            // recover the position reference.
            string liqRef = position.ServerPositionRef + "|TBD";
            // Matches buy-side limit orders with that liquidation reference. Where is lazy, so
            // OrdersNew is enumerated only when FirstOrDefault runs below.
            var orderlimit = core.Broker.OrdersNew.Where(((order)=> {
                return order.BuySell == GALNOTIA.Common.Enums.TradeSide.Buy
                    && order.OrderType == GALNOTIA.Common.Enums.TradeType.Limit
                    && order.LiquidationRef == liqRef;
            }));
            // Same filter, but for buy-side stop orders.
            var orderstop = core.Broker.OrdersNew.Where(((order) => {
                return order.BuySell == GALNOTIA.Common.Enums.TradeSide.Buy
                    && order.OrderType == GALNOTIA.Common.Enums.TradeType.Stop
                    && order.LiquidationRef == liqRef;
            }));
            // FirstOrDefault takes the first match or null, so when several orders match, only the
            // first is shown.
            var OrderLimitOld = orderlimit.FirstOrDefault();
            var OrderStopOld = orderstop.FirstOrDefault();

            // Unlike the order builders, there is no "-" placeholder here: the limit and stop rows
            // are simply absent when no matching order exists.
            if (OrderLimitOld != null)
            {
                messageItems.Add(new KeyValuePair<string, string>(Messages.LIMIT_ORDER_PRICE, String.Format(priceFormat, OrderLimitOld.Price)));
            }
            if (OrderStopOld != null)
            {
                messageItems.Add(new KeyValuePair<string, string>(Messages.STOP_ORDER_PRICE, String.Format(priceFormat, OrderStopOld.Price)));
            }

            message.MessageItems = messageItems;


            return message;
        }

        /// <summary>
        /// Filled-order message. It takes the entry-order rows and appends the new position
        /// reference, execution price and execution time, all taken from the first deal.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private SystemMessage BuildOrderFilledMessage(String title, FxServerOrder order)
        {
			this.SetCulture(core.CurrentCluture);

            // The entry message supplies the base rows. The three rows below require deals to hold
            // at least one element, or indexing it throws.
            SystemMessage message = BuildEntryOrderMessage(title, order);

            message.MessageItems.Add(new KeyValuePair<string, string>(Messages.NEW_POSITION_REF, order.deals[0].DealRef));
			// Uses a fixed pattern of up to five decimals rather than the instrument's quote
			// format: 1.23450 shows as "1.2345", and zero shows as an empty string.
			message.MessageItems.Add(new KeyValuePair<string, string>(Messages.EXECUTION_PRICE, String.Format("{0:#.#####}", order.deals[0].DealPrice)));
			message.MessageItems.Add(new KeyValuePair<string, string>(Messages.NEW_POSITION_ExecutionTime, order.deals[0].time.ToString("yyyy-M-d HH:mm:ss")));

            return message;
        }

        /// <summary>
        /// Position-closed message. It shows the liquidation side, lots, price and the opposite
        /// open reference, then profit/loss, time and any remark saved for the liquidation deal.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private SystemMessage BuildPositionClosedMessage(String title, FxServerPosition position)
        {
			this.SetCulture(core.CurrentCluture);
            SystemMessage message = new SystemMessage();

            // The remark stays empty unless a pending order was recorded under this liquidation
            // deal reference.
            var stringBuilder = String.Empty;
            // The pending entry is read and then removed, so a second close message for the same
            // deal reference gets an empty remark.
            if (pendingOrders.ContainsKey(position.LiquidationDealRef))
            {
                stringBuilder = pendingOrders[position.LiquidationDealRef].DealRemark;
                pendingOrders.Remove(position.LiquidationDealRef);
            }

            message.MessageType = SystemMessage.Type.Information;
            message.Title = title;

            Instrument instrument = core.DataProvider.GetInstrumentBySymbol(position.Symbol);
            var priceFormat = "{0:" + GlobalHelper.GetQuoteFormat(instrument.Digits) + "}";
			var lotFormat = "{0:" + Util.GetUpDownStringFormatForValue(instrument.IncrementalTradeLot) + "}";

            IList<KeyValuePair<String, String>> messageItems = new List<KeyValuePair<String, String>>();
            //Contract
            messageItems.Add(new KeyValuePair<string, string>(Messages.CONTRACT, instrument.DisplayName));

            // The liquidation type text comes from the position's liquidation remark via the
            // helper.
            messageItems.Add(new KeyValuePair<string, string>(Messages.LIQUIDATION_TYPE, MessageHelper.GetLiquidationRemark(position.LiquidationRemark, core.CurrentCluture)));

            // The side is chosen by which reference the liquidation deal matches. A match on the
            // buy reference shows buy, with the sell reference as the open position, and otherwise
            // the reverse.
            if (position.LiquidationDealRef == position.BuyRefNum)
            {
                messageItems.Add(new KeyValuePair<string, string>(Messages.SELL_BUY, Messages.BUY));
                // LiquidationAmount is text. Decimal.Parse throws on null or non-numeric input,
                // and "200000" over a 100000 contract size shows 2.
                messageItems.Add(new KeyValuePair<string, string>(Messages.LOTS, String.Format(lotFormat, Decimal.Parse(position.LiquidationAmount) / instrument.ContractSize)));
                messageItems.Add(new KeyValuePair<string, string>(Messages.EXECUTION_PRICE, String.Format(priceFormat, position.BuyPositionExecutedPrice)));
                messageItems.Add(new KeyValuePair<string, string>(Messages.OPEN_POSITION_REF, position.SellRefNum));
                messageItems.Add(new KeyValuePair<string, string>(Messages.TRANSACTION_REF, position.LiquidationDealRef));
            }
            else
            {
                messageItems.Add(new KeyValuePair<string, string>(Messages.SELL_BUY, Messages.SELL));
                messageItems.Add(new KeyValuePair<string, string>(Messages.LOTS, String.Format(lotFormat, Decimal.Parse(position.LiquidationAmount) / instrument.ContractSize)));
                // The sell branch takes the sell-side executed price, mirroring the buy branch.
                messageItems.Add(new KeyValuePair<string, string>(Messages.EXECUTION_PRICE, String.Format(priceFormat, position.SellPositionExecutedPrice)));
                messageItems.Add(new KeyValuePair<string, string>(Messages.OPEN_POSITION_REF, position.BuyRefNum));
                messageItems.Add(new KeyValuePair<string, string>(Messages.TRANSACTION_REF, position.LiquidationDealRef));
            }

            // Profit/loss uses the same up-to-five-decimals pattern, keeps its sign, and shows an
            // empty string for exactly zero.
            messageItems.Add(new KeyValuePair<string, string>(Messages.PROFIT_LOSS, String.Format("{0:#.#####}", position.ProfitAndLoss)));
            messageItems.Add(new KeyValuePair<string, string>(Messages.LIQUIDATION_TIME, position.ExecutionDate.ToString("yyyy-M-d HH:mm:ss")));
            // The remark row is always present, even when empty.
            messageItems.Add(new KeyValuePair<string, string>(Messages.Remark, stringBuilder));


            message.MessageItems = messageItems;
            return message;
        }

        /// <summary>
        /// Liquidation-order message. It recovers the closed position's reference from the order's
        /// liquidation reference, shows that position's lots and open price when found, and adds
        /// limit, stop and liquidate-lot rows.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private SystemMessage BuildLiquidationOrderMessage(String title, FxServerOrder order)
        {
            Position openPositionOld;
            decimal openPrice , liqLotSize , requested;

			this.SetCulture(core.CurrentCluture);
            openPositionOld = null;
            String liqPositRef = "";

            // IndexOf greater than zero needs a pipe after at least one character, so "P123|TBD"
            // yields "P123". Without a pipe, or with a leading one, the reference stays empty and
            // the lookup below searches for an empty reference.
            if (order.LiquidationRef.IndexOf('|') > 0)
            {
                String[] array = order.LiquidationRef.Split('|');
                liqPositRef = array[0];
            }


            // First open position whose server reference matches, or null when none does.
            openPositionOld = openPositions.Where((position) => position.ServerPositionRef == liqPositRef).FirstOrDefault();
            openPrice = 0;
            liqLotSize = 0;
            // Open price and lot size stay zero when the position is not found, though those rows
            // are then skipped anyway.
            if (openPositionOld != null)
            {
                openPrice = openPositionOld.OpenPrice;
                liqLotSize = (decimal)openPositionOld.Lot;
            }

            requested = 0;
            // A lot is computed only for partial liquidation by limit or stop. Full or market
            // liquidation leaves requested at zero, which still prints in the lot format.
            if (order.request.RequestedAmount > 0) // if not full-liquidation
            {
                if (order.OcoLimitPrice > 0 || order.OcoStopPrice > 0)// liquidating by limit/stop
                {
                    requested = (decimal)(order.request.RequestedAmount / order.ContractSize);
                }
            }
            SystemMessage message = new SystemMessage();
            message.MessageType = SystemMessage.Type.Information;
            message.Title = title;
            IList<KeyValuePair<String, String>> messageItems = new List<KeyValuePair<String, String>>();

            Instrument instrument = core.DataProvider.GetInstrumentBySymbol(order.Symbol);
            var liquidationOrderType = Messages.LIQUIDATION_ORDER;
            var priceFormat = "{0:" + GlobalHelper.GetQuoteFormat(instrument.Digits) + "}";
			var lotFormat = "{0:" + Util.GetUpDownStringFormatForValue(instrument.IncrementalTradeLot) + "}";

            //////
            messageItems.Add(new KeyValuePair<string, string>(Messages.CONTRACT, instrument.DisplayName));
            messageItems.Add(new KeyValuePair<string, string>(Messages.ORDER_TYPE, liquidationOrderType));
            // Position rows appear only when the open position was found.
            if (openPositionOld != null)
            {
                messageItems.Add(new KeyValuePair<string, string>(Messages.OPEN_POSITION_REF, liqPositRef));
                ////////////Sell/Buy
                if (order.BuySell == FxServerOrder.BuySellType.S)
                {
                    // The side is inverted: an S order is shown as BUY and any other as SELL, the
                    // reverse of the other order builders.
                    messageItems.Add(new KeyValuePair<string, string>(Messages.SELL_BUY, Messages.BUY));
                }
                else
                {
                    messageItems.Add(new KeyValuePair<string, string>(Messages.SELL_BUY, Messages.SELL));
                }
                ///////////Lots
                messageItems.Add(new KeyValuePair<string, string>(Messages.LOTS, String.Format(lotFormat, liqLotSize)));
                /////////Requested Price
                messageItems.Add(new KeyValuePair<string, string>(Messages.REQUESTED_PRICE, String.Format(priceFormat, openPrice)));
            }
            else
            {
                // When the position is missing, the event is logged at Info and the message goes
                // out without the reference, side, lots and price rows.
                GALNOTIA.Common.Log.Logger.Log(LogLevel.Info, "Cannot locate position by PositionRef=" + liqPositRef);
            }

            /////////Limit Price
            if (order.OcoLimitPrice > 0)
            {
                messageItems.Add(new KeyValuePair<string, string>(Messages.LIMIT_ORDER_PRICE, String.Format(priceFormat, order.OcoLimitPrice)));
            }
            else
            {
                // Limit row uses "-" when no OCO limit price is set.
                messageItems.Add(new KeyValuePair<string, string>(Messages.LIMIT_ORDER_PRICE, "-"));
            }
            /////////Stop Price
            if (order.OcoStopPrice > 0)
            {
                messageItems.Add(new KeyValuePair<string, string>(Messages.STOP_ORDER_PRICE, String.Format(priceFormat, order.OcoStopPrice)));
            }
            else
            {
                // Stop row uses "-" when no OCO stop price is set.
                messageItems.Add(new KeyValuePair<string, string>(Messages.STOP_ORDER_PRICE, "-"));
            }
            /////////Liquidate lot
            messageItems.Add(new KeyValuePair<string, string>(Messages.LIQUIDATE_LOT, String.Format(lotFormat, requested)));

            message.MessageItems = messageItems;
            return message;
        }

        /// <summary>
        /// Rejected-order message. It has the same rows as the market-order builder, including the
        /// market deal-type text, plus a trailing reason row.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private SystemMessage BuildRejectedOrderMessage(String title, FxServerOrder order)
        {
            // Trace entry with title and references.
            Logger.Log(LogLevel.Trace, String.Format("FxBroker.PopOrderRejectedMessage ({0}, {1}, {2})", title, order.LiquidationRef, order.ServerOrderRef));
            var message = new SystemMessage();
			// Culture is set after the message object is created but before any label or number is
			// produced.
			this.SetCulture(core.CurrentCluture);
            message.MessageType = SystemMessage.Type.Information;
            message.Title = title;

            var messageItems = new List<KeyValuePair<String, String>>();

            var instrument = core.DataProvider.GetInstrumentBySymbol(order.Symbol);
            var priceFormat = "{0:" + GlobalHelper.GetQuoteFormat(instrument.Digits) + "}";
			var lotFormat = "{0:" + Util.GetUpDownStringFormatForValue(instrument.IncrementalTradeLot) + "}";

            ////////////Contract
            messageItems.Add(new KeyValuePair<string, string>(Messages.CONTRACT, instrument.DisplayName));
            ////////////Deal type
            messageItems.Add(new KeyValuePair<string, string>(Messages.DEAL_TYPE, Messages.Market_Order));
            ////////////Sell/Buy
            if (order.BuySell == FxServerOrder.BuySellType.B)
            {
                // B maps to buy, any other side value to sell.
                messageItems.Add(new KeyValuePair<string, string>(Messages.SELL_BUY, Messages.BUY));
            }
            else
            {
                messageItems.Add(new KeyValuePair<string, string>(Messages.SELL_BUY, Messages.SELL));
            }
            ///////////Lots
            messageItems.Add(new KeyValuePair<string, string>(Messages.LOTS, String.Format(lotFormat, order.request.RequestedAmount / (double)order.ContractSize)));

            /////////Requested Price
			if (order.request.RequestedPrice > 0)
			{
				// Requested price appears only when positive.
				messageItems.Add(new KeyValuePair<string, string>(Messages.REQUESTED_PRICE, String.Format(priceFormat, order.request.RequestedPrice)));
			}
            /////////Order ID
            if (!String.IsNullOrEmpty(order.ServerOrderRef))
            {
                // Server reference appears only when non-empty.
                messageItems.Add(new KeyValuePair<string, string>(Messages.SERVER_ORDER_REF, order.ServerOrderRef));
            }
            if (order.OcoLimitPrice > 0)
            {
                messageItems.Add(new KeyValuePair<string, string>(Messages.LIMIT_ORDER_PRICE, String.Format(priceFormat, order.OcoLimitPrice)));
            }
            else
            {
                // Limit row uses "-" when unset.
                messageItems.Add(new KeyValuePair<string, string>(Messages.LIMIT_ORDER_PRICE, "-"));
            }
            if (order.OcoStopPrice > 0)
            {
                messageItems.Add(new KeyValuePair<string, string>(Messages.STOP_ORDER_PRICE, String.Format(priceFormat, order.OcoStopPrice)));
            }
            else
            {
                // Stop row uses "-" when unset.
                messageItems.Add(new KeyValuePair<string, string>(Messages.STOP_ORDER_PRICE, "-"));
            }
            // Trim is called directly on RejectReason, so it must be non-null here, unlike the
            // cancelled builder, which concatenates first.
            messageItems.Add(new KeyValuePair<string, string>(Messages.Reason, order.RejectReason.Trim()));

            message.MessageItems = messageItems;

            return message;
        }

		#endregion Working order messages
	}
}
