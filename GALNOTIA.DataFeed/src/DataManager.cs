/*
 * Keeps an in-memory market picture fed by an FxBroker and republishes it as Quote and History
 * events. Contract lists from PriceUpdated become Instrument objects and Quote snapshots. Streamed
 * prices from PriceStreamEvent update the matching instrument and then the stored quote for its
 * symbol. History requests go out through GetHistory; their partial responses are collected per
 * request id until the tail arrives, then merged into bars of the asked time frame. Subscribe and
 * Unsubscribe keep per-symbol counts that filter which quotes OnQuote passes on, and each of the
 * four collections has its own lock, with the stream path taking the instrument lock before the
 * quote lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GALNOTIA.Common;
using GALNOTIA.Common.Classes;
using GALNOTIA.Common.Enums;
using GALNOTIA.DataServer.CommonObjects;
using GALNOTIA.FxBroker;
using GALNOTIA.Interfaces;
using GALNOTIA.Interfaces.UserCode;
using zaldeMex.Settings;
using NLog;
using System.Diagnostics;
using System.Xml;
using Bar = GALNOTIA.Common.Classes.Bar;
using Instrument = GALNOTIA.Common.Classes.Instrument;
using Quote = GALNOTIA.Common.Classes.Quote;
using Contract = ixroRo.Contract;

namespace GALNOTIA.DataFeed
{
    /// <summary>
    /// What this class does is basically clone of MarketSessionManager in TraderApp. The reason to introduce this class
    /// is to faciliate strategies/indicators created in GALNOTIA, development, testing, investigating, etc, without any UI 
    /// involved. When real implementation inside a customer is being done, it may not be required, and the strategies and 
    /// indicators connect to real market session in GALNOTIA.
    /// </summary>
    public class DataManager
    {
        /// <summary>
        /// Source of the settings read during conversions: the current culture and
        /// FxServerClientVersion.
        /// </summary>
        private readonly ICore mCore;
        private readonly FxBroker.FxBroker mFxBroker;
        /// <summary>
        /// Lock object for _instruments; it holds no data of its own.
        /// </summary>
        private readonly object mInstruments;
        /// <summary>
        /// Pending history requests keyed by request id. Each one collects bars from partial
        /// responses until the tail response removes it.
        /// </summary>
        private readonly Dictionary<string, HistoryRequestState> mHistoryAggs;
        /// <summary>
        /// Latest quote per symbol. Entries are only created by OnQuote; process only replaces
        /// entries that already exist.
        /// </summary>
        private readonly Dictionary<string, Quote> mLastQuotes;
        private readonly List<Instrument> _instruments;
        private readonly Logger _log;
        /// <summary>
        /// Subscription count per symbol. A symbol passes the OnQuote filter while it has an entry
        /// here, and Unsubscribe removes the entry when the count reaches zero.
        /// </summary>
        private readonly Dictionary<string, int> mSubscribeTable;

        /// <summary>
        /// Raised with a list of quotes: by OnQuote for contract batches, and by process for single
        /// streamed updates.
        /// </summary>
        public event EventHandler<EventArgs<List<Quote>>> Quote;
        /// <summary>
        /// Raised with the request id and its merged bars, or with an empty list when an error
        /// message names the id.
        /// </summary>
        public event EventHandler<EventArgs<string, List<Bar>>> History;


        /// <summary>
        /// Merges a batch into mLastQuotes, then filters it to subscribed, viewable symbols before
        /// raising Quote. Known symbols are updated in place with UpdateQuote, and unknown ones are
        /// stored as given. The event is raised only when at least one symbol in the batch was new,
        /// so a batch of only known symbols updates the store without raising it.
        /// </summary>
        private void OnQuote(List<Quote> quotes)
        {
            var quotesWithHandler = false;
            lock (mLastQuotes)
            {
                foreach (var q in quotes)
                {
                    Quote t;
                    // Quotes without a symbol cannot be keyed, so they are skipped here and
                    // dropped by the filter below.
                    if (q.Symbol == null)
                        continue;
                    if (!mLastQuotes.TryGetValue(q.Symbol, out t))
                    {
                        mLastQuotes.Add(q.Symbol, q);
                        quotesWithHandler = true;
                    }
                    else
                        t.UpdateQuote(q);
                }
            }
            // The filtered list may be empty, and the event is still raised in that case if a new
            // symbol was stored.
            lock (mSubscribeTable)
                quotes = quotes.Where(x => x.Symbol != null && mSubscribeTable.ContainsKey(x.Symbol) && x.AllowView).ToList();

            if (quotesWithHandler && Quote != null)
                Quote(this, new EventArgs<List<Quote>>(quotes));
        }

        /// <summary>
        /// Applies one streamed price to the stored quote for symbol and raises Quote with it.
        /// Nothing happens when the symbol has no stored quote yet, so a contract list from
        /// PriceUpdated must arrive first. Adjusted prices are the raw price plus the spread
        /// adjustment: bid 1.2000 with actualBidAdjust -0.0002 gives BidPriceAdjusted 1.1998.
        /// </summary>
        private void process(string symbol, decimal bid, decimal ask, decimal low, decimal high, decimal actualBidAdjust, decimal actualAskAdjust, DateTime time, DateTime tradeDate, string tag = "", string id = "",List<PriceDepthItem> orderBook = null, decimal? low2 = null, decimal? high2 = null)
        {
            lock (mLastQuotes)
            {
                Quote l;
                if (mLastQuotes.TryGetValue(symbol, out l))
                {
                    // A clone carrying the new values replaces the dictionary entry instead of the
                    // stored object being edited.
                    l = (Quote) l.Clone();
                    l.AskPrice = ask;
                    l.AskPriceAdjusted = ask + actualAskAdjust;
                    l.BidPrice = bid;
                    l.BidPriceAdjusted = bid + actualBidAdjust;

                    // Price follows the bid.
                    l.Price = bid;
                    l.PriceTag = tag;
                    l.QuoteID = id;
                    l.High = high;
                    // The adjustment added to the high depends on the DisplayHighLowBidAsk switch,
                    // while the low always takes the bid adjustment.
                    if (FxConstants.DisplayHighLowBidAsk)
                        l.HighAdjusted = high + actualBidAdjust;
                    else
                        l.HighAdjusted = high + actualAskAdjust;
                    l.Low = low;
                    l.LowAdjusted = low + actualBidAdjust;

                    l.OrderBook = orderBook;
                    // Low2 and High2 are only overwritten when supplied; otherwise the clone keeps
                    // its previous values. Both take the ask adjustment.
                    if (low2 != null)
                    {
                        l.Low2 = low2.Value;
                        l.Low2Adjusted = l.Low2 + actualAskAdjust;
                    }
                    if (high2 != null)
                    {
                        l.High2 = high2.Value;
                        l.High2Adjusted = l.High2 + actualAskAdjust;
                    }

                    l.Time = time;
                    l.TradeDate = tradeDate;

                    mLastQuotes[symbol] = l;

                    // Only levels whose side is nonzero are selected for that side's adjustment,
                    // so an empty side stays at zero. This list is the same one already attached
                    // to the quote as OrderBook.
                    if (orderBook != null)
                    {
                        List<PriceDepthItem> items = orderBook.Where(x => x.Bid != 0).ToList();
                        items.ForEach(x => x.Bid = x.Bid + actualBidAdjust);
                        items = orderBook.Where(x => x.Ask != 0).ToList();
                        items.ForEach(x => x.Ask = x.Ask + actualAskAdjust);
                    }

                    // Raised while mLastQuotes is still locked and without the subscription filter
                    // that OnQuote applies.
                    if (Quote != null)
                    {
                        var quotes = new List<Quote>{l};
                        Quote(this, new EventArgs<List<Quote>>(quotes));
                    }
                }
            }
        }
        

        /// <summary>
        /// Returns a copy taken under the lock, so callers can enumerate it while the stream adds
        /// instruments.
        /// </summary>
        internal List<Instrument> GetInstrumentsSnapshot()
        {
            lock (mInstruments) return _instruments.ToList();
        }

        internal IList<Instrument> GetChartInstruments()
        {
            // Keeps instruments whose symbol appears in the broker's chart list and that are
            // viewable. Matching here is plain string equality, not GlobalHelper.EqualsSymbol.
            IList<string> symbols = mFxBroker.ChartInstrumentList.Select(x => x.Symbol).ToList();
            return GetInstrumentsSnapshot().Where(inst => symbols.Contains(inst.Symbol) && inst.AllowView).ToList();
        }

        public IList<Quote> LatestQuotesList
        {
            // The values are read under the same lock used elsewhere for this dictionary.
            get { lock (mLastQuotes) return mLastQuotes.Values.ToList(); }
        }

        /// <summary>
        /// Collects one part of a history response into its request state and, on the tail part,
        /// merges and publishes the bars. Responses with an unknown id are logged and ignored.
        /// </summary>
        private void mFxBroker_HistoryResponse(object sender, EventArgs<HistoryResponse> e)
        {
            GALNOTIA.Common.Log.Logger.Log(LogLevel.Trace, string.Format("Received event - HistoryResponse for request ID {0}, {1}", sender.ToString(), e.Value.ID));
            HistoryRequestState usersHistoryAgg;
            lock (mHistoryAggs)
            {
                if (!mHistoryAggs.TryGetValue(e.Value.ID, out usersHistoryAgg))
                {
                    GALNOTIA.Common.Log.Logger.Log(LogLevel.Trace, "History request ID not found in dataserver");
                    return;
                }
            }

            // Each server bar is converted to a Bar with decimal prices and a long volume, then
            // appended to the request's live list.
            usersHistoryAgg.GetBars().AddRange(e.Value.Bars.Select(_ => new Bar
            {
                BarTime = _.Date, 
                Open = (decimal) _.Open, 
                High = (decimal) _.High, 
                Low = (decimal) _.Low, 
                Close = (decimal)_.Close, 
                Volume = (long) _.Volume
            }).ToList());
             
             // Non-tail parts stop here, and the request stays pending for the next part.
             if (!e.Value.Tail) 
             {
                 GALNOTIA.Common.Log.Logger.Log(LogLevel.Trace, "History response from server is not the last part.");
                 return;
             }
             // The request is removed before merging, so a later part with the same id finds no
             // state and is ignored.
             lock (mHistoryAggs) mHistoryAggs.Remove(e.Value.ID);
             // Sorting by time lets consecutive bars of one period be merged in a single pass.
             var bars = usersHistoryAgg.GetBars().ToList().OrderBy(_ => _.BarTime).ToList();
             var receivedBars = new List<Bar>();
             var curBarTime = DateTime.MinValue; 
             foreach (var bar in bars)
             {
                 // IsNewBar decides from the time frame whether this bar starts a new period,
                 // tracking the current period through curBarTime.
                 bool? isNewBar = GlobalHelper.IsNewBar(bar.BarTime, usersHistoryAgg.GetTimeFrame(), ref curBarTime);
                 // Null means the time frame is not defined; merging stops and the bars built so
                 // far are still published.
                 if (isNewBar == null)
                 {
                     _log.Error("Time Frame is not defined");
                     break;
                 }
                 if(isNewBar == true)
                 {
                     receivedBars.Add(bar);
                     curBarTime = bar.BarTime; //update curBarTime
                 }
                 else
                 {
                     // A bar in the same period folds into the last one: high is the max, low the
                     // min, close the latest close, and volumes add, while open stays from the
                     // first bar. For H4 built from 30-minute bars, the eight bars of one period
                     // become one.
                     var b3 = receivedBars.Last();
                        b3.High = Math.Max(b3.High, bar.High);
                        b3.Low = Math.Min(b3.Low, bar.Low);
                        b3.Close = bar.Close;
                        b3.Volume += bar.Volume; 
                 }
             }
             // Only the most recent GetRequestedBars bars are sent; with fewer built, Skip gets a
             // negative count and all are sent. E.g. 10 requested and 12 built drops the first 2.
             if(History != null)
                History(this, new EventArgs<string, List<Bar>>(e.Value.ID, receivedBars.Skip(receivedBars.Count - usersHistoryAgg.GetRequestedBars()).ToList()));
        }

        /// <summary>
        /// Treats an error message as the failure of the first pending request whose id occurs in
        /// its text. That request is removed and an empty bar list is published for its id.
        /// Messages naming no pending id are ignored.
        /// </summary>
        private void mFxBroker_ErrorInfoResponse(object sender, EventArgs<string> e)
        {
            string hisId;
            lock (mHistoryAggs)
            {
                var hisIds = mHistoryAggs.Keys.Where(x => e.Value.Contains(x));
                hisId = hisIds.FirstOrDefault();
                if (hisId != null)
                    mHistoryAggs.Remove(hisId);
            }

            if (!string.IsNullOrEmpty(hisId))
            {
                if (History != null)
                    History(this, new EventArgs<string, List<Bar>>(hisId, new List<Bar>())); //send empty for error;
            }
        }

        /// <summary>
        /// Creates the collections, stores the two dependencies and hooks four broker events, so
        /// handlers can run as soon as the subscriptions are made. A null core or fxBroker throws
        /// ArgumentNullException before any subscription.
        /// </summary>
        public DataManager(ICore core, FxBroker.FxBroker fxBroker)
        {
            mHistoryAggs = new Dictionary<string, HistoryRequestState>();
            _instruments = new List<Instrument>();
            mInstruments = new object();
            mLastQuotes = new Dictionary<string, Quote>();
            _log = LogManager.GetCurrentClassLogger();
            mSubscribeTable = new Dictionary<string, int>();

            mCore = core;
            mFxBroker = fxBroker;

            if (core == null) throw new ArgumentNullException("core");
            if (fxBroker == null) throw new ArgumentNullException("fxBroker");

            mFxBroker.HistoryResponse += mFxBroker_HistoryResponse;
            mFxBroker.ErrorInfoResponse += mFxBroker_ErrorInfoResponse;
            mFxBroker.PriceUpdated += mFxBroker_PriceUpdated;
            mFxBroker.PriceStreamEvent += mFxBroker_PriceStreamEvent;
        }

        /// <summary>
        /// Applies one streamed price to the instrument whose ContractName matches, then forwards
        /// the instrument's resulting values to process; prices for unknown contracts are dropped.
        /// The whole update runs under the instrument lock, and process then takes the quote lock,
        /// so other code taking both must keep that order.
        /// </summary>
        private void mFxBroker_PriceStreamEvent(object sender, EventArgs<FxServerAdapter.Quote> e)
        {
            Instrument inst=null;
            lock (mInstruments)
            {
                inst = _instruments.Where(i => i.ContractName == e.Value.ContractName).FirstOrDefault();

                if (inst != null)
                {
                    decimal? High = null;
                    decimal? Low = null;
                    decimal? High2 = null;
                    decimal? Low2 = null;

                    // Missing high and low values stay null and are passed on as null.
                    if (e.Value.High != null)
                        High = (decimal)e.Value.High;

                    if (e.Value.Low != null)
                        Low = (decimal)e.Value.Low;

                    if (e.Value.AskHigh != null)
                        High2 = (decimal)e.Value.AskHigh;

                    if (e.Value.AskLow != null)
                        Low2 = (decimal)e.Value.AskLow;

                    List<PriceDepthItem> orderBook = new List<PriceDepthItem>();

                    // Depth is parsed only when the account may view price depth; otherwise an
                    // empty order book is passed on.
                    if( mFxBroker.Account.viewPriceDepth == true)
                    {
                        var depth = (e.Value.OrderBook != null) ? e.Value.OrderBook : string.Empty;

                        if (depth != string.Empty)
                        {
                            // Levels are separated by ',', fields by '|'. A level is kept only
                            // when it has exactly four fields that all parse as numbers in the
                            // current culture; others are skipped.
                            var depthdetails = depth.Split(',');

                            decimal totalBid = 0;
                            decimal totalAsk = 0;
                            for (int i = 0; i < depthdetails.Length; i++)
                            {
                                var depthdata = depthdetails[i].Split('|');
                                decimal quote;
                                decimal volumebid;
                                decimal asksVol;
                                decimal askcumulativeVol;


                                if (depthdata.Length == 4 && 
                                    decimal.TryParse(depthdata[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentCulture, out quote) &&
                                    decimal.TryParse(depthdata[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentCulture, out volumebid) &&
                                    decimal.TryParse(depthdata[2], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentCulture, out asksVol) &&
                                    decimal.TryParse(depthdata[3], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentCulture, out askcumulativeVol))
                                {

                                    // Bid volume and cumulative ask volume are scaled down by 10
                                    // to the power AmountDigits, while the third field is kept as
                                    // parsed. E.g. AmountDigits 2 turns 150000 into 1500.
                                    volumebid = volumebid / (decimal)Math.Pow(10, inst.AmountDigits);
                                    askcumulativeVol = askcumulativeVol / (decimal)Math.Pow(10, inst.AmountDigits);
                                    // Totals run over the kept levels: bid volumes 1 and 2 on the
                                    // first two levels give totals 1 and 3.
                                    totalBid = (i == 0) ? volumebid : totalBid + volumebid;
                                    totalAsk = (i == 0) ? askcumulativeVol : totalAsk + askcumulativeVol;
                                    orderBook.Add(new PriceDepthItem(quote, volumebid, totalBid, asksVol, askcumulativeVol, totalAsk));
                                }
                            }

                        }
                    }
                    
                    // QuoteTime must have a value here. The instrument applies the raw prices
                    // first, so process receives the instrument's bid, ask, ranges and spread
                    // adjustments.
                    inst.UpdateQuote((decimal)e.Value.Bid, (decimal)e.Value.Ask, Low, High, e.Value.QuoteTime.Value,
                        e.Value.TradeDate, e.Value.PriceTag, e.Value.QuoteID, Low2, High2);

                    process(inst.Symbol, inst.Bid, inst.Ask,
                        inst.Low, inst.High, inst.ActualBidSpreadAdjust,
                        inst.ActualAskSpreadAdjust,
                        e.Value.QuoteTime.Value,
                        e.Value.TradeDate,
                        e.Value.PriceTag,
                        e.Value.QuoteID,
                        orderBook,
                        inst.Low2,
                        inst.High2);
                }
            }
        }



        /// <summary>
        /// Returns the stored quote object itself, or null when the symbol has no entry.
        /// </summary>
        public Quote GetQuote(string symbol)
        {
            lock (mLastQuotes)
            {
                Quote q;
                if (mLastQuotes.TryGetValue(symbol, out q)) return q;
            }
            return null;
        }

        /// <summary>
        /// Wraps a symbol for a history request, always typed as an Fx instrument.
        /// </summary>
        private SymbolItem ConvertSymbol(string symbol)
        {
            return new SymbolItem
            {
                Symbol = symbol,
                Type = GALNOTIA.DataServer.CommonObjects.Instrument.Fx
            };
        }

        /// <summary>
        /// Counts subscriptions, so a symbol subscribed twice needs two Unsubscribe calls before
        /// its quotes stop passing the OnQuote filter.
        /// </summary>
        public void Subscribe(string symbol)
        {
            lock (mSubscribeTable)
            {
                if (!mSubscribeTable.ContainsKey(symbol)) mSubscribeTable.Add(symbol, 0);
                mSubscribeTable[symbol]++;
            }
        }

        public void Unsubscribe(string symbol)
        {
            lock (mSubscribeTable)
            {

                // Unsubscribing a symbol that was never subscribed is ignored; the entry is
                // removed once its count reaches zero.
                if (!mSubscribeTable.ContainsKey(symbol)) return;
                mSubscribeTable[symbol]--;
                if (mSubscribeTable[symbol] > 0) return;
                mSubscribeTable.Remove(symbol);
            }
        }

        /// <summary>
        /// Registers a pending request under id and sends a history request to the broker; results
        /// arrive later through the History event. Larger time frames are requested as smaller
        /// server bars and merged when the tail response arrives.
        /// </summary>
        public void GetHistory(string id, string symbol, TimeFrame tf, int bars)
        {
            // The mapping is used only by the default branch: H1, H4 and MN1 have no mapping
            // there, and W1 is handled by its own case below.
            var periodicityTimeframeSetting = MatchWithServer(tf);
            Periodicity periods = Periodicity.EveryMinute;
            int interval = 0;
            int actualbars = bars;
            switch (tf)
            {
                // H1 asks for 30-minute bars, two per requested bar. H4 asks for eight per bar, so
                // 10 H4 bars become a request for 80 thirty-minute bars.
                case TimeFrame.H1:
                    interval = 30;
                    periods = Periodicity.EveryMinute;
                    actualbars = bars * 2;
                    break;
                case TimeFrame.H4:
                    interval = 30;
                    periods = Periodicity.EveryMinute;
                    actualbars = bars * 2 * 4;
                    break;
                // W1 and MN1 use daily bars: 7 and 30 per requested bar.
                case TimeFrame.W1:
                    interval = 1;
                    periods = Periodicity.EveryDay;
                    actualbars = bars * 7;
                    break;
                case TimeFrame.MN1:
                    interval = 1;
                    periods = Periodicity.EveryDay;
                    actualbars = bars * 30;
                    break;
                default:
                    interval = periodicityTimeframeSetting.Item2;
                    periods = periodicityTimeframeSetting.Item1;
                    actualbars = bars;
                    break;
            }




            // The state keeps both counts: the server count to request, and the requested count
            // used to trim the merged result.
            var agg = new HistoryRequestState();
            agg.SetTimeFrame(tf);
            agg.SetRequestedBars(bars);
            agg.SetBarsCount(actualbars);
            agg.SetInterval(interval);
            agg.SetPeriodicity(periods);

            lock (mHistoryAggs)
            {
                // If id is already pending, the existing state is kept and the request is still
                // sent, so its parts go to the earlier state.
                if (!mHistoryAggs.Keys.Contains(id))
                   mHistoryAggs.Add(id, agg);
            }
            var hist = new HistoryParameters
            {
                Id = id,
                Symbol = ConvertSymbol(symbol),
                BarsCount = agg.GetBarsCount(),
                Periodicity = agg.GetPeriodicity(),
                Interval = agg.GetInterval(),
                TimeFrame = tf
            };

            mFxBroker.Send(new HistoryRequest(hist));
        }

        /// <summary>
        /// Get Instrument From List by the given symbol
        /// </summary>
        /// <param name="symbol"></param>
        /// <returns></returns>
        public Instrument GetInstrumentBySymbol(string symbol)
        {
            // Matching uses GlobalHelper.EqualsSymbol and returns the first match or null. C#
            // locks are reentrant, so this can be called while the instrument lock is already
            // held, as the update methods do.
            lock (mInstruments)
            {
                return _instruments.Where(instrument => GlobalHelper.EqualsSymbol(symbol, instrument.Symbol)).FirstOrDefault();
            }
        }

        /// <summary>
        /// Get Instrument From List by the given contract
        /// </summary>
        /// <param name="contract"></param>
        /// <returns></returns>
        public Instrument GetInstrumentByContract(string contract)
        {
            lock (mInstruments)
            {
                // Compares against Contract, which ConvConstractToInstrument fills from
                // ContractName.
                return _instruments.Where(instrument => GlobalHelper.EqualsSymbol(contract, instrument.Contract)).FirstOrDefault();
            }
        }

        /// <summary>
        /// Adds instruments for new symbols and updates existing ones from a contract list,
        /// processed in CurrOrder order. Contracts with an empty symbol are written to the trace
        /// table but create nothing.
        /// </summary>
        public void UpdateInstrumentSettings(List<Contract> constractList)
        {
            // Sorting reassigns the local variable, so the caller's list keeps its order.
            constractList = constractList.OrderBy(_ => _.CurrOrder).ToList();
            var sb = new StringBuilder(Environment.NewLine + string.Format("Symbol, Viewable, Tradable, GlobalView, GlobalTrade, BSD, Direct, ConvQuote, CRate, BCur, CCur") + Environment.NewLine).AppendLine();

            lock (mInstruments)
            {
                foreach (var c in constractList)
                {
                    sb.AppendLine(String.Format("{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}, {10}", 
                        c.symbol, c.AllowView, c.AllowTrade, c.GlobalAllowView, c.GlobalAllowTrade, c.BSD,
                        c.BaseDirectQuote, c.CounterDirectQuote, c.CounterRate, c.BaseCurrency, c.CounterCurrency
                        ));

                    if (!String.IsNullOrEmpty(c.symbol))
                    {
                        Instrument i = GetInstrumentBySymbol(c.symbol);
                        if (i == null)
                            _instruments.Add(ConvConstractToInstrument(mCore.Settings.CurrentCulture, c));
                        else
                        {
                            // Existing instruments are updated in place, so references handed out
                            // earlier see the new settings.
                            i.UpdateSettings(mCore.Settings.CurrentCulture, c, mCore.Settings.FxServerClientVersion);
                        }
                    }
                }
                Trace.WriteLine(sb.ToString());
            }
        }

        /// <summary>
        /// Merges a contract list into the instruments, then turns every contract into a quote for
        /// OnQuote. The instrument lock is released before OnQuote takes the quote lock.
        /// </summary>
        private void mFxBroker_PriceUpdated(object sender, EventArgs<IList<Contract>> e)
        {
            var contracts = e.Value.OrderBy(_ => _.CurrOrder).ToList();

            lock (mInstruments)
            {
                foreach (var c in contracts)
                {
                    // A full Instrument is built for every contract but is added only when its
                    // symbol is new. For existing symbols the contract is applied through
                    // UpdateSettings and the built object is dropped.
                    var inst = ConvConstractToInstrument(mCore.Settings.CurrentCulture, c);

                    Instrument i = GetInstrumentBySymbol(inst.Symbol);
                    if (!String.IsNullOrEmpty(inst.Symbol))
                    {
                        if (i == null)
                            _instruments.Add(inst);
                        else
                        {
                            i.UpdateSettings(mCore.Settings.CurrentCulture, c, mCore.Settings.FxServerClientVersion);
                        }
                    }
                }
            }

            // Quotes are built for all contracts; OnQuote skips those whose symbol is null.
            var quotes = contracts.Select(x => ConvConstractToQuote(x)).ToList();
            OnQuote(quotes);
        }


        /// <summary>
        /// Builds an Instrument from a contract. sCulture selects the display name, and the client
        /// version selects which high and low fields seed the quote.
        /// </summary>
        private Instrument ConvConstractToInstrument(string sCulture, Contract cc)
        {
            var i = new Instrument();

            i.Symbol = cc.symbol;
            i.Contract = cc.ContractName;
            i.Type = InstrumentType.Unknown;
            i.CurrencyType = cc.CurrencyType;
            i.BaseCurrency = cc.BaseCurrency;
            i.CounterCurrency = cc.CounterCurrency;
            i.ContractSize = (decimal)cc.ContractSize;
            i.Source = cc.source;

            i.Digits = cc.DecimalPlace;
            i.OrderPips = cc.OrderPips;
            i.OrderPipsAsk = cc.OrderPipsAsk;
            i.DirectQuote = cc.DirectQuote;

            i.Status = EnumConversionHelper.ConvertTradeStatus(cc.status);

            i.Open = (decimal)cc.Open;
            i.Volume = (long)cc.volume;

            i.PrevClose = (decimal)cc.PrevClose;
            i.FeedTime = cc.feedTime;
            i.ArrivedTime = cc.arrivedTime;
            i.ProcessedTime = cc.processedTime;

            i.ContractName = cc.ContractName;

            i.BuyInterest = (decimal)cc.AskInterestRate;
            i.SellInterest = (decimal)cc.BidInterestRate;
            // Viewing also requires AllowTrade, so a contract that is viewable but not tradable is
            // not viewable here.
            i.AllowTrade = cc.AllowTrade && cc.GlobalAllowTrade;
            i.AllowView = cc.AllowTrade && cc.AllowView && cc.GlobalAllowView;
            i.ActualAskSpreadAdjust = (decimal)cc.ActualAskSpreadAdjust;
            i.ActualBidSpreadAdjust = (decimal)cc.ActualBidSpreadAdjust;

            // Limit distances are one less than the order pips, e.g. OrderPips 5 gives 4.
            i.LimitOrderBS = (decimal)cc.OrderPips - 1;
            i.LimitOrderBSAsk = (decimal)cc.OrderPipsAsk - 1;

            i.TrailingStopMin = (decimal)(cc.MinimumTrailingStop);
            i.TrailingStopMax = (decimal)(cc.MaximumTrailingStop);

            i.TradeDateofQuote = mFxBroker.TradeDate;
            i.CurrOrder = cc.CurrOrder;
            // A MaxLot of -1 falls back to GlobalMaxLot.
            i.MaxLot = (decimal)cc.MaxLot == -1 ? (decimal)cc.GlobalMaxLot : (decimal)cc.MaxLot;
            if (cc.NormalTradingHours != null)
            {
                // Trading hours are taken only for the local machine's current day of week; with
                // no entry for that day, StartTime and EndTime are not set.
                if (cc.NormalTradingHours.ContainsKey(DateTime.Now.DayOfWeek))
                {
                    // Server's time zone
                    i.StartTime = cc.NormalTradingHours[DateTime.Now.DayOfWeek].tsStartTrade;
                    i.EndTime = cc.NormalTradingHours[DateTime.Now.DayOfWeek].tsEndTrade;

                }
            }
            i.DisplayName = Util.GetDisplayByCulture(sCulture, cc.EnglishDisplay, cc.TChineseDisplay, cc.SChineseDisplay, cc.JapaneseDisplay);

            if (mCore.Settings.FxServerClientVersion.CompareTo(new Version("1.33.2.0")) < 0)
                i.UpdateQuote((decimal)cc.bid, (decimal)cc.ask, (decimal)cc.bidlow, (decimal)cc.askhigh, cc.feedTime,
                    mFxBroker.TradeDate,
                    cc.PriceTag,
                    cc.QuoteID);
            else
                 i.UpdateQuote((decimal)cc.bid, (decimal)cc.ask, (decimal)cc.bidlow, (decimal)cc.bidhigh, cc.feedTime,
                    mFxBroker.TradeDate,
                    cc.PriceTag,
                    cc.QuoteID,
                    (decimal)cc.asklow,
                    (decimal)cc.askhigh);


            return i;
        }


        /// <summary>
        /// Builds a Quote from a contract, with prices and ranges plus spread adjustments and an
        /// order book parsed from the MKDepth XML. Sizes and volume are set to zero.
        /// </summary>
        private Quote ConvConstractToQuote(Contract cc)
        {
            var q = new Quote();

            q.Symbol = cc.symbol;


            q.ContractName = cc.ContractName;
            q.DisplayName = Util.GetDisplayByCulture(mCore.Settings.CurrentCulture, cc.EnglishDisplay, cc.TChineseDisplay, cc.SChineseDisplay, cc.JapaneseDisplay);

            q.BaseCurrency = cc.BaseCurrency;
            q.CounterCurrency = cc.CounterCurrency;
            q.BSD = cc.BSD;

            q.Time = cc.arrivedTime;
            q.AskPrice = (decimal)cc.ask;
            q.AskPriceAdjusted = (decimal)(cc.ask + cc.ActualAskSpreadAdjust);
            q.AskSize = (long)0;
            q.BidPrice = (decimal)cc.bid;
            q.BidPriceAdjusted = (decimal)(cc.bid + cc.ActualBidSpreadAdjust);

            q.Price = (decimal)cc.bid;

            q.BidSize = (long)0;
            q.Volume = (long)0;

            double highest = cc.bidhigh;
            if (mCore.Settings.FxServerClientVersion.CompareTo(new Version("1.33.2.0")) < 0)
            {
                highest = cc.askhigh;
            }

            q.High = (decimal)highest;
            if (FxConstants.DisplayHighLowBidAsk)
                q.HighAdjusted = (decimal)(highest + cc.ActualBidSpreadAdjust);
            else
                q.HighAdjusted = (decimal)(highest + cc.ActualAskSpreadAdjust);

            q.Low = (decimal)cc.bidlow;
            q.LowAdjusted = (decimal)(cc.bidlow + cc.ActualBidSpreadAdjust);

            // The second range always comes from the ask values, with the ask adjustment added.
            q.High2 = (decimal)cc.askhigh;
            q.High2Adjusted = (decimal)(cc.askhigh + cc.ActualAskSpreadAdjust);

            q.Low2 = (decimal)cc.asklow;
            q.Low2Adjusted = (decimal)(cc.asklow + cc.ActualAskSpreadAdjust);

            q.AllowView = cc.AllowTrade && cc.AllowView && cc.GlobalAllowView;
            q.AllowTrade = cc.AllowTrade && cc.GlobalAllowTrade;
            q.Source = QuoteSource.Contract;

            q.BuyInterest = (decimal)cc.AskInterestRate;
            q.SellInterest = (decimal)cc.BidInterestRate;
            q.InterestMethod = cc.IntestMethod;
            q.Digits = cc.DecimalPlace;
            q.LimitOrderBS = (decimal)cc.OrderPips - 1;
            q.LimitOrderBSAsk = (decimal)cc.OrderPipsAsk - 1;

            q.TrailingStopMax = (double)(cc.MaximumTrailingStop);
            q.TrailingStopMin = (double)(cc.MinimumTrailingStop);

            q.TradeDate = mFxBroker.TradeDate;
            q.PriceTag = cc.PriceTag;
            q.QuoteID = cc.QuoteID;

            List<PriceDepthItem> orderBook = new List<PriceDepthItem>();
            if (cc.MKDepth != null && cc.MKDepth != "")
            {
                XmlDocument doc = new XmlDocument();
                // A null XmlResolver keeps the document from resolving external resources.
                // Malformed XML makes LoadXml throw out of the conversion.
                doc.XmlResolver = null;
                doc.LoadXml(cc.MKDepth);
                var nodes = doc.SelectNodes("MKDepthList/MKDepth");

                decimal totalBid = 0;
                decimal totalAsk = 0;

                int count = 0;
                foreach (XmlNode node in nodes)
                {
                    // Only MKDepth nodes with a Quote child produce a level; any other missing or
                    // unparsable field becomes zero.
                    if (node.SelectSingleNode("Quote") != null)
                    {
                        decimal quote;
                        // The first price of the level is read from VolumeAsk, plus the bid
                        // adjustment.
                        if (node.SelectSingleNode("VolumeAsk") != null)
                        {
                            if (decimal.TryParse(node.SelectSingleNode("VolumeAsk").InnerText, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentCulture, out quote))
                                quote += (decimal)cc.ActualBidSpreadAdjust;
                            else
                                quote = 0;
                        }
                        else
                            quote = 0;

                        decimal volumebid;
                        if (node.SelectSingleNode("BidVolume") != null)
                        {
                            if (!decimal.TryParse(node.SelectSingleNode("BidVolume").InnerText, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentCulture, out volumebid))
                                volumebid = 0;
                            else
                            {
                                // Volumes are divided by the contract size truncated to int, e.g.
                                // 500000 with ContractSize 100000 gives 5. Unparsed volumes add
                                // nothing to the running totals.
                                volumebid = volumebid / (int)cc.ContractSize;
                                totalBid = (count == 0) ? volumebid : totalBid + volumebid;
                            }
                        }
                        else
                            volumebid = 0;


                        decimal asksVol;
                        // The ask-side price is read from Quote, plus the ask adjustment.
                        if (node.SelectSingleNode("Quote") != null)
                        {
                            if (decimal.TryParse(node.SelectSingleNode("Quote").InnerText, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentCulture, out asksVol))
                                asksVol += (decimal)cc.ActualAskSpreadAdjust;
                            else
                                asksVol = 0;
                        }
                        else
                            asksVol = 0;

                        decimal askcumulativeVol;
                        if (node.SelectSingleNode("AskVolume") != null)
                        {
                            if (!decimal.TryParse(node.SelectSingleNode("AskVolume").InnerText, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentCulture, out askcumulativeVol))
                                askcumulativeVol = 0;
                            else
                            {
                                askcumulativeVol = askcumulativeVol / (int)cc.ContractSize;
                                totalAsk = (count == 0) ? askcumulativeVol : totalAsk + askcumulativeVol;
                            }
                        }
                        else
                            askcumulativeVol = 0;
                        // count only grows for kept nodes, so the totals restart on the first kept
                        // level.
                        count++;
                        orderBook.Add(new PriceDepthItem(quote, volumebid, totalBid, asksVol, askcumulativeVol, totalAsk));
                    }
                }
            }

            q.OrderBook = orderBook;
            return q;
        }

        /// <summary>
        /// convert a bunch of High, Open, Low, Close interval to Periodicity and Interval(like 1, 2)
        /// </summary>
        /// <param name="tf"></param>
        /// <returns></returns>
        private Tuple<Periodicity, int> MatchWithServer(TimeFrame tf)
        {
            // Maps minute and daily time frames to a periodicity and interval, e.g. M15 to
            // EveryMinute with 15; any other frame returns null.
            switch (tf)
            {
                case TimeFrame.M1:
                    return new Tuple<Periodicity, int>(Periodicity.EveryMinute, 1);
                case TimeFrame.M5:
                    return new Tuple<Periodicity, int>(Periodicity.EveryMinute, 5);
                case TimeFrame.M15:
                    return new Tuple<Periodicity, int>(Periodicity.EveryMinute, 15);
                case TimeFrame.M30:
                    return new Tuple<Periodicity, int>(Periodicity.EveryMinute, 30);
                case TimeFrame.D1:
                    return new Tuple<Periodicity, int>(Periodicity.EveryDay, 1);
                case TimeFrame.W1:
                    return new Tuple<Periodicity, int>(Periodicity.EveryDay, 7);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Per-request history state: the parameters sent to the server, the count to keep after
        /// merging, and the bar list that response parts are appended to.
        /// </summary>
        private class HistoryRequestState
        {
            private int _requestedBars;
            private TimeFrame _timeFrame;
            private int _barsCount;
            private int _interval;
            private Periodicity _periodicity;
            private List<Bar> _bars;


            public int GetRequestedBars()
            {
                return _requestedBars;
            }

            public void SetRequestedBars(int value)
            {
                _requestedBars = value;
            }

            public TimeFrame GetTimeFrame()
            {
                return _timeFrame;
            }

            public void SetTimeFrame(TimeFrame value)
            {
                _timeFrame = value;
            }

            public int GetBarsCount()
            {
                return _barsCount;
            }

            public void SetBarsCount(int value)
            {
                _barsCount = value;
            }

            public int GetInterval()
            {
                return _interval;
            }

            public void SetInterval(int value)
            {
                _interval = value;
            }

            public Periodicity GetPeriodicity()
            {
                return _periodicity;
            }

            public void SetPeriodicity(Periodicity value)
            {
                _periodicity = value;
            }

            /// <summary>
            /// Returns the live list rather than a copy, so appending to the result fills the
            /// request state.
            /// </summary>
            public List<Bar> GetBars()
            {
                return _bars;
            }

            private void SetBars(List<Bar> value)
            {
                _bars = value;
            }

            /// <summary>
            /// The bar list is created here, so GetBars never returns null.
            /// </summary>
            public HistoryRequestState()
            {
                SetBars(new List<Bar>());
            }
        }
    }
}
