/*
 * Part of the FxBroker class. It turns server order responses into localized error SystemMessages
 * and writes messages to the trading journal. It also raises the fast-trading-changed event and
 * creates and wires the price agent that reports server connection changes. The rest is a cache
 * key for bars and many small static selectors and scope classes. Each scope captures one value
 * and compares records against it, for filtering bars, news, positions, orders, liquidations and
 * price alerts. The message builders share a row layout of localized key/value pairs, and the
 * "with reason" variants extend another builder's list by appending a reason row.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

using FxServerAdapter;
using FxServerClient;
using zaldeMex.Chart;

using GALNOTIA.Common;
using GALNOTIA.Common.Classes;
using GALNOTIA.Common.Enums;
using GALNOTIA.Common.Log;
using GALNOTIA.Interfaces;
using GALNOTIA.Interfaces.UserCode;

using ixroRo;

using LogLevel = NLog.LogLevel;
using Instrument = GALNOTIA.Common.Classes.Instrument;
using Util = GALNOTIA.Common.Util;

namespace GALNOTIA.FxBroker
{
    public partial class FxBroker : GALNOTIA.IBroker.IBroker, IDisposable, IConnector
    {
        /// <summary>
        /// The runtime runs the static constructor once, before the first instance is created or
        /// any static member is used, so the shared logger exists before any FxBroker code logs
        /// through it.
        /// </summary>
        static FxBroker()
        {
            logger = NLog.LogManager.GetCurrentClassLogger();
        }

        /// <summary>
        /// Identifies cached bar data by symbol, timeframe, source name and end time; the setters
        /// are private, so a key cannot change after construction.
        /// </summary>
        private class BarCacheKey
        {
            private string symbol;
            private TimeFrame timeFrame;
            private string sourceName;
            private DateTime time;

            /// <summary>
            /// Each argument goes through its private setter with no validation; null strings and a
            /// default DateTime are stored as given.
            /// </summary>
            public BarCacheKey(string contractName, TimeFrame tf, string source, DateTime endTime)
            {
                SetSymbol(contractName);
                SetTimeFrame(tf);
                SetSourceName(source);
                SetTime(endTime);
            }

            public string GetSymbol()
            {
                return symbol;
            }

            private void SetSymbol(string value)
            {
                symbol = value;
            }

            public TimeFrame GetTimeFrame()
            {
                return timeFrame;
            }

            private void SetTimeFrame(TimeFrame value)
            {
                timeFrame = value;
            }

            public string GetSourceName()
            {
                return sourceName;
            }

            private void SetSourceName(string value)
            {
                sourceName = value;
            }

            public DateTime GetTime()
            {
                return time;
            }

            private void SetTime(DateTime value)
            {
                time = value;
            }
        }

        /// <summary>
        /// Builds the error message for a rejected liquidation. It first traces both references,
        /// then looks up the instrument by the response symbol; the instrument's digits and
        /// incremental lot drive the number formats. The lookup must find the instrument, because a
        /// null result would throw when Digits is read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private SystemMessage BuildOrderRejectedMessage(string title, FxServerOrder response)
        {
            Logger.Log(LogLevel.Trace, String.Format("LIQUIDATION: {0} {1} {2}", title, response.LiquidationRef, response.ServerOrderRef));
            SystemMessage message = new SystemMessage();
            SetCulture(core.CurrentCluture);
            message.MessageType = SystemMessage.Type.Error;
            message.Title = title;
            IList<KeyValuePair<string, string>> lst = new List<KeyValuePair<string, string>>();
            Instrument inst = core.DataProvider.GetInstrumentBySymbol(response.Symbol);
            // Wraps the quote format into a composite format item, so string.Format applies it to
            // the requested price; the lot format below is built the same way from the lot
            // increment.
            String pFormat = "{0:" + GlobalHelper.GetQuoteFormat(inst.Digits) + "}";
            String lFormat = "{0:" + Util.GetUpDownStringFormatForValue(inst.IncrementalTradeLot) + "}";
            lst.Add(new KeyValuePair<string, string>(zaldeMex.Languages.Messages.CONTRACT, inst.DisplayName));
            // This row always shows the trader remark as the liquidation type, whatever the
            // response holds.
            lst.Add(new KeyValuePair<string, string>(zaldeMex.Languages.Messages.LIQUIDATION_TYPE, zaldeMex.Languages.Messages.LIQUIDATION_REMARK_TRADER));
            // Only BuySellType.B shows BUY; any other value falls to the else branch and shows
            // SELL.
            if (response.BuySell == FxServerOrder.BuySellType.B)
                lst.Add(new KeyValuePair<string, string>(zaldeMex.Languages.Messages.SELL_BUY, zaldeMex.Languages.Messages.BUY));
            else
                lst.Add(new KeyValuePair<string, string>(zaldeMex.Languages.Messages.SELL_BUY, zaldeMex.Languages.Messages.SELL));
            // Lots are the requested amount divided by the contract size, for example 200000 /
            // 100000 = 2, then formatted with the lot format.
            lst.Add(new KeyValuePair<string, string>(zaldeMex.Languages.Messages.LOTS, string.Format(lFormat, response.request.RequestedAmount / response.ContractSize)));
            // A requested price of zero or less, such as a request with no price, leaves the price
            // row out.
            if (response.request.RequestedPrice > 0.0)
                lst.Add(new KeyValuePair<string, string>(zaldeMex.Languages.Messages.REQUESTED_PRICE, string.Format(pFormat, response.request.RequestedPrice)));
            // The position reference row appears only when the server returned a non-empty
            // reference.
            if (!String.IsNullOrEmpty(response.ServerOrderRef))
                lst.Add(new KeyValuePair<string, string>(zaldeMex.Languages.Messages.OPEN_POSITION_REF, response.ServerOrderRef));
            // Trim is called on RejectReason directly, so a null reason throws here; the same
            // holds in the other builders.
            lst.Add(new KeyValuePair<string, string>(zaldeMex.Languages.Messages.Reason, response.RejectReason.Trim()));
            message.MessageItems = lst;
            return message;
        }

        /// <summary>
        /// Reuses the entry-order layout and appends the trimmed reject reason as its last row. The
        /// returned MessageItems list must accept Add.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private SystemMessage BuildMessageWithReason(string title, FxServerOrder response)
        {
            SystemMessage message = BuildEntryOrderMessage(title, response);
            message.MessageItems.Add(new KeyValuePair<string, string>(zaldeMex.Languages.Messages.Reason, response.RejectReason.Trim()));
            return message;
        }

        /// <summary>
        /// Same pattern as BuildMessageWithReason, but it starts from the liquidation-order layout.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private SystemMessage BuildSimpleMessageWithReason(string title, FxServerOrder response)
        {
            SystemMessage message = BuildLiquidationOrderMessage(title, response);
            message.MessageItems.Add(new KeyValuePair<string, string>(zaldeMex.Languages.Messages.Reason, response.RejectReason.Trim()));
            return message;
        }

        /// <summary>
        /// Builds a message whose only row is the reason. It does no instrument lookup and no trace
        /// logging, so it depends only on RejectReason.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private SystemMessage BuildReasonMessage(string title, FxServerOrder response)
        {
            SystemMessage message = new SystemMessage();
            message.MessageType = SystemMessage.Type.Error;
            message.Title = title;
            IList<KeyValuePair<string, string>> lst = new List<KeyValuePair<string, string>>();
            lst.Add(new KeyValuePair<string, string>(zaldeMex.Languages.Messages.Reason, response.RejectReason.Trim()));
            message.MessageItems = lst;
            return message;
        }

        #region LOGGING
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetCulture(CultureInfo culture)
        {
        }

        /// <summary>
        /// Writes to Journal rather than Logger, so the text lands in the trading journal at Info
        /// level.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LogInfo(string string2Log)
        {
            Journal.Log(LogLevel.Info, string2Log);
        }

        /// <summary>
        /// Flattens the message into one journal line: the title, then " key value" for each row,
        /// for example "Rejected Contract EURUSD Reason No margin". MessageItems must not be null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LogMessage(SystemMessage message)
        {
            StringBuilder builder = new StringBuilder(message.Title);
            foreach (KeyValuePair<string, string> pair in message.MessageItems)
                builder.AppendFormat(" {0} {1}", pair.Key, pair.Value);
            Journal.Log(LogLevel.Info, builder.ToString());
        }
        #endregion

        #region IBroker
        /// <summary>
        /// The null check skips the call when nothing has subscribed; the sender is this broker and
        /// the args carry no data.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RaiseIsFastTradingChanged()
        {
            if (fastTradingChangedHandler != null)
                fastTradingChangedHandler(this, EventArgs.Empty);
        }
        #endregion

        /// <summary>
        /// These static helpers each return one field or test one condition, fitting delegate
        /// shapes such as Func&lt;BarCacheKey, DateTime&gt; or Func&lt;NewsMessage, bool&gt;.
        /// </summary>
        private static DateTime GetKeyTime(BarCacheKey key)
        {
            return key.GetTime();
        }

        private static int GetNewsId(NewsMessage message)
        {
            return message.NewsID;
        }

        private static int GetNewsIdSelector(NewsMessage message)
        {
            return message.NewsID;
        }

        /// <summary>
        /// True only for NewsType.GENERAL.
        /// </summary>
        private static bool IsNewsTypeZero(NewsMessage message)
        {
            return message.Type == NewsType.GENERAL;
        }

        /// <summary>
        /// True only for NewsType.STARTUP.
        /// </summary>
        private static bool IsNewsTypeOne(NewsMessage message)
        {
            return message.Type == NewsType.STARTUP;
        }

        /// <summary>
        /// Accepts every order status except Cancelled.
        /// </summary>
        private static bool IsNotCancelledOrder(FxServerOrder order)
        {
            return order.status != FxServerOrder.OrderStatus.Cancelled;
        }

        private static string GetPositionSymbol(Position position)
        {
            return position.Symbol;
        }

        /// <summary>
        /// GroupBy never yields an empty group, so First does not throw here.
        /// </summary>
        private static string GetGroupSymbol(IGrouping<string, Position> group)
        {
            return group.First().Symbol;
        }

        private static string GetPositionSymbolForGroup(Position position)
        {
            return position.Symbol;
        }

        private static string GetGroupFirstSymbol(IGrouping<string, Position> group)
        {
            return group.First().Symbol;
        }

        /// <summary>
        /// All ten SelectAmount helpers return Amount unchanged; each matches Func&lt;Position,
        /// decimal&gt;, the shape Enumerable.Sum takes.
        /// </summary>
        private static decimal SelectAmountFirst(Position position)
        {
            return position.Amount;
        }

        private static decimal SelectAmountSecond(Position position)
        {
            return position.Amount;
        }

        private static decimal SelectAmountThird(Position position)
        {
            return position.Amount;
        }

        private static decimal SelectAmountFourth(Position position)
        {
            return position.Amount;
        }

        private static decimal SelectAmountFifth(Position position)
        {
            return position.Amount;
        }

        private static decimal SelectAmountSixth(Position position)
        {
            return position.Amount;
        }

        private static decimal SelectAmountSeventh(Position position)
        {
            return position.Amount;
        }

        private static decimal SelectAmountEighth(Position position)
        {
            return position.Amount;
        }

        private static decimal SelectAmountNinth(Position position)
        {
            return position.Amount;
        }

        private static decimal SelectAmountTenth(Position position)
        {
            return position.Amount;
        }

        /// <summary>
        /// Same selector shape as the SelectAmount helpers, returning Commission instead of Amount.
        /// </summary>
        private static decimal SelectCommission(Position position)
        {
            return position.Commission;
        }

        #region Price Agent Connection Monitoring
        /// <summary>
        /// Creates the price agent only while none exists. The handler is subscribed before
        /// connecting, so changes raised during the connect reach it. If the constructor throws,
        /// priceAgent stays null and the next call tries again. If the connect throws, the agent is
        /// already stored, so later calls do not retry. In both cases the exception is logged and
        /// swallowed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EnsurePriceAgent()
        {
            if (priceAgent == null)
            {
                try
                {
                    priceAgent = new PriceAgent(Client);

                    // ask Dao to start monitoring connection
                    priceAgent.PAServerConnectionChanged += new EventHandler<ixroRo.mFEventArgs<int>>(OnPaServerConnectionChanged);
                    ConnectToPriceAgent();
                }
                catch (Exception ex)
                {
                    Logger.Log(LogLevel.Error, ex);
                }
            }
        }

        /// <summary>
        /// Replaces any existing agent without a null check. It connects first, then records
        /// Disconnected as the last status, then subscribes. Exceptions are not caught here and
        /// reach the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResetPriceAgent()
        {
            priceAgent = new PriceAgent(Client);
            ConnectToPriceAgent();
            // ask Dao to start monitoring connection
            if (priceAgent != null)
            {
                LastPAConnectionStatus = ConnectionStatus.Disconnected;
                priceAgent.PAServerConnectionChanged += new EventHandler<ixroRo.mFEventArgs<int>>(OnPaServerConnectionChanged);
            }
        }
        #endregion

        /// <summary>
        /// Holds the bar update args; BarMatchScope refers to this object, so the matcher reads
        /// whatever args it currently holds.
        /// </summary>
        private sealed class BarUpdateScope
        {
            public BarDataUpdatedEventArgs BarArgs;
        }

        private sealed class BarMatchScope
        {
            public BarUpdateScope Scope;
            public TimeFrame timeframe;

            /// <summary>
            /// Compares only symbol (ordinal ==) and timeframe, so every cached key for that
            /// instrument and timeframe matches, whatever its source or end time.
            /// </summary>
            public bool MatchesBar(BarCacheKey record)
            {
                return record.GetSymbol() == Scope.BarArgs.InstrumentName && record.GetTimeFrame() == timeframe;
            }
        }

        /// <summary>
        /// The comparison is strictly greater: with lastNewsID 10, news 11 passes and news 10 does
        /// not.
        /// </summary>
        private sealed class NewsIdFilterScope
        {
            public int lastNewsID;

            public bool IsNewerNews(NewsMessage news)
            {
                return news.NewsID > lastNewsID;
            }
        }

        private sealed class NewsListScope
        {
            public IList<NewsMessage> msgList;
        }

        /// <summary>
        /// Reads msgList[index] on every call, so changing index retargets the predicate; index
        /// must be within the list's range.
        /// </summary>
        private sealed class NewsIndexScope
        {
            public NewsListScope ListScope;
            public int index;

            public bool MatchesNewsAtIndex(NewsMessage news)
            {
                return news.NewsID == ListScope.msgList[index].NewsID;
            }
        }

        /// <summary>
        /// Combines the index and list scopes with a last-ID threshold; its predicate uses only the
        /// threshold, strictly greater.
        /// </summary>
        private sealed class NewsIndexRangeScope
        {
            public NewsIndexScope IndexScope;
            public NewsListScope ListScopeRef;
            public int lastNewsID;

            public bool IsNewerThanLastRange(NewsMessage news)
            {
                return news.NewsID > lastNewsID;
            }
        }

        /// <summary>
        /// Same strictly-greater rule as NewsIdFilterScope, against the last news ID.
        /// </summary>
        private sealed class LastNewsScope
        {
            public int lastNewsID;

            public bool IsNewerThanLastNews(NewsMessage news)
            {
                return news.NewsID > lastNewsID;
            }
        }

        /// <summary>
        /// Applies the strictly-greater rule to an announcement ID threshold.
        /// </summary>
        private sealed class AnnouncementScope
        {
            public int lastAnnouncementID;

            public bool IsAfterAnnouncement(NewsMessage news)
            {
                return news.NewsID > lastAnnouncementID;
            }
        }

        /// <summary>
        /// Matches market events whose Contract equals the captured contract name exactly.
        /// </summary>
        private sealed class ContractScope
        {
            public string contract;

            public bool MatchesContract(MarketEventRecord record)
            {
                return record.Contract == contract;
            }
        }

        /// <summary>
        /// Exact match on a single news ID, unlike the threshold scopes above.
        /// </summary>
        private sealed class AnnouncementIdScope
        {
            public int AnnouncementID;

            public bool MatchesAnnouncement(NewsMessage news)
            {
                return news.NewsID == AnnouncementID;
            }
        }

        /// <summary>
        /// Reads the contract name from QuoteArgs.Value at each call, matching positions held in
        /// the quoted contract.
        /// </summary>
        private sealed class QuoteContext
        {
            public mFEventArgs<FxServerAdapter.Quote> QuoteArgs;

            public bool MatchesPositionContract(Position position)
            {
                return position.ContractName == QuoteArgs.Value.ContractName;
            }
        }

        /// <summary>
        /// Matches orders by server order reference against the captured Order.
        /// </summary>
        private sealed class OrderContext
        {
            public Order Order;

            public bool MatchesOrderRef(Order odr)
            {
                return odr.ServerOrderRef == Order.ServerOrderRef;
            }
        }

        /// <summary>
        /// Links a liquidation to a closed position when the liquidation's close reference equals
        /// the position's LiquidationDealRef.
        /// </summary>
        private sealed class ClosedPositionScope
        {
            public FxServerPosition closedPosition;

            public bool MatchesLiquidation(Liquidation liq)
            {
                return liq.ClosePositionRef == closedPosition.LiquidationDealRef;
            }
        }

        /// <summary>
        /// Both position predicates compare ServerPositionRef, and both liquidation predicates
        /// match on OpenPositionRef, so each pair returns the same result for the same input.
        /// </summary>
        private sealed class PositionScope
        {
            public FxServerPosition Position;

            public bool MatchesPosition(Position op)
            {
                return op.ServerPositionRef == Position.ServerPositionRef;
            }

            public bool MatchesLiquidationOpen(Liquidation liq)
            {
                return liq.OpenPositionRef == Position.ServerPositionRef;
            }

            public bool MatchesPositionAgain(Position op)
            {
                return op.ServerPositionRef == Position.ServerPositionRef;
            }

            public bool MatchesLiquidationOpenAgain(Liquidation liq)
            {
                return liq.OpenPositionRef == Position.ServerPositionRef;
            }
        }

        /// <summary>
        /// This scope and the two below all compare ServerOrderRef with a captured server order;
        /// they differ only in field and method names.
        /// </summary>
        private sealed class OrderRefScope
        {
            public FxServerOrder OrderRef;

            public bool MatchesOrder(Order order)
            {
                return order.ServerOrderRef == OrderRef.ServerOrderRef;
            }
        }

        private sealed class OrderMatchScope
        {
            public FxServerOrder OrderRefHolder;

            public bool MatchesOrderRefAgain(Order order)
            {
                return order.ServerOrderRef == OrderRefHolder.ServerOrderRef;
            }
        }

        private sealed class OrderRefMatchScope
        {
            public FxServerOrder OrderRefValue;

            public bool MatchesOrderRefThird(Order order)
            {
                return order.ServerOrderRef == OrderRefValue.ServerOrderRef;
            }
        }

        /// <summary>
        /// Both methods match alerts whose ID equals the ID in the captured event args.
        /// </summary>
        private sealed class PriceAlertScope
        {
            public mFEventArgs<PriceAlertRecord> AlertArgs;

            public bool MatchesAlertId(PriceAlertRecord record)
            {
                return record.ID == AlertArgs.Value.ID;
            }

            public bool MatchesAlertIdAgain(PriceAlertRecord record)
            {
                return record.ID == AlertArgs.Value.ID;
            }
        }

        private sealed partial class PriceAlertArgsScope
        {
            /// <summary>
            /// Keeps the args of a price alert notification, the same shape PriceAlertScope reads
            /// alert IDs from.
            /// </summary>
            public mFEventArgs<PriceAlertRecord> AlertEventArgs;
        }
    }
}
