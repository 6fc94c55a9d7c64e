/*
 * Turns server replies and price alerts into localized confirmation dialogs, and adds small broker
 * helpers: instrument lookups, stop and price-side checks, bar conversion and event raising.
 * CreateDealMessage and CreateOrderMessage follow the same path. Each picks a dialog title from
 * the reply's ActionType and Result, then resolves the instrument from the reply's contract. It
 * then builds price and lot formats from that instrument's digits and lot increment, and appends
 * ordered key/value rows to a SystemMessage. CreatePriceAlertMessage adds the current market quote
 * instead. Every builder returns null when the reply is not recognised or the contract has no
 * instrument, so callers must null-check before showing anything.
 */
#region Using Directives

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using FxServerAdapter;
using FxServerClient;
using FxServerClient.Enums;
using GALNOTIA.Common;
using GALNOTIA.Common.Algo.Classes;
using GALNOTIA.Common.Classes;
using GALNOTIA.Common.Common;
using GALNOTIA.Common.Common.MessageAdapter;
using GALNOTIA.Common.Enums;
using GALNOTIA.Common.Extensions;
using GALNOTIA.DataServer;
using GALNOTIA.DataServer.CommonObjects;
using GALNOTIA.FxBroker.AutoMapper;
using GALNOTIA.FxBroker.Extensions.Interface;
using GALNOTIA.FxBroker.Security;
using GALNOTIA.IBroker;
using GALNOTIA.Interfaces;
using GALNOTIA.Interfaces.UserCode;
using Instrument = GALNOTIA.Common.Classes.Instrument;
using Quote = GALNOTIA.Common.Classes.Quote;
using Bar = GALNOTIA.DataServer.CommonObjects.Bar;
using TradeType = GALNOTIA.Common.Enums.TradeType;
using Util = GALNOTIA.Common.Util;
using Messages = zaldeMex.Languages.Messages;
using zaldeMex.Chart;
using zaldeMex.Languages;
using zaldeMex.Settings;
using ixroRo;
using NLog;

#endregion

namespace GALNOTIA.FxBroker
{
  public partial class FxBroker : GALNOTIA.IBroker.IBroker, IDisposable, IConnector
  {
    #region Static Methods

    /// <summary>
    /// Any exception thrown by the data provider is swallowed and turned into null, so a failed
    /// lookup and a missing symbol look the same to the caller.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private Instrument GetInstrumentFromSymbol(string symbol)
    {
      try
      {
        return core.DataProvider.GetInstrumentBySymbol(symbol);
      }
      catch (Exception)
      {
        return null;
      }
    }

    /// <summary>
    /// Used by all three message builders. A null from here, whether the contract is unknown or the
    /// provider threw, makes each builder log and return null, so no dialog is produced.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private Instrument FindInstrumentByContract(string contract)
    {
      try
      {
        return core.DataProvider.GetInstrumentByContract(contract);
      }
      catch (Exception)
      {
        return null;
      }
    }

    /// <summary>
    /// Builds a bare instrument that uses the chart instrument's name as symbol, contract and
    /// display name, and stamps it with the current TradeDate. Every other property keeps its
    /// default, so digits, contract size and lot settings are not carried over.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private Instrument ToInstrument(zaldeMex.Chart.Instrument instrument)
    {
      return new Instrument { Symbol = instrument.Name, ContractName = instrument.Name, DisplayName = instrument.Name, TradeDateofQuote = TradeDate };
    }

    /// <summary>
    /// Determines whether the take profit and stop loss of the specified order lie on the valid side of the quote.
    /// </summary>
    /// <param name="order">The order details.</param>
    /// <param name="quote">The qoute.</param>
    /// <returns>
    ///   <c>true</c> if the order's stops are valid for the quote; otherwise, <c>false</c>.
    /// </returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private bool IsWithinStops(Order order, Quote quote)
    {
      // A zero or negative take profit or stop loss counts as not set and never fails the check.
      // For a buy, TP must be strictly above the ask and SL strictly below the bid. Example with
      // bid 1.1000 and ask 1.1002: TP 1.1002 fails because it is not above the ask; SL 1.0990 with
      // TP 1.1010 passes.
      if (order.Side == TradeSide.Buy)
      {
        // OK to add if the stoploss and take profit values are zero (not set)
        if ((order.TakeProfit > 0 && order.TakeProfit <= quote.AskPrice) || (order.StopLoss > 0 && order.StopLoss >= quote.BidPrice))
        {
          return false;
        }
      }
      else
      {
        // OK to add if the stoploss and take profit values are zero (not set)
        if ((order.TakeProfit > 0 && order.TakeProfit >= quote.BidPrice) || (order.StopLoss > 0 && order.StopLoss <= quote.AskPrice))
        {
          return false;
        }
      }

      return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private bool IsOrderTriggered(Order order, Quote quote)
    {
      // Returns true only when the order price lies strictly on one side of the quote. For a
      // limit, a buy must be below the bid and a sell above the ask. Example with bid 1.1000: a
      // limit buy at 1.0990 gives true, and one at 1.1000 gives false. Equality always yields
      // false.
      if (order.Type == TradeType.Limit)
      {
        if (order.Side == TradeSide.Buy && order.Price >= quote.BidPrice)
        {
          return false;
        }
        if (order.Side == TradeSide.Sell && order.Price <= quote.AskPrice)
        {
          return false;
        }
      }
      else
      {
        // Every non-limit type uses the opposite test: a buy must be strictly above the ask and a
        // sell strictly below the bid. A side other than Buy or Sell passes straight through to
        // true.
        if (order.Side == TradeSide.Buy && order.Price <= quote.AskPrice)
        {
          return false;
        }
        if (order.Side == TradeSide.Sell && order.Price >= quote.BidPrice)
        {
          return false;
        }
      }

      return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static Bar ToBar(BarData data)
    {
      // Close is taken from the bar's Last value and Date from its local time. Volume is always
      // zero, so anything summing volume over these bars gets nothing.
      var tmpBar = new Bar
                     {
                       Date = data.LocalTime,
                       Close = data.Last,
                       Open = data.Open,
                       High = data.High,
                       Low = data.Low,
                       Volume = 0
                     };

      return tmpBar;
    }
    #endregion

    #region Public Events

    #region IBroker

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected virtual void OnAccountUpdate()
    {
        // Copying the delegate to a local before the null check means a handler removed on another
        // thread between check and call cannot cause a null reference.
        EventHandler handler = accountUpdateHandler;
        if (handler != null)
        {
            handler(this, EventArgs.Empty);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected virtual void OnOrderUpdate(OrderUpdateEventArgs e)
    {
        // Same local-copy pattern as OnAccountUpdate, so the check and the invoke see the same
        // delegate.
        EventHandler<OrderUpdateEventArgs> handler = orderUpdateHandler;
        if (handler != null)
        {
            handler(this, e);
        }
    }

    #endregion

    #endregion

    [MethodImpl(MethodImplOptions.NoInlining)]
    private string GetOrderTypeText(ServerReplyOrderType orderType)
    {
      // Maps each known reply order type to its localized label. Any other value falls back to the
      // enum name, so a new server type still shows something readable.
      switch (orderType)
      {
        case ServerReplyOrderType.NewEntry:
          return Messages.Entry_Order;
        case ServerReplyOrderType.NewLimit:
          return Messages.Limit_Profit_Order;
        case ServerReplyOrderType.NewLiquidation:
          return Messages.LIQUIDATION_ORDER;
        case ServerReplyOrderType.NewMarketLiquidation:
          return Messages.Market_Liquidation;
        case ServerReplyOrderType.NewMarket:
          return Messages.Market_Order;
        case ServerReplyOrderType.NewStop:
          return Messages.Stop_Loss_Order;
      }

      return orderType.ToString();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private string GetBuySellText(ServerReplyBuySell buySellStr)
    {
      // Only Buy and Sell are localized; any other value is shown by its enum name.
      switch (buySellStr)
      {
        case ServerReplyBuySell.Buy:
          return Messages.BUY;
        case ServerReplyBuySell.Sell:
          return Messages.SELL;
      }

      return buySellStr.ToString();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private string GetLiquidationTypeText(ServerReplyLiquidationType orderType)
    {
      // Liquidation and Market map to the market-liquidation and market-order labels, while Limit
      // and Stop reuse the profit and stop-loss order labels from GetOrderTypeText.
      switch (orderType)
      {
        case ServerReplyLiquidationType.Liquidation:
          return Messages.Market_Liquidation;
        case ServerReplyLiquidationType.Market:
          return Messages.Market_Order;
        case ServerReplyLiquidationType.Limit:
          return Messages.Limit_Profit_Order;
        case ServerReplyLiquidationType.Stop:
          return Messages.Stop_Loss_Order;
      }

      return orderType.ToString();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private SystemMessage CreateDealMessage(ServerReplyMessage serverReply)
    {
      logger.Log(LogLevel.Trace, "Building back confirmation operations messages...");
      // Only plain new-order replies produce a deal dialog. Entry-order actions have their own
      // builder, CreateOrderMessage.
      if (serverReply.ActionType != ServerReplyActionType.NewOrder)
      {
        return null;
      }

      var retValue = new SystemMessage();
      retValue.MessageType = SystemMessage.Type.Confirmation;
      var messages = new List<KeyValuePair<string, string>>();

      // The result picks the title: received, rejected or accepted. Any other result is logged and
      // returns null before the instrument lookup.
      switch (serverReply.Result)
      {
        case ServerReplyResult.ServerReceivedOrder:
          retValue.Title = Messages.DEAL_RECEIVED_DIALOG_TITLE;
          break;
        case ServerReplyResult.ServerRejectedOrder:
          retValue.Title = Messages.DEAL_RJECTED_DIALOG_TITLE;
          break;
        case ServerReplyResult.ServerProcessedOrder:
          retValue.Title = Messages.DEAL_ACCEPTED_DIALOG_TITLE;
          break;
        default:
          logger.Log(LogLevel.Info, "Message not parsed. Result: " + serverReply.Result);
          return null;
      }

      // The instrument supplies the display name, price digits, lot increment and contract size
      // used for every row that follows, so without it no row can be formatted.
      var instrumentFIX = FindInstrumentByContract(serverReply.Contract);
      if (instrumentFIX == null)
      {
        logger.Log(LogLevel.Info, "Responsed instrument is not found. Contract: " + serverReply.Contract);
        return null;
      }

      // Composite format strings are built once from instrument settings, so every price shows at
      // the instrument's precision and lots at its lot-step precision.
      var priceFormat = "{0:" + GlobalHelper.GetQuoteFormat(instrumentFIX.Digits) + "}";
      var lotFormat = "{0:" + Util.GetUpDownStringFormatForValue(instrumentFIX.IncrementalTradeLot) + "}";
      messages.Add(new KeyValuePair<string, string>(Messages.CONTRACT, instrumentFIX.DisplayName));
      messages.Add(new KeyValuePair<string, string>(Messages.ORDER_TYPE, GetOrderTypeText(serverReply.OrderType)));
      messages.Add(new KeyValuePair<string, string>(Messages.SELL_BUY, GetBuySellText(serverReply.BuySell)));

      // Amount is nullable and held in contract units. It is divided by ContractSize to show lots,
      // so an amount of 250000 with a contract size of 100000 shows as 2.5 lots. A zero amount
      // still shows a row.
      if (serverReply.Amount != null && serverReply.Amount >= 0)
      {
          messages.Add(new KeyValuePair<string, string>(Messages.LOTS, string.Format(lotFormat, serverReply.Amount / instrumentFIX.ContractSize)));
      }

      // Execution and requested prices get a row only when positive. Limit and stop prices always
      // get a row, with "-" when not set, so those fields always appear in the dialog.
      if (serverReply.ExecutionPrice > 0)
      {
        messages.Add(new KeyValuePair<string, string>(Messages.EXECUTION_PRICE, string.Format(priceFormat, serverReply.ExecutionPrice)));
      }
      if (serverReply.RequestedPrice > 0)
      {
        messages.Add(new KeyValuePair<string, string>(Messages.REQUESTED_PRICE, string.Format(priceFormat, serverReply.RequestedPrice)));
      }
      if (serverReply.LimitOrderPrice > 0)
      {
        messages.Add(new KeyValuePair<string, string>(Messages.LIMIT_ORDER_PRICE, string.Format(priceFormat, serverReply.LimitOrderPrice)));
      }
      else
      {
        messages.Add(new KeyValuePair<string, string>(Messages.LIMIT_ORDER_PRICE, "-"));
      }
      if (serverReply.StopOrderPrice > 0)
      {
        messages.Add(new KeyValuePair<string, string>(Messages.STOP_ORDER_PRICE, string.Format(priceFormat, serverReply.StopOrderPrice)));
      }
      else
      {
        messages.Add(new KeyValuePair<string, string>(Messages.STOP_ORDER_PRICE, "-"));
      }

      // The trailing-stop row exists only when the global trailing-stop flag is on. Pips are
      // printed with default ToString, not the price format.
      if (FxConstants.AllowTrailingStop)
      {
        if (serverReply.TrailingStopPips > 0)
        {
          messages.Add(new KeyValuePair<string, string>(Messages.TRAILING_STOP, serverReply.TrailingStopPips.ToString()));
        }
        else
        {
          messages.Add(new KeyValuePair<string, string>(Messages.TRAILING_STOP, "-"));
        }
      }

      // The transaction reference row appears only when the server sent an open reference.
      if (!string.IsNullOrEmpty(serverReply.OpenRef))
      {
        messages.Add(new KeyValuePair<string, string>(Messages.TRANSACTION_REF, serverReply.OpenRef));
      }
      // The reason code and extra info are turned into a localized error text using the core's
      // current culture.
      if (!string.IsNullOrEmpty(serverReply.ReasonCode))
      {
        messages.Add(new KeyValuePair<string, string>(Messages.Reason, MessageHelper.GetErrorMessage(serverReply.ReasonCode, serverReply.ExtraInfo, core.CurrentCluture)));
      }
      retValue.MessageItems = messages;
      return retValue;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private SystemMessage CreatePriceAlertMessage(PriceAlertRecord serverReply)
    {
      logger.Log(LogLevel.Trace, "Building back price alert messages...");
      // Unlike the order builders, this one has a fixed title and does not depend on any reply
      // result.
      var retValue = new SystemMessage();
      retValue.MessageType = SystemMessage.Type.Confirmation;
      var messages = new List<KeyValuePair<string, string>>();

      retValue.Title = Messages.Price_Alert;

      var instrumentFIX = FindInstrumentByContract(serverReply.Contract);
      if (instrumentFIX == null)
      {
        logger.Log(LogLevel.Info, "Responsed instrument is not found. Contract: " + serverReply.Contract);
        return null;
      }

      // Requires both lastalerted and Type to carry values; the time is shown with the default
      // DateTime format of the current culture.
      messages.Add(new KeyValuePair<string, string>(Messages.Time, serverReply.lastalerted.Value.ToString()));
      messages.Add(new KeyValuePair<string, string>(Messages.CONTRACT, instrumentFIX.DisplayName));

      var alertType = "";
      // The numeric alert type is cast to the alert enum. Any value outside the four known kinds
      // leaves the alert type row empty.
      switch ((PriceAlertTypeEnum)(serverReply.Type.Value))
      {
        case PriceAlertTypeEnum.PRICE_HIGHER:
          alertType = EnumTypeNames.PRICEALERT_BID_HIGHER;
          break;
        case PriceAlertTypeEnum.PRICE_LOWER:
          alertType = EnumTypeNames.PRICEALERT_BID_LOWER;
          break;
        case PriceAlertTypeEnum.PRICE_HIGHER_ASK:
          alertType = EnumTypeNames.PRICEALERT_ASK_HIGHER;
          break;
        case PriceAlertTypeEnum.PRICE_LOWER_ASK:
          alertType = EnumTypeNames.PRICEALERT_ASK_LOWER;
          break;
        default:
          alertType = "";
          break;
      }

      messages.Add(new KeyValuePair<string, string>(Messages.Alert_Type, alertType));
      // AlertPrice is shown as the string the server sent, with no reformatting to instrument
      // digits.
      messages.Add(new KeyValuePair<string, string>(Messages.Alert_Price, serverReply.AlertPrice));

      // set market data
      var quote = core.DataProvider.GetQuote(instrumentFIX.Symbol);
      // The market row shows the adjusted bid and ask as "bid/ask" using their default string
      // form, not the instrument's quote format.
      var mktPrice = string.Format("{0}/{1}", quote.BidPriceAdjusted, quote.AskPriceAdjusted);
      messages.Add(new KeyValuePair<string, string>(Messages.Market_Price, mktPrice));

      retValue.MessageItems = messages;
      return retValue;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private SystemMessage CreateOrderMessage(ServerReplyMessage serverReply)
    {
      logger.Log(LogLevel.Trace, "Building back entry order message...");
      var retValue = new SystemMessage();
      retValue.MessageType = SystemMessage.Type.Confirmation;
      var messages = new List<KeyValuePair<string, string>>();

      // Three actions are recognised. New and modify entry-order replies take their title from the
      // result, while an execution message always gets the executed title whatever its result.
      if (serverReply.ActionType == ServerReplyActionType.NewEntryOrder)
      {
        switch (serverReply.Result)
        {
          case ServerReplyResult.ServerReceivedOrder:
            retValue.Title = Messages.ENTRY_ORDER_RECEIVED_DIALOG_TITLE;
            break;
          case ServerReplyResult.ServerRejectedOrder:
            retValue.Title = Messages.ENTRY_ORDER_REJECTED_DIALOG_TITLE;
            break;
          case ServerReplyResult.ServerProcessedOrder:
            retValue.Title = Messages.ENTRY_ORDER_ACCEPTED_DIALOG_TITLE;
            break;
          default:
            logger.Log(LogLevel.Info, "Message not parsed. Result: " + serverReply.Result);
            return null;
        }
      }
      else if (serverReply.ActionType == ServerReplyActionType.ModifyEntryOrder)
      {
        switch (serverReply.Result)
        {
          case ServerReplyResult.ServerReceivedOrder:
            retValue.Title = Messages.ENTRY_ORDER_MODIFIATION_RECEIVED_DIALOG_TITLE;
            break;
          case ServerReplyResult.ServerRejectedOrder:
            retValue.Title = Messages.ENTRY_ORDER_MODIFIATION_REJECTED_TITLE;
            break;
          case ServerReplyResult.ServerProcessedOrder:
            retValue.Title = Messages.ENTRY_ORDER_MODIFIATION_ACCEPTED_TITLE;
            break;
          default:
            logger.Log(LogLevel.Info, "Message not parsed. Result: " + serverReply.Result);
            return null;
        }
      }
      else if (serverReply.ActionType == ServerReplyActionType.EntryOrderExecutionMessage)
      {
        retValue.Title = Messages.ENTRY_ORDER_EXECUTED_DIALOG_TITLE;
      }
      else
      {
        // Any other action type is treated as needing no confirmation dialog and yields null.
        logger.Log(LogLevel.Info, "Server message not parsed or does not require any dialog confirmation to be show [ actionType " + serverReply.ActionType);
        return null;
      }

      var instrumentFIX = FindInstrumentByContract(serverReply.Contract);
      if (instrumentFIX == null)
      {
        logger.Log(LogLevel.Info, "Responsed instrument is not found. Contract: " + serverReply.Contract);
        return null;
      }

      var priceFormat = "{0:" + GlobalHelper.GetQuoteFormat(instrumentFIX.Digits) + "}";
      var lotFormat = "{0:" + Util.GetUpDownStringFormatForValue(instrumentFIX.IncrementalTradeLot) + "}";
      messages.Add(new KeyValuePair<string, string>(Messages.CONTRACT, instrumentFIX.DisplayName));
      messages.Add(new KeyValuePair<string, string>(Messages.ORDER_TYPE, GetOrderTypeText(serverReply.OrderType)));
      messages.Add(new KeyValuePair<string, string>(Messages.SELL_BUY, GetBuySellText(serverReply.BuySell)));

      // The nullable amount is cast to decimal before dividing by ContractSize. For example, 50000
      // with a contract size of 100000 gives 0.5 lots in the lot format.
      if (serverReply.Amount != null && serverReply.Amount >= 0)
      {
          decimal amount = (decimal)serverReply.Amount / instrumentFIX.ContractSize;
          messages.Add(new KeyValuePair<string, string>(Messages.LOTS, string.Format(lotFormat, amount)));
      }

      if (serverReply.RequestedPrice > 0)
      {
        messages.Add(new KeyValuePair<string, string>(Messages.REQUESTED_PRICE, string.Format(priceFormat, serverReply.RequestedPrice)));
      }
      if (!string.IsNullOrEmpty(serverReply.OrderRef))
      {
        messages.Add(new KeyValuePair<string, string>(Messages.SERVER_ORDER_REF, serverReply.OrderRef));
      }

      if (serverReply.LimitOrderPrice > 0)
      {
        messages.Add(new KeyValuePair<string, string>(Messages.LIMIT_ORDER_PRICE, string.Format(priceFormat, serverReply.LimitOrderPrice)));
      }
      else
      {
        messages.Add(new KeyValuePair<string, string>(Messages.LIMIT_ORDER_PRICE, "-"));
      }

      // LimitOrderAmount arrives as text and is parsed with the invariant culture, so "1.5" parses
      // whatever the user's locale. A parse failure silently drops only this row.
      if (!string.IsNullOrEmpty(serverReply.LimitOrderAmount))
      {
        try
        {
          messages.Add(new KeyValuePair<string, string>(Messages.LIMIT_ORDER_LOTS, string.Format(lotFormat, decimal.Parse(serverReply.LimitOrderAmount, CultureInfo.InvariantCulture) / instrumentFIX.ContractSize)));
        }
        catch (Exception)
        {
          // ignored
        }
      }
      if (serverReply.StopOrderPrice > 0)
      {
        messages.Add(new KeyValuePair<string, string>(Messages.STOP_ORDER_PRICE, string.Format(priceFormat, serverReply.StopOrderPrice)));
      }
      else
      {
        messages.Add(new KeyValuePair<string, string>(Messages.STOP_ORDER_PRICE, "-"));
      }
      // Same handling as the limit amount: the invariant-culture parse is divided by contract
      // size, and unreadable text skips the row without failing the message.
      if (!string.IsNullOrEmpty(serverReply.StopOrderAmount))
      {
        try
        {
          messages.Add(new KeyValuePair<string, string>(Messages.STOP_ORDER_LOTS, string.Format(lotFormat, decimal.Parse(serverReply.StopOrderAmount, CultureInfo.InvariantCulture) / instrumentFIX.ContractSize)));
        }
        catch (Exception)
        {
          // ignored
        }
      }

      if (FxConstants.AllowTrailingStop)
      {
        if (serverReply.TrailingStopPips > 0)
        {
          messages.Add(new KeyValuePair<string, string>(Messages.TRAILING_STOP, serverReply.TrailingStopPips.ToString()));
        }
        else
        {
          messages.Add(new KeyValuePair<string, string>(Messages.TRAILING_STOP, "-"));
        }
      }

      // An execution message adds the new position reference, the execution price when present and
      // the execution time as yyyy-MM-dd HH:mm:ss.
      if (serverReply.ActionType == ServerReplyActionType.EntryOrderExecutionMessage)
      {
        messages.Add(new KeyValuePair<string, string>(Messages.NEW_POSITION_REF, serverReply.OpenRef));
        if (serverReply.ExecutionPrice != null)
        {
          messages.Add(new KeyValuePair<string, string>(Messages.EXECUTION_PRICE, string.Format(priceFormat, serverReply.ExecutionPrice.Value)));
        }
        if (serverReply.ExecutionTime != null)
        {
          messages.Add(new KeyValuePair<string, string>(Messages.NEW_POSITION_ExecutionTime, serverReply.ExecutionTime.Value.ToString("yyyy-MM-dd HH:mm:ss")));
        }
      }
      else
      {
        // For non-execution replies, the OCO row is shown only when OCO across several contracts
        // is disabled. An empty reference or "-1" is shown as "-".
        if (!FxConstants.EnableOrderOCOMultipleContract)
        {
          if (!string.IsNullOrEmpty(serverReply.OCORef) && serverReply.OCORef != "-1")
          {
            messages.Add(new KeyValuePair<string, string>(Messages.OCO_Ref, serverReply.OCORef));
          }
          else
          {
            messages.Add(new KeyValuePair<string, string>(Messages.OCO_Ref, "-"));
          }
        }
      }

      // Same reason-row handling as CreateDealMessage: the code and extra info become a localized
      // message in the current culture.
      if (!string.IsNullOrEmpty(serverReply.ReasonCode))
      {
        messages.Add(new KeyValuePair<string, string>(Messages.Reason, MessageHelper.GetErrorMessage(serverReply.ReasonCode, serverReply.ExtraInfo, core.CurrentCluture)));
      }
      retValue.MessageItems = messages;
      return retValue;
    }
  }
}
