/*
 * Holds the live display state for one watched instrument and rebuilds it from each incoming
 * quote. A caller passes quotes to UpdateFromQuote, which, under a lock, drops quotes for other
 * symbols and assigns LastQuote. That setter raises a LastQuote notification, and the
 * OnPropertyChanged override answers it by running UpdateView. UpdateView derives the rounded bid
 * and ask, their change amounts, the split price strings, the spread, the highs and lows, and a
 * depth-limited copy of the order book. Calling UpdateFromQuote with null acts as a reset tick
 * that zeroes the change amounts once enough time has passed since the last quote. Digits and
 * NumDepth shape the rounding, splitting, spread and depth copy, so they need to be set before
 * quotes arrive.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using GALNOTIA.Common;
using GALNOTIA.Common.Classes;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.MVVM;
using GALNOTIA.UserSettings;
using GALNOTIA.Views.Properties;
using GALNOTIA.ViewModelInterfaces;
using zaldeMex.Settings;
using NLog;

namespace GALNOTIA.ViewModels
{
    /// <summary>
    /// Most setters compare against the stored value and raise a notification only on a real
    /// change. The exceptions are ContractSize, which never notifies, and the text and order-pips
    /// properties, which notify on every assignment.
    /// </summary>
    [DebuggerDisplay("Symbol: {Symbol}")]
    public class WatchItemViewModel : ViewModelBase, IWatchItemViewModel
    {
        /// <summary>
        /// Serialises calls to UpdateFromQuote. UpdateView runs inside this lock because it is
        /// reached through the LastQuote setter, but direct property setters are not guarded by it.
        /// </summary>
        private readonly object _padlock = new object();
        /// <summary>
        /// Supplies the settings that CurrentPriceTheme reads and whose PriceThemeChanged event the
        /// constructor subscribes to.
        /// </summary>
        private readonly ICore _core;
        private decimal _contractSize;
        private bool _allowView;
        private bool _allowTrade;
        private bool _bsd;
        private decimal _price;
        private long _volume;
        private DateTime _date;
        private string _symbol;
        private string _contractName;
        private string _displayName;
        private string _bidTitle;
        private string _askTitle;
        private int _numDepth;
        private decimal _bid;
        private string _bidLeft;
        private string _bidMid;
        private string _bidRight;
        /// <summary>
        /// Receives the trade date of the last quote handled by UpdateView.
        /// </summary>
        private DateTime _oldTime;
        private decimal _ask;
        private string _askLeft;
        private string _askMid;
        private string _askRight;
        private long _askSize;
        private long _bidSize;
        private decimal _open;
        private decimal _high;
        private decimal _low;
        private decimal _high2;
        private decimal _low2;
        private decimal _buyInterest;
        private decimal _sellInterest;
        private int _interestMethod;
        private int _digits;
        private decimal _bidChange;
        private decimal _askChange;
        private decimal _highChange;
        private decimal _lowChange;
        private decimal _spread;
        private string _lotSizeText;
        private decimal _lotSize;
        private string _slippageText;
        private string _slOrderPipsText;
        private string _tpOrderPipsText;
        private int _slippage;
        private int _minOrderPips;
        private string _lotStringFormat;
        private decimal _minLot;
        private decimal _stepLot;
        private int _slOrderPips;
        private int _tpOrderPips;
        private bool _slOrderPipsApplied;
        private bool _tpOrderPipsApplied;
        /// <summary>
        /// Holds clones made by UpdateView, not the quote's own depth items, so the next quote's
        /// levels are compared against a snapshot that later quote mutations cannot alter.
        /// </summary>
        private List<PriceDepthItem> _orderBook;
        private Quote _lastQuote;
        /// <summary>
        /// Set after each accepted quote and read by the null-quote path of UpdateFromQuote to
        /// decide when the colour-change values may be cleared.
        /// </summary>
        private DateTime _lastQuoteTime;
        private readonly Logger _logger;

        /// <summary>
        /// Instantiate a WatchItemViewModel bound to the given core.
        /// </summary>
        /// <param name="core"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WatchItemViewModel(ICore core)
        {
            // The logger and core are assigned before any property setter runs, so later setter
            // calls that raise notifications already have them in place.
            _logger = LogManager.GetCurrentClassLogger();
            _core = core;
            // CurrentPriceTheme has no backing field, so this handler is the only way bound views
            // learn that the theme changed.
            _core.Settings.PriceThemeChanged += (c, d) => OnPropertyChanged("CurrentPriceTheme");

            Symbol = string.Empty;
            ContractName = string.Empty;
            DisplayName = string.Empty;

            // This is a chained assignment that starts from Digits = 0, with each assigned value
            // feeding the next setter. Every field already holds its default of zero, so each
            // setter returns early and no notifications are raised.
            Open = High = Low = Bid = Ask = BidChange = AskChange = Volume = Digits = 0;

            AllowTrade = false;
            AllowView = false;
            _oldTime = DateTime.MinValue;
        }

        /// <summary>
        /// The private setter is the trigger for the whole refresh: a successful assignment raises
        /// LastQuote, and OnPropertyChanged then calls UpdateView.
        /// </summary>
        public Quote LastQuote
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _lastQuote;}
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                // If the incoming quote is equal to the stored one, UpdateView is not run, so
                // re-sending the same quote object does not recompute anything.
                if (Equals(value, _lastQuote))
                {
                    return;
                }
                _lastQuote = value;
                OnPropertyChanged("LastQuote");
            }
        }


        /// <summary>
        /// Read-only and always reads the current setting. Its change notification comes only from
        /// the PriceThemeChanged subscription in the constructor.
        /// </summary>
        public PriceThemeEnum CurrentPriceTheme
        { [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _core.Settings.PriceTheme; }
        }
        /// <summary>
        /// Plain storage with no change notification, so bindings will not see updates to this
        /// value.
        /// </summary>
        public decimal ContractSize
        { [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _contractSize; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _contractSize = value; }
        }

        public bool AllowView
        { [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _allowView; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value == _allowView) return;
                _allowView = value;
                OnPropertyChanged("AllowView");
            }
        }

        public bool AllowTrade
        { [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _allowTrade; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value == _allowTrade) return;
                _allowTrade = value;
                OnPropertyChanged("AllowTrade");
            }
        }

        /// <summary>
        /// UpdateView copies this from the quote before choosing BidTitle and AskTitle, and that
        /// choice depends on its value.
        /// </summary>
        public bool BSD
        { [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _bsd; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value == _bsd) return;
                _bsd = value;
                OnPropertyChanged("BSD");
            }
        }

        public decimal Price
        { [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _price; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value == _price) return;
                _price = value;
                OnPropertyChanged("Price");
            }
        }

        public long Volume
        { [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _volume; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value == _volume) return;
                _volume = value;
                OnPropertyChanged("Volume");
            }
        }

        public DateTime Date
        { [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _date; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value == _date) return;
                _date = value;
                OnPropertyChanged("Date");
            }
        }

        /// <summary>
        /// Null or empty values are ignored, so once a symbol is set it cannot be cleared.
        /// CompareOrdinal accepts a null current value, so the first non-empty assignment always
        /// goes through. UpdateFromQuote drops any quote whose Symbol differs from this value.
        /// </summary>
        public string Symbol
        { [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _symbol; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (string.IsNullOrEmpty(value)) return;
                if (string.CompareOrdinal(_symbol, value) == 0) return;
                _symbol = value;
                OnPropertyChanged("Symbol");
            }
        }

        /// <summary>
        /// Uses the same rule as Symbol: empty input is ignored and only an ordinal difference
        /// updates the value. UpdateView assigns it only for contract-sourced quotes.
        /// </summary>
        public string ContractName
        { [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _contractName; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (string.IsNullOrEmpty(value)) return;
                if (string.CompareOrdinal(_contractName, value) == 0) return;
                _contractName = value;
                OnPropertyChanged("ContractName");
            }
        }

        public string DisplayName
        { [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _displayName; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (string.IsNullOrEmpty(value)) return;
                if (string.CompareOrdinal(_displayName, value) == 0) return;
                _displayName = value;
                OnPropertyChanged("DisplayName");
            }
        }

        /// <summary>
        /// UpdateView sets this from the buy or sell resource label depending on BSD.
        /// </summary>
        public string BidTitle
        { [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _bidTitle; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (string.IsNullOrEmpty(value)) return;
                if (string.CompareOrdinal(_bidTitle, value) == 0) return;
                _bidTitle = value;
                OnPropertyChanged("BidTitle");
            }
        }

        public string AskTitle
        { [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _askTitle; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (string.IsNullOrEmpty(value)) return;
                if (string.CompareOrdinal(_askTitle , value) == 0) return;
                _askTitle  = value;
                OnPropertyChanged("AskTitle");

            }
        }

        /// <summary>
        /// Limits how many order-book levels UpdateView copies with real data; levels at or beyond
        /// this index become empty PriceDepthItem entries.
        /// </summary>
        public int NumDepth
        { [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _numDepth; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value == _numDepth) return;
                _numDepth = value;
                OnPropertyChanged("NumDepth");
            }
        }

       
        /// <summary>
        /// UpdateView reads the previous value to compute BidChange before it overwrites this with
        /// the newly rounded bid, so the order of those two steps matters.
        /// </summary>
        public decimal Bid
        { [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _bid; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { if (_bid == value) return;
                _bid = value;
                OnPropertyChanged("Bid"); }
        }

        /// <summary>
        /// The Left, Mid and Right parts come from splitting the rounded Bid with
        /// Util.SplitPriceToLeftRight, using Digits and the default middle and right digit counts.
        /// </summary>
        public string BidLeft
        { [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _bidLeft; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { if (_bidLeft == value) return;
                _bidLeft = value;
                OnPropertyChanged("BidLeft"); }
        }

        public string BidMid
        { [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _bidMid; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { if (_bidMid == value) return;
                _bidMid = value;
                OnPropertyChanged("BidMid"); }
        }

        public string BidRight
        { [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _bidRight; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { if (_bidRight == value) return;
                _bidRight = value;
                OnPropertyChanged("BidRight"); }
        }

        /// <summary>
        /// Ask mirrors Bid: the previous value feeds AskChange before UpdateView replaces it with
        /// the rounded ask.
        /// </summary>
        public decimal Ask
        { [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _ask; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { if (_ask == value) return;
                _ask = value;
                OnPropertyChanged("Ask"); }
        }

        public string AskLeft
        { [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _askLeft; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { if (_askLeft == value) return;
                _askLeft = value;
                OnPropertyChanged("AskLeft"); }
        }

        public string AskMid
        { [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _askMid; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { if (_askMid == value) return;
                _askMid = value;
                OnPropertyChanged("AskMid"); }
        }

        public string AskRight
        { [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _askRight; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { if (_askRight == value) return;
                _askRight = value;
                OnPropertyChanged("AskRight"); }
        }

        public long AskSize
        { [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _askSize; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { if (_askSize == value) return;
                _askSize = value;
                OnPropertyChanged("AskSize"); }
        }

        public long BidSize
        { [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _bidSize; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { if (_bidSize == value) return;
                _bidSize = value;
                OnPropertyChanged("BidSize"); }
        }

        public decimal Open
        { [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _open; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { if (_open == value) return;
                _open = value;
                OnPropertyChanged("Open"); }
        }

        public decimal High
        { [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _high; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { if (_high == value) return;
                _high = value;
                OnPropertyChanged("High"); }
        }

        public decimal Low
        { [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _low; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { if (_low == value) return;
                _low = value;
                OnPropertyChanged("Low"); }
        }

        /// <summary>
        /// High2 and Low2 track the ask side, the way High and Low track the bid side. UpdateView
        /// sets them only when the quote carries a non-zero High.
        /// </summary>
        public decimal High2
        { [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _high2; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { if (_high2 == value) return;
                _high2 = value;
                OnPropertyChanged("High2"); }
        }

        public decimal Low2
        { [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _low2; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { if (_low2 == value) return;
                _low2 = value;
                OnPropertyChanged("Low2"); }
        }

        public decimal BuyInterest
        { [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _buyInterest; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { if (_buyInterest == value) return;
                _buyInterest = value;
                OnPropertyChanged("BuyInterest"); }
        }

        public decimal SellInterest
        { [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _sellInterest; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { if (_sellInterest == value) return;
                _sellInterest = value;
                OnPropertyChanged("SellInterest"); }
        }

        public int InterestMethod
        { [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _interestMethod; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { if (_interestMethod == value) return;
                _interestMethod = value;
                OnPropertyChanged("InterestMethod"); }
        }

        /// <summary>
        /// Serves as the decimal-place count for rounding Bid, Ask, Price, High and Low, for
        /// splitting price strings, and as the exponent in the Spread calculation.
        /// </summary>
        public int Digits
        { [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _digits; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value == _digits) return;
                _digits = value;
                OnPropertyChanged("Digits");
            }
        }

        /// <summary>
        /// Holds the new adjusted bid minus the previous rounded Bid, and is zero when the previous
        /// Bid was zero. The null-quote path of UpdateFromQuote resets it to zero after the colour
        /// reset time.
        /// </summary>
        public decimal BidChange
        { [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _bidChange; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { if (_bidChange == value) return;
                _bidChange = value;
                OnPropertyChanged("BidChange"); }
        }

        public decimal AskChange
        { [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _askChange; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { if (_askChange == value) return;
                _askChange = value;
                OnPropertyChanged("AskChange"); }
        }

        /// <summary>
        /// Holds the new rounded high minus the previous High. It is set only when the quote has a
        /// non-zero High, and it is cleared by the null-quote reset path.
        /// </summary>
        public decimal HighChange
        { [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _highChange; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { if (_highChange == value) return;
                _highChange = value;
                OnPropertyChanged("HighChange"); }
        }

        public decimal LowChange
        { [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _lowChange; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { if (_lowChange == value) return;
                _lowChange = value;
                OnPropertyChanged("LowChange"); }
        }

        /// <summary>
        /// Holds the ask-bid distance in units of the last decimal place. For example, with Digits
        /// 5, Ask 1.10012 and Bid 1.10000, the result is 0.00012 / 0.00001 = 12.
        /// </summary>
        public decimal Spread
        { [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _spread; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { if (_spread == value) return;
                _spread = value;
                OnPropertyChanged("Spread"); }
        }

        /// <summary>
        /// An empty value keeps the previous text and raises a notification for LotSize instead of
        /// LotSizeText. A non-empty value is stored and notified even when it equals the current
        /// text.
        /// </summary>
        public string LotSizeText
        { [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _lotSizeText; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { if (string.IsNullOrEmpty(value)) { OnPropertyChanged("LotSize"); return; }
                _lotSizeText = value; OnPropertyChanged("LotSizeText"); }
        }

        public decimal LotSize
        { [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _lotSize; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { if (_lotSize == value) return;
                _lotSize = value;
                OnPropertyChanged("LotSize"); }
        }

        /// <summary>
        /// An empty value keeps the previous text but still raises this property's notification. A
        /// non-empty value is stored and notified without an equality check.
        /// </summary>
        public string SlippageText
        { [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _slippageText; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { if (string.IsNullOrEmpty(value)) { OnPropertyChanged("SlippageText"); return; }
                _slippageText = value; OnPropertyChanged("SlippageText"); }
        }

        public string SLOrderPipsText
        { [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _slOrderPipsText; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { if (string.IsNullOrEmpty(value)) { OnPropertyChanged("SLOrderPipsText"); return; }
                _slOrderPipsText = value; OnPropertyChanged("SLOrderPipsText"); }
        }

        public string TPOrderPipsText
        { [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _tpOrderPipsText; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { if (string.IsNullOrEmpty(value)) { OnPropertyChanged("TPOrderPipsText"); return; }
                _tpOrderPipsText = value; OnPropertyChanged("TPOrderPipsText"); }
        }

        public int Slippage
        { [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _slippage; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { if (_slippage == value) return;
                _slippage = value;
                OnPropertyChanged("Slippage"); }
        }

        public int MinOrderPips
        { [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _minOrderPips; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { if (value == _minOrderPips) return;
                _minOrderPips = value;
                OnPropertyChanged("MinOrderPips"); }
        }

        /// <summary>
        /// There is no equality check, so assigning the same number still raises SLOrderPips. The
        /// same holds for TPOrderPips and both Applied flags.
        /// </summary>
        public int SLOrderPips
        { [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _slOrderPips; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _slOrderPips = value;
                OnPropertyChanged("SLOrderPips"); }
        }

        public int TPOrderPips
        { [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _tpOrderPips; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _tpOrderPips = value;
                OnPropertyChanged("TPOrderPips"); }
        }

        public bool SLOrderPipsApplied
        { [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _slOrderPipsApplied; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _slOrderPipsApplied = value;
                OnPropertyChanged("SLOrderPipsApplied"); }
        }

        public bool TPOrderPipsApplied
        { [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _tpOrderPipsApplied; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _tpOrderPipsApplied = value;
                OnPropertyChanged("TPOrderPipsApplied"); }
        }

        /// <summary>
        /// Uses reference comparison. UpdateView always assigns a freshly built list, so every
        /// quote that reaches UpdateView raises an OrderBook notification.
        /// </summary>
        public List<PriceDepthItem> OrderBook
        { [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _orderBook; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set { if (ReferenceEquals(_orderBook, value)) return;
                _orderBook = value;
                OnPropertyChanged("OrderBook"); }
        }

        /// <summary>
        /// Update the view model with the latest quote information.
        /// </summary>
        /// <param name="quote"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateFromQuote(Quote quote)
        {
            // A null quote skips the Symbol check and LastQuote entirely; it only touches change
            // values and the held order book.
            lock (_padlock)
            {
                // Just clear out the changed values if no new quote - this clears
                // out the red/green colouring after FxConstants.PRICE_COLOR_RESET_TIME milliseconds.
                if (quote == null)
                {
                    if (BidChange != 0 || AskChange != 0 || HighChange != 0 || LowChange != 0)
                    {
                        // For example, if the reset time were 500 ms and the last quote arrived
                        // 600 ms ago, all four change values drop to zero; at 300 ms they are left
                        // unchanged.
                        TimeSpan timeSinceLastQuote = DateTime.Now - _lastQuoteTime;
                        if (timeSinceLastQuote.TotalMilliseconds >= FxConstants.PRICE_COLOR_RESET_TIME)
                        {
                            BidChange = 0;
                            AskChange = 0;
                            HighChange = 0;
                            LowChange = 0;
                        }
                    }
                    // This clears the per-level colour changes on every null call, without the
                    // elapsed-time check used for the top-level values.
                    if (OrderBook != null) OrderBook.ForEach(delegate(PriceDepthItem c) { c.AskChange = 0; c.BidChange = 0; });
                    return;
                }
                // String inequality here is ordinal, so a quote is accepted only when its Symbol
                // matches exactly, including case.
                if (quote.Symbol != Symbol) return;
                // Assigning LastQuote runs UpdateView synchronously through OnPropertyChanged, so
                // all derived properties are refreshed before _lastQuoteTime is stamped.
                LastQuote = quote;
                _lastQuoteTime = DateTime.Now;

            }

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnPropertyChanged(string propertyName)
        {
            // Listeners receive the LastQuote notification first, while the derived properties
            // still hold values from the previous quote; UpdateView then refreshes them.
            base.OnPropertyChanged(propertyName);
            if (propertyName == "LastQuote") UpdateView();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateView()
        {
            // UpdateView writes change amounts, split strings and adjusted highs and lows back
            // into this quote's own objects, so the caller's Quote is modified.
            Quote quote = LastQuote;
            
            // Each depth level of the incoming quote is compared with the level at the same index
            // in the current OrderBook, so both lists are assumed to line up level by level. Levels
            // beyond the end of the held book are not compared.
            for (int i = 0; i < quote.OrderBook.Count; i++)
            {
                #region bid/ask 상승 하락 여부(-는 경우의 수에 없음)

                // A level is compared only when a previous book exists and has an entry at this
                // index; otherwise the level's own BidChange and AskChange are left as the quote
                // delivered them.
                if (OrderBook != null && i < OrderBook.Count)
                {
                    // bid
                    if (quote.OrderBook[i].Bid == 0)
                    {
                        // A zero price at a level produces no change amount, which avoids
                        // reporting a jump from a missing price.
                        quote.OrderBook[i].BidChange = 0;
                    }
                    else if (quote.OrderBook[i].Bid - this.OrderBook[i].Bid > 0)
                    {
                        // Both branches store the signed difference. For example, an old bid of
                        // 1.2345 and a new one of 1.2350 give 0.0005, while 1.2340 gives -0.0005;
                        // equal prices fall to the else branch and give zero.
                        quote.OrderBook[i].BidChange = quote.OrderBook[i].Bid - this.OrderBook[i].Bid; 
                    }
                    else if (quote.OrderBook[i].Bid - this.OrderBook[i].Bid < 0)
                    {
                        quote.OrderBook[i].BidChange = quote.OrderBook[i].Bid - this.OrderBook[i].Bid; 
                    }
                    else
                    {
                        quote.OrderBook[i].BidChange = 0;
                    }

                    // ask
                    if (quote.OrderBook[i].Ask == 0)
                    {
                        quote.OrderBook[i].AskChange = 0;
                    }
                    else if (quote.OrderBook[i].Ask - this.OrderBook[i].Ask > 0)
                    {
                        quote.OrderBook[i].AskChange = quote.OrderBook[i].Ask - this.OrderBook[i].Ask; 
                    }
                    else if (quote.OrderBook[i].Ask - this.OrderBook[i].Ask < 0)
                    {
                        quote.OrderBook[i].AskChange = quote.OrderBook[i].Ask - this.OrderBook[i].Ask; 
                    }
                    else
                    {
                        quote.OrderBook[i].AskChange = 0;
                    }
                }

                #endregion

                #region Bid/Ask수정

                // Bid
                string[] tempBidSplit = GALNOTIA.Common.Util.SplitPriceToLeftRight(quote.OrderBook[i].Bid, Digits, FxConstants.DefaultMiddleDigits, FxConstants.DefaultRightDigits);
                // SplitPriceToLeftRight returns at least three parts, read here as left, middle
                // and right display pieces of the level price.
                quote.OrderBook[i].BidLeft = tempBidSplit[0];
                quote.OrderBook[i].BidMid = tempBidSplit[1];
                quote.OrderBook[i].BidRight = tempBidSplit[2];

                // Ask
                string[] tempAskSplit = GALNOTIA.Common.Util.SplitPriceToLeftRight(quote.OrderBook[i].Ask, Digits, FxConstants.DefaultMiddleDigits, FxConstants.DefaultRightDigits);
                quote.OrderBook[i].AskLeft = tempAskSplit[0];
                quote.OrderBook[i].AskMid = tempAskSplit[1];
                quote.OrderBook[i].AskRight = tempAskSplit[2];

                #endregion
            }

            // The new list has exactly as many entries as the quote's book. For example, with 10
            // quote levels and NumDepth 5, the first 5 are clones and the last 5 are new empty
            // items.
            List<PriceDepthItem> po = new List<PriceDepthItem>();
            int counter = 0;

            foreach (PriceDepthItem depth in quote.OrderBook)
            {
                if (counter < NumDepth)
                {
                    // Cloning keeps the stored book independent of the quote's items, which
                    // UpdateView and later code can go on modifying.
                    po.Add((PriceDepthItem)depth.Clone());
                }
                else
                {
                    po.Add(new PriceDepthItem());
                }
                counter++;
            }

            OrderBook = po;

            AllowTrade = quote.AllowTrade;
            AllowView = quote.AllowView;
            BSD = quote.BSD;

            // The previous rounded Bid is the baseline. For example, a prior Bid of 1.1000 and an
            // adjusted bid of 1.10037 give a BidChange of 0.00037, while the first quote after
            // construction gives 0 because Bid is still zero.
            if (Bid == 0)
                BidChange = 0; // 위아래로 이동했는지
            else
                BidChange = quote.BidPriceAdjusted - Bid;

            if (Ask == 0)
                AskChange = 0;
            else
                AskChange = quote.AskPriceAdjusted - Ask;


            // Math.Round on decimal uses banker's rounding by default, so a value exactly halfway
            // between two steps rounds to the even last digit.
            Bid = Math.Round(quote.BidPriceAdjusted, Digits);
            Ask = Math.Round(quote.AskPriceAdjusted, Digits);
            // Price is taken from the bid side, with the same rounding as Bid.
            Price = Math.Round(quote.BidPriceAdjusted, Digits);

            // Names, interest values and titles are refreshed only for contract-sourced quotes;
            // other sources leave the earlier values in place.
            if (quote.Source == QuoteSource.Contract)
            {
                ContractName = quote.ContractName;
                DisplayName = quote.DisplayName;
                BuyInterest = quote.BuyInterest;
                SellInterest = quote.SellInterest;
                InterestMethod = quote.InterestMethod;
                // The titles go through the property setters, so a change notification is raised
                // for BidTitle or AskTitle here.
                if (BSD)
                {
                    BidTitle = Resources.WATCHV_BOXLBL_Buy;
                    AskTitle = Resources.WATCHV_BOXLBL_Sell;
                }
                else
                {
                    BidTitle = Resources.WATCHV_BOXLBL_Sell;
                    AskTitle = Resources.WATCHV_BOXLBL_Buy;
                }
            }

            Volume = quote.Volume;
            BidSize = quote.BidSize;
            AskSize = quote.AskSize;
            Date = quote.Time;

            // The top-level split uses the rounded Bid and Ask just stored, whereas the per-level
            // splits above use the raw level prices.
            string[] tempBidSplit1 = GALNOTIA.Common.Util.SplitPriceToLeftRight(Bid, Digits, FxConstants.DefaultMiddleDigits, FxConstants.DefaultRightDigits);
            string[] tempAskSplit1 = GALNOTIA.Common.Util.SplitPriceToLeftRight(Ask, Digits, FxConstants.DefaultMiddleDigits, FxConstants.DefaultRightDigits);
            BidLeft = tempBidSplit1[0];
            BidMid = tempBidSplit1[1];
            BidRight = tempBidSplit1[2];
            AskLeft = tempAskSplit1[0];
            AskMid = tempAskSplit1[1];
            AskRight = tempAskSplit1[2];

            // Math.Pow works in double and the result is cast to decimal. With Digits 0 the
            // divisor is 1, so the spread is in whole price units.
            Spread = (Ask - Bid) / (decimal)Math.Pow(0.1, Digits);

            // These start as the current High and Low and are replaced only when the quote reports
            // a non-zero High.
            decimal highPrice = High;
            decimal lowPrice = Low;

            if (quote.High != 0)
            {
                // This widens the quote's own adjusted range with the live price. For example, a
                // quote with HighAdjusted 1.1040 and an adjusted bid of 1.1060 ends with
                // HighAdjusted 1.1060; the ask feeds High2 and Low2 in the same way.
                quote.LowAdjusted = (quote.BidPriceAdjusted < quote.LowAdjusted ? quote.BidPriceAdjusted : quote.LowAdjusted);
                quote.HighAdjusted = (quote.BidPriceAdjusted > quote.HighAdjusted ? quote.BidPriceAdjusted : quote.HighAdjusted);
                quote.Low2Adjusted = (quote.AskPriceAdjusted < quote.Low2Adjusted ? quote.AskPriceAdjusted : quote.Low2Adjusted);
                quote.High2Adjusted = (quote.AskPriceAdjusted > quote.High2Adjusted ? quote.AskPriceAdjusted : quote.High2Adjusted);
                highPrice = Math.Round(quote.HighAdjusted, Digits);
                lowPrice = Math.Round(quote.LowAdjusted, Digits);
                decimal highTemp = Math.Round(quote.High2Adjusted, Digits);
                decimal lowTemp = Math.Round(quote.Low2Adjusted, Digits);

                // Each change is computed against the previous High and Low before they are
                // overwritten. For example, a prior High of 1.1050 and a new high of 1.1060 give a
                // HighChange of 0.0010.
                HighChange = highPrice - High;
                LowChange = lowPrice - Low;

                High = highPrice;
                Low = lowPrice;
                High2 = highTemp;
                Low2 = lowTemp;
            }
            _oldTime = quote.TradeDate;
        }

        public string LotStringFormat
        { [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _lotStringFormat; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The static Equals compares the strings by value, and null on either side is
                // handled without throwing.
                if (Equals(value, _lotStringFormat)) return;
                _lotStringFormat = value;
                OnPropertyChanged("LotStringFormat");
            }
        }

        public decimal MinLot
        { [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _minLot; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Equals here compares boxed decimals by numeric value, so 1.0 and 1.00 count as
                // equal and raise no notification.
                if (Equals(value, _minLot)) return;
                _minLot = value;
                OnPropertyChanged("MinLot");
            }
        }

        public decimal StepLot
        { [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _stepLot; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (Equals(value, _stepLot)) return;
                _stepLot = value;
                OnPropertyChanged("StepLot");
            }
        }
    }
}
