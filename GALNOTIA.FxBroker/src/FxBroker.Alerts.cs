/*
 * Forwards bank, withdrawal, price-alert and market-event notifications to this broker's own
 * subscribers. Along the way it keeps local copies of active price alerts, triggered-alert history
 * and per-contract market events in step with them. Bulk handlers replace or merge whole lists,
 * while single-record handlers add, replace or remove one entry by ID before notifying. A
 * triggered alert is also appended to history, turned into a system message and can play a
 * configured sound. The margin methods go through the distinct symbols among open positions and
 * add up a formula chosen by the account's margin type.
 */
using FxServerAdapter;
using GALNOTIA.Common;
using GALNOTIA.Common.Classes;
using GALNOTIA.Common.Enums;
using GALNOTIA.Interfaces.UserCode;
using zaldeMexLanguages.Languages;
using ixroRo;
using NLog;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Util = GALNOTIA.Common.Util;

namespace GALNOTIA.FxBroker
{
    public partial class FxBroker : GALNOTIA.IBroker.IBroker, IDisposable, GALNOTIA.Interfaces.IConnector
    {
        /// <summary>
        /// Re-raises the bank information list with this broker as sender. The delegate is copied
        /// to a local first, so a subscriber removed on another thread between the null check and
        /// the call cannot cause a null invocation.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnBankInformationUpdated(object sender, mFEventArgs<IList<BankInformation>> e)
        {
            EventHandler<mFEventArgs<IList<BankInformation>>> eventHandler = this.BankInformationUpdated;
            if (eventHandler != null)
            {
                eventHandler(this, e);
            }
        }
        /// <summary>
        /// Subscription accessors for withdrawal replies. Both loops rebuild the delegate chain
        /// from a snapshot and publish it with CompareExchange, retrying when another thread
        /// changed the field in between, so concurrent add and remove calls never lose a handler.
        /// </summary>
        public event EventHandler<mFEventArgs<IList<WithdrawalRecord>>> WithdrawalRecordReplyEvent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                EventHandler<mFEventArgs<IList<WithdrawalRecord>>> eventHandler = this.WithdrawalRecordReply;
                EventHandler<mFEventArgs<IList<WithdrawalRecord>>> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    // Delegate.Combine appends the new handler to the end of the chain, so
                    // handlers run in subscription order.
                    EventHandler<mFEventArgs<IList<WithdrawalRecord>>> value2 = (EventHandler<mFEventArgs<IList<WithdrawalRecord>>>)Delegate.Combine(eventHandler2, value);
                    // CompareExchange returns the field's value from before the swap. If that
                    // differs from the snapshot, the swap did not happen and the loop runs again
                    // with the newer chain.
                    eventHandler = Interlocked.CompareExchange<EventHandler<mFEventArgs<IList<WithdrawalRecord>>>>(ref this.WithdrawalRecordReply, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            // Mirrors add. Delegate.Remove drops the last matching occurrence of the handler, and
            // removing a handler that is not present leaves the chain unchanged.
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<mFEventArgs<IList<WithdrawalRecord>>> eventHandler = this.WithdrawalRecordReply;
                EventHandler<mFEventArgs<IList<WithdrawalRecord>>> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<mFEventArgs<IList<WithdrawalRecord>>> value2 = (EventHandler<mFEventArgs<IList<WithdrawalRecord>>>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<mFEventArgs<IList<WithdrawalRecord>>>>(ref this.WithdrawalRecordReply, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }
        /// <summary>
        /// Forwards withdrawal records unchanged to this broker's subscribers, replacing the sender
        /// with this instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnWithdrawalRecordReply(object sender, mFEventArgs<IList<WithdrawalRecord>> e)
        {
            EventHandler<mFEventArgs<IList<WithdrawalRecord>>> eventHandler = this.WithdrawalRecordReply;
            if (eventHandler != null)
            {
                eventHandler(this, e);
            }
        }
        /// <summary>
        /// Takes a full snapshot of active price alerts. The cache is cleared before the new
        /// records are copied in, so alerts missing from the snapshot disappear locally and an
        /// empty list leaves the cache empty. No event is raised here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPriceAlertRecordsUpdated(object sender, mFEventArgs<IList<PriceAlertRecord>> e)
        {
            this.priceAlerts.Clear();
            this.priceAlerts.AddRange(e.Value);
        }
        /// <summary>
        /// Per-record alert changes use the same compare-and-swap subscription loop as the other
        /// events.
        /// </summary>
        public event EventHandler<mFEventArgs<PriceAlertRecord>> PriceAlertRecordUpdateEvent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                EventHandler<mFEventArgs<PriceAlertRecord>> eventHandler = this.PriceAlertRecordUpdated;
                EventHandler<mFEventArgs<PriceAlertRecord>> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<mFEventArgs<PriceAlertRecord>> value2 = (EventHandler<mFEventArgs<PriceAlertRecord>>)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<mFEventArgs<PriceAlertRecord>>>(ref this.PriceAlertRecordUpdated, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<mFEventArgs<PriceAlertRecord>> eventHandler = this.PriceAlertRecordUpdated;
                EventHandler<mFEventArgs<PriceAlertRecord>> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<mFEventArgs<PriceAlertRecord>> value2 = (EventHandler<mFEventArgs<PriceAlertRecord>>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<mFEventArgs<PriceAlertRecord>>>(ref this.PriceAlertRecordUpdated, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }
        /// <summary>
        /// Applies one alert change to the cache by Mode: 0 appends, 1 replaces the entry with the
        /// same ID, and 2 removes every entry with that ID. Any other Mode leaves the cache
        /// untouched, but subscribers are still notified.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPriceAlertRecordUpdate(object sender, mFEventArgs<PriceAlertRecord> e)
        {
            // Mode 0 appends without looking for an existing ID, so a repeated add leaves two
            // entries with the same ID.
            if (e.Value.Mode == 0)
            {
                this.priceAlerts.Add(e.Value);
            }
            else
            {
                if (e.Value.Mode == 1)
                {
                    // Replaces only when a match is found. FirstOrDefault gives null when no ID
                    // matches, IndexOf(null) then returns -1 unless the list holds a null entry,
                    // and the update is dropped rather than added.
                    PriceAlertRecord priceAlertRecord = this.priceAlerts.FirstOrDefault((PriceAlertRecord x) => x.ID == e.Value.ID);
                    int index = this.priceAlerts.IndexOf(priceAlertRecord);
                    if (index != -1)
                    {
                        this.priceAlerts[index] = e.Value;
                    }
                }
                else
                {
                    if (e.Value.Mode == 2)
                    {
                        // RemoveAll clears duplicates too; for example, two cached records with ID
                        // 7 both go when a Mode 2 record for ID 7 arrives.
                        this.priceAlerts.RemoveAll((PriceAlertRecord x) => x.ID == e.Value.ID);
                    }
                }
            }
            EventHandler<mFEventArgs<PriceAlertRecord>> eventHandler = this.PriceAlertRecordUpdated;
            if (eventHandler != null)
            {
                // Unlike the bulk forwarders, this passes on the original sender and wraps the
                // same record in a new argument object.
                eventHandler(sender, new mFEventArgs<PriceAlertRecord>(e.Value));
            }
        }
        /// <summary>
        /// Subscribers here are called from FxClient_PriceAlertRecordTrigger after the alert cache
        /// and history have been updated.
        /// </summary>
        public event EventHandler<mFEventArgs<PriceAlertRecord>> PriceAlertRecordTriggerEvent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                EventHandler<mFEventArgs<PriceAlertRecord>> eventHandler = this.PriceAlertRecordTriggered;
                EventHandler<mFEventArgs<PriceAlertRecord>> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<mFEventArgs<PriceAlertRecord>> value2 = (EventHandler<mFEventArgs<PriceAlertRecord>>)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<mFEventArgs<PriceAlertRecord>>>(ref this.PriceAlertRecordTriggered, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<mFEventArgs<PriceAlertRecord>> eventHandler = this.PriceAlertRecordTriggered;
                EventHandler<mFEventArgs<PriceAlertRecord>> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<mFEventArgs<PriceAlertRecord>> value2 = (EventHandler<mFEventArgs<PriceAlertRecord>>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<mFEventArgs<PriceAlertRecord>>>(ref this.PriceAlertRecordTriggered, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }
        /// <summary>
        /// Handles a triggered alert in a fixed order: refresh the cached alert, append to history,
        /// post a system message, notify subscribers, then optionally play a sound. Because the
        /// sound comes last, the earlier steps have already happened if the alert manager call
        /// throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FxClient_PriceAlertRecordTrigger(object sender, mFEventArgs<PriceAlertRecord> e)
        {
            // Uses the same find-then-replace as Mode 1 updates. An ID not in the active list is
            // not added to it, but it is still recorded in history below.
            PriceAlertRecord priceAlertRecord = this.priceAlerts.FirstOrDefault((PriceAlertRecord x) => x.ID == e.Value.ID);
            int index = this.priceAlerts.IndexOf(priceAlertRecord);
            if (index != -1)
            {
                this.priceAlerts[index] = e.Value;
            }
            // History grows by one entry per trigger, with no check for duplicates.
            this.priceAlertHistory.Add(e.Value);
            // The system message is built from the triggered record and posted before any
            // PriceAlertRecordTriggered subscriber runs.
            SystemMessage message = this.CreatePriceAlertMessage(e.Value);
            this.OnSystemMessageUpdated(message);
            EventHandler<mFEventArgs<PriceAlertRecord>> eventHandler = this.PriceAlertRecordTriggered;
            if (eventHandler != null)
            {
                eventHandler(sender, new mFEventArgs<PriceAlertRecord>(e.Value));
            }
            // A null Type skips the sound entirely.
            if (e.Value.Type.HasValue)
            {
                switch ((PriceAlertTypeEnum)e.Value.Type.Value)
                {
                    // The two bid-side alert types share one sound setting, and an empty setting
                    // means no sound. Both the return and the break end the method, since nothing
                    // follows the switch.
                    case PriceAlertTypeEnum.PRICE_LOWER:
                    case PriceAlertTypeEnum.PRICE_HIGHER:
                        if (this.core.Settings.BidAlertEventSound != "")
                        {
                            // The setting is combined with the sound directory; if the setting is
                            // already an absolute path, Path.Combine returns it unchanged.
                            string path = Path.Combine(this.core.FolderManager.SoundDirectory, this.core.Settings.BidAlertEventSound);
                            this.core.AlertManager.EventAlert(path);
                            return;
                        }
                        break;
                    // The two ask-side types use the separate ask sound setting in the same way.
                    case PriceAlertTypeEnum.PRICE_LOWER_ASK:
                    case PriceAlertTypeEnum.PRICE_HIGHER_ASK:
                        if (this.core.Settings.AskAlertEventSound != "")
                        {
                            string path = Path.Combine(this.core.FolderManager.SoundDirectory, this.core.Settings.AskAlertEventSound);
                            this.core.AlertManager.EventAlert(path);
                            return;
                        }
                        break;
                    // All other alert types play no sound.
                    default:
                        return;
                }
            }
        }
        /// <summary>
        /// Replaces the triggered-alert history with a full snapshot. Triggers appended one by one
        /// in FxClient_PriceAlertRecordTrigger are lost at the next snapshot unless the snapshot
        /// includes them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnTriggeredAlertsUpdated(object sender, mFEventArgs<IList<PriceAlertRecord>> e)
        {
            this.priceAlertHistory.Clear();
            this.priceAlertHistory.AddRange(e.Value);
        }
        public event EventHandler<mFEventArgs<IList<MarketEventRecord>>> MarketEventRecordUpdateEvent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                EventHandler<mFEventArgs<IList<MarketEventRecord>>> eventHandler = this.MarketEventRecordUpdated;
                EventHandler<mFEventArgs<IList<MarketEventRecord>>> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<mFEventArgs<IList<MarketEventRecord>>> value2 = (EventHandler<mFEventArgs<IList<MarketEventRecord>>>)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<mFEventArgs<IList<MarketEventRecord>>>>(ref this.MarketEventRecordUpdated, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<mFEventArgs<IList<MarketEventRecord>>> eventHandler = this.MarketEventRecordUpdated;
                EventHandler<mFEventArgs<IList<MarketEventRecord>>> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<mFEventArgs<IList<MarketEventRecord>>> value2 = (EventHandler<mFEventArgs<IList<MarketEventRecord>>>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<mFEventArgs<IList<MarketEventRecord>>>>(ref this.MarketEventRecordUpdated, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }
        /// <summary>
        /// Handlers are stored in fastTradingChangedHandler, whose name differs from the event's,
        /// and are added and removed with the same compare-and-swap loop.
        /// </summary>
        public event EventHandler IsFastTradingUpdated
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                EventHandler eventHandler = this.fastTradingChangedHandler;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.fastTradingChangedHandler, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler eventHandler = this.fastTradingChangedHandler;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.fastTradingChangedHandler, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }
        /// <summary>
        /// Merges market event records into the cache, keyed by Contract. An existing contract's
        /// record is overwritten, a new contract is appended, and contracts absent from the update
        /// are kept.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMarketEventRecordsUpdated(object sender, mFEventArgs<IList<MarketEventRecord>> e)
        {
            object marketEventsLock = this.marketEventsLock;
            // The lock keeps this merge from interleaving with any other code that locks
            // marketEventsLock. The event is raised after the lock is released, so subscriber code
            // never runs while holding it.
            lock (marketEventsLock)
            {
                IEnumerator<MarketEventRecord> enumerator = e.Value.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        MarketEventRecord record = enumerator.Current;
                        // Uses a linear search per incoming record, so n incoming records against
                        // m cached ones cost about n times m comparisons. If the update itself
                        // repeats a contract, the first copy is appended and the second overwrites
                        // it.
                        int num = this.marketEvents.FindIndex((MarketEventRecord x) => x.Contract == record.Contract);
                        if (num >= 0)
                        {
                            this.marketEvents[num] = record;
                        }
                        else
                        {
                            this.marketEvents.Add(record);
                        }
                    }
                }
                finally
                {
                    if (enumerator != null)
                    {
                        enumerator.Dispose();
                    }
                }
            }
            EventHandler<mFEventArgs<IList<MarketEventRecord>>> eventHandler = this.MarketEventRecordUpdated;
            if (eventHandler != null)
            {
                // Subscribers receive the incoming batch as it arrived, not the merged cache.
                eventHandler(this, e);
            }
        }
        /// <summary>
        /// Computes total margin according to Account.MarginType. The two fixed-open-price types
        /// take Account.OpenPriceMargin as it is. Every other type adds up a per-symbol formula
        /// over the distinct symbols of open positions, starting from zero.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private decimal CalculateTotalMargin()
        {
            decimal num = new decimal(0);
            try
            {
                if (Account.MarginType == FxServerAdapter.MarginType.FixedOpenPriceA || Account.MarginType == FxServerAdapter.MarginType.FixedOpenPriceB)
                {
                    // No per-symbol work is done in this branch, so missing instruments do not
                    // affect it.
                    num = (decimal)Account.OpenPriceMargin;
                }
                else
                {
                    // Grouping by Symbol yields each symbol once, so a symbol with three positions
                    // is priced once, by a helper that itself sums all three.
                    IList<string> list = (from p in this.openPositions
                                          group p by p.Symbol into n
                                          select n.Key).ToList<string>();
                    using (IEnumerator<string> enumerator = list.GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            string symbol = enumerator.Current;
                            Instrument instrument = this.GetInstrumentFromSymbol(symbol);
                            // Symbols with no instrument found add nothing, and neither do margin
                            // types not listed in the switch.
                            if (instrument != null)
                            {
                                switch (Account.MarginType)
                                {
                                    case FxServerAdapter.MarginType.RatioNet:
                                        num += this.CalculateCrossCurrencyMargin(symbol, instrument);
                                        continue;
                                    case FxServerAdapter.MarginType.RatioNoNet:
                                        num += this.CalculateSymbolMargin(symbol, instrument);
                                        continue;
                                    case FxServerAdapter.MarginType.FixedNet:
                                        num += this.CalculateHedgeMargin(symbol);
                                        continue;
                                    case FxServerAdapter.MarginType.FixedNoNet:
                                        num += this.CalculateSingleSideMargin(symbol);
                                        continue;
                                    case FxServerAdapter.MarginType.MaxAmountRatioNet:
                                        // The third argument here is 1, whereas CalculateNetMargin
                                        // passes 2 to the same helper.
                                        num += this.CalculateHedgedMarginInSettlement(symbol, instrument, 1);
                                        continue;
                                    // The Talvitia models share the formulas of FixedNet and FixedNoNet
                                    // here.
                                    case FxServerAdapter.MarginType.TalvitiaFixedNet:
                                        num += this.CalculateHedgeMargin(symbol);
                                        continue;
                                    case FxServerAdapter.MarginType.TalvitiaFixedNoNet:
                                        num += this.CalculateSingleSideMargin(symbol);
                                        continue;
                                    default:
                                        continue;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged as a warning and the sum built so far is returned. A
                // failure on the third symbol therefore still returns the margin of the first two.
                FxBroker.logger.Warn(ex, MessageResolver.Strings.Get(3580), new object[]
                {
                    
                });
            }
            return num;
        }
        /// <summary>
        /// Sums CalculateHedgedMarginInSettlement with argument 2 over each distinct open-position
        /// symbol that has an instrument, whatever the margin type. A failure is handled as in
        /// CalculateTotalMargin: it is logged and the partial sum is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private decimal CalculateNetMargin()
        {
            decimal num = new decimal(0);
            try
            {
                IList<string> list = (from p in this.openPositions
                                      group p by p.Symbol into n
                                      select n.Key).ToList<string>();
                using (IEnumerator<string> enumerator = list.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        string symbol = enumerator.Current;
                        Instrument instrument = this.GetInstrumentFromSymbol(symbol);
                        if (instrument != null)
                        {
                            num += this.CalculateHedgedMarginInSettlement(symbol, instrument, 2);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                FxBroker.logger.Warn(ex, MessageResolver.Strings.Get(3580), new object[]
                {
                    
                });
            }
            return num;
        }
        /// <summary>
        /// Computes netted fixed margin per contract: the unhedged excess is charged
        /// NewPositionMargin and the hedged amount HedgePositionMargin. With buys of 30000, sells
        /// of 10000, NewPositionMargin 40000, HedgePositionMargin 20000 and ContractSize 10000, the
        /// result is (20000*40000 + 10000*20000) / 10000 = 100000.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private decimal CalculateHedgeMargin(string symbol)
        {

            // The first position found for the symbol supplies the rates and contract size, which
            // are then applied to the amounts of all its positions.
            Position position = (from p in this.openPositions
                                 where p.Symbol == symbol
                                 select p).FirstOrDefault<Position>();
            decimal d = (from p in this.openPositions
                         where p.Symbol == symbol && p.BuySell == TradeSide.Buy
                         select p).Sum((Position p) => p.Amount);
            decimal d2 = (from p in this.openPositions
                          where p.Symbol == symbol && p.BuySell == TradeSide.Sell
                          select p).Sum((Position p) => p.Amount);
            return (Math.Abs(d - d2) * position.NewPositionMargin + Math.Min(d, d2) * position.HedgePositionMargin) / position.ContractSize;
        }
        /// <summary>
        /// Computes non-netted fixed margin: buys and sells are added together and every unit is
        /// charged NewPositionMargin. With buys of 30000, sells of 10000, NewPositionMargin 40000
        /// and ContractSize 10000, the result is 40000*40000/10000 = 160000.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private decimal CalculateSingleSideMargin(string symbol)
        {

            Position position = (from p in this.openPositions
                                 where p.Symbol == symbol
                                 select p).FirstOrDefault<Position>();
            decimal d = (from p in this.openPositions
                         where p.Symbol == symbol && p.BuySell == TradeSide.Buy
                         select p).Sum((Position p) => p.Amount);
            decimal d2 = (from p in this.openPositions
                          where p.Symbol == symbol && p.BuySell == TradeSide.Sell
                          select p).Sum((Position p) => p.Amount);
            return (d + d2) * position.NewPositionMargin / position.ContractSize;
        }
        /// <summary>
        /// Charges a ratio margin on the net amount, converted from the instrument's base currency.
        /// With buys of 10000, sells of 4000, BSD 0, an adjusted ask of 1.5, MarginRatio 0.04 and
        /// FixedSettlementExchangeRate 1.0: 6000*1.5 = 9000, times 0.04 gives 360, which is then
        /// passed through Util.roundToDouble.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private decimal CalculateCrossCurrencyMargin(string symbol, Instrument instrument)
        {

            Position position = (from p in this.openPositions
                                 where p.Symbol == symbol
                                 select p).FirstOrDefault<Position>();
            // When the fixed settlement rate is anything other than 1.0, the conversion target is
            // a resolved string instead of the account's settlement currency, and that fixed rate
            // also multiplies the result at the end.
            string text = (Account.FixedSettlementExchangeRate != 1.0) ? MessageResolver.Strings.Get(3636) : Account.SettlementCurrency;
            ExchangeRate exchangeRate = new ExchangeRate(instrument.BaseCurrency, text, this.core.DataProvider.LatestQuotesList);
            decimal d = (from p in this.openPositions
                         where p.Symbol == symbol && p.BuySell == TradeSide.Buy
                         select p).Sum((Position p) => p.Amount);
            decimal d2 = (from p in this.openPositions
                          where p.Symbol == symbol && p.BuySell == TradeSide.Sell
                          select p).Sum((Position p) => p.Amount);
            double num;
            // A net long is converted at the ask and a net short at the bid; equal amounts take
            // the ask branch and give zero. BSD 0 multiplies by the rate, and any other value
            // divides by it.
            if (d >= d2)
            {
                num = (double)(d - d2) * ((exchangeRate.BSD == 0) ? exchangeRate.AskPriceAdjusted : (1.0 / exchangeRate.AskPriceAdjusted));
            }
            else
            {
                num = (double)(d2 - d) * ((exchangeRate.BSD == 0) ? exchangeRate.BidPriceAdjusted : (1.0 / exchangeRate.BidPriceAdjusted));
            }
            // Writes the inputs to the diagnostic trace; this does not affect the result.
            Trace.WriteLine(string.Format(MessageResolver.Strings.Get(3646), new object[]
            {
                symbol,
                position.MarginRatio,
                exchangeRate.CounterRate,
                Account.FixedSettlementExchangeRate
            }));
            // The product is computed in double and only cast back to decimal after rounding, so
            // it carries double precision rather than decimal precision.
            return (decimal)Util.roundToDouble(num * (double)position.MarginRatio * Account.FixedSettlementExchangeRate, 2, 2);
        }
    }
}
