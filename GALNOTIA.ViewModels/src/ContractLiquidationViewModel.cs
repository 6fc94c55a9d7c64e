/*
 * Backs a dialog that liquidates open positions: either every open position across contracts, or
 * one contract's positions on a chosen side, ordered LIFO or FIFO. Loading builds a list of
 * position view models sorted by SortedPositionRef. It then spends each instrument's MaxLot across
 * them in that order, separately for buys and sells, to set each LiquidateLot. Incoming quotes
 * update LastQuote for the chosen symbol or the per-symbol LastQuoteDict, and the overridden
 * OnPropertyChanged turns those changes into bid/ask splits and a projected profit. Selection
 * changes re-run the load from the same handler under a shared lock. OkCommand sends positions
 * with a positive LiquidateLot to the broker on a background task and closes the dialog.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using GALNOTIA.Common;
using GALNOTIA.Common.Classes;
using GALNOTIA.Common.Enums;
using zaldeMex.Languages;
using GALNOTIA.UserSettings;
using GALNOTIA.ViewModelInterfaces;
using zaldeMex.Settings;
using GALNOTIA.Interfaces;
using FxServerAdapter;
using Util = GALNOTIA.Common.Util;
using Quote = GALNOTIA.Common.Classes.Quote;

namespace GALNOTIA.ViewModels
{
	public class ContractLiquidationViewModel : mFViewModelBase
	{
        #region "Fields"
        private string _errors;
        private Quote _lastQuote;
        /// <summary>
        /// Latest quote per symbol for all-positions mode; keys are added only when all open
        /// positions are loaded, and the quote handler only replaces existing keys, so quotes for
        /// other symbols never enter it.
        /// </summary>
        private ConcurrentDictionary<string, Quote> _lastQuoteDict;
        private Instrument _selectedInstrument;
        private TradeSide _selectedTradeSide;
        private string _symbol;
        private List<IPositionViewModel> _openPositions;
        /// <summary>
        /// Symbol currently subscribed on the data provider; SymbolChanged unsubscribes it before
        /// taking a new one, and Dispose releases it.
        /// </summary>
        private string _subscribedSymbol;
        /// <summary>
        /// True when the dialog was opened without a symbol; chooses between the LastQuoteDict and
        /// LastQuote paths for profit, and picks the title.
        /// </summary>
        private bool _isLiqAll;
        private bool _isHidingLotEntry;
        private MultipleLiquidationViewModelActions _liquidationOption;
        private decimal _minLot;
        private decimal _stepLot;
        private string _lotStringFormat;
        private bool _isSlippageApplied;
        private bool _isTrueMarketApplied;
        private int _slippageValue;
        private decimal _pipValue;
        private string _priceFormat;
        private TradeSide _buySell;
        private decimal _projectProfit;
        private string _bidPriceLeft;
        private string _bidPriceMid;
        private string _bidPriceRight;
        private string _askPriceLeft;
        private string _askPriceMid;
        private string _askPriceRight;
        private decimal _displayMultiplier;
        private string _slippageText;
        private ReadOnlyCollection<Instrument> _instruments;
        private ReadOnlyCollection<KeyValuePair<TradeSide, string>> _tradeSideTypeList;
        private ReadOnlyCollection<KeyValuePair<MultipleLiquidationViewModelActions, string>> _multipleLiqList;
        private ICommand _okCommand;
        private ICommand _cancelCommand;
        #endregion

        #region "Property Declarations"
        /// <summary>
        /// Read straight from user settings on each access; this property raises no change
        /// notification of its own.
        /// </summary>
        public GALNOTIA.UserSettings.PriceThemeEnum CurrentPriceTheme
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _core.Settings.PriceTheme; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        /// <summary>
        /// With a symbol, closes that contract's positions on the chosen side; with none, every
        /// open position.
        /// </summary>
        public ContractLiquidationViewModel(GALNOTIA.Interfaces.UserCode.ICore core, string symbol, TradeSide tradeSide)
            : base(core, int.MaxValue)
        {
            // OK starts the liquidation through OpenSell; Cancel closes the dialog through
            // CloseView with a false result.
            OkCommand = new GALNOTIA.ViewModels.Helpers.Command(OpenSell);
            CancelCommand = new GALNOTIA.ViewModels.Helpers.Command(CloseView);
            LastQuoteDict = new ConcurrentDictionary<string, Quote>();
            MultipleLiqList = new ReadOnlyCollection<KeyValuePair<MultipleLiquidationViewModelActions, string>>(GetLiquationMethod());
            // LIFO, the first entry of the list, is the default. If it differs from the field's
            // default, the setter's change already runs LoadOpenPositions through
            // OnPropertyChanged before any instrument is chosen.
            LiquidationOption = MultipleLiqList[0].Key;
            TradeSideTypeList = new ReadOnlyCollection<KeyValuePair<TradeSide, string>>(new List<KeyValuePair<TradeSide, string>>
            {
                new KeyValuePair<TradeSide, string>(TradeSide.All, EnumTypeNames.TRADE_SIDE_ALL),
                new KeyValuePair<TradeSide, string>(TradeSide.Buy, EnumTypeNames.TRADE_SIDE_BUY),
                new KeyValuePair<TradeSide, string>(TradeSide.Sell, EnumTypeNames.TRADE_SIDE_SELL)
            });
            // Like the liquidation option, this may trigger a load while SelectedInstrument is
            // still unset, and that load takes the all-positions branch.
            SelectedTradeSide = tradeSide;
            Instruments = new ReadOnlyCollection<Instrument>(_core.DataProvider.Instruments);
            if (!string.IsNullOrEmpty(symbol))
            {
                // Setting SelectedInstrument runs the instrument branch of OnPropertyChanged: pip
                // value, price format, slippage, a position load and the quote subscription
                // through SymbolChanged.
                SelectedInstrument = Instruments.FirstOrDefault(i => i.Symbol == symbol);
                Symbol = symbol;
            }
            IsLiqAll = string.IsNullOrEmpty(symbol);
            // The handler stays attached until Dispose removes it.
            _core.DataProvider.NewQuote += _core_NewQuote;
            // This final load runs after IsLiqAll is set, so in all mode its LastQuoteDict
            // notification computes the projected profit; any earlier load during construction ran
            // while IsLiqAll was still false.
            LoadOpenPositions();
        }

        /// <summary>
        /// Order matters: the constructor takes entry 0, so LIFO is the default choice.
        /// </summary>
        public List<KeyValuePair<MultipleLiquidationViewModelActions, string>> GetLiquationMethod()
        {
            var result = new List<KeyValuePair<MultipleLiquidationViewModelActions, string>>() { new KeyValuePair<MultipleLiquidationViewModelActions, string>(MultipleLiquidationViewModelActions.LiquidateLIFO, EnumTypeNames.LiquidateLIFO),
                 new KeyValuePair<MultipleLiquidationViewModelActions, string>(MultipleLiquidationViewModelActions.LiquidateFIFO, EnumTypeNames.LiquidateFIFO) };

            return result;
        }

        /// <summary>
        /// Plain stored value with no change notification.
        /// </summary>
        public decimal DisplayMultiplier
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _displayMultiplier; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _displayMultiplier = value; }
        }

		#region For multiple liquidation

		#region ActionURLChange

		/// <summary>
		/// Handle new quote event
		/// </summary>
		/// <param name="quote"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void _core_NewQuote(Quote quote)
		{
			// Only quotes for the single-contract symbol set LastQuote; its setter then raises the
			// change that refreshes bid/ask prices and profit.
			if (GlobalHelper.EqualsSymbol(quote.Symbol, this.Symbol))
			{
				// The LastQuote change handler in OnPropertyChanged takes this same lock again; C#
				// locks are re-entrant on one thread, so the nested acquire does not block.
				lock (_processingLock)
				{
                    LastQuote = quote;
				}
			}

            // Only symbols already keyed by LoadOpenPositions are updated. The dictionary object
            // stays the same, so the name is raised by hand to make OnPropertyChanged recompute
            // profit in all mode.
            if(LastQuoteDict.ContainsKey(quote.Symbol))
            {
                LastQuoteDict[quote.Symbol] = quote;
                OnPropertyChanged("LastQuoteDict");
            }

            // Update openpositions
            _core.ViewFactory.BeginInvokeInUI(() =>
            {
                // The delegate reads OpenPositions when it runs on the UI thread, not when the
                // quote arrived, so it sees the list from the latest load; the cast holds because
                // LoadOpenPositions only creates PositionViewModel items.
                foreach (PositionViewModel p in OpenPositions)
                {
                    p.UpdateQuote(quote);
                }
            });
		}

		/// <summary>
		/// Handle new symbol selected
		/// </summary>
		/// <param name="symbol"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SymbolChanged(string symbol)
		{
			// Drops the previous subscription first, so switching contracts leaves this dialog
			// subscribed to just the new symbol.
			if (!string.IsNullOrEmpty(_subscribedSymbol)) _core.DataProvider.Unsubscribe(_subscribedSymbol);

			_subscribedSymbol = symbol;
			// Falls back to an empty Quote when the provider has none, so LastQuote is non-null
			// here; setting it refreshes prices and profit before any live quote arrives.
			this.LastQuote = _core.DataProvider.GetQuote(symbol) ?? new Quote();
			_core.DataProvider.Subscribe(_subscribedSymbol);
		}

        /// <summary>
        /// Rebuilds OpenPositions and sets each position's LiquidateLot by spending a MaxLot budget
        /// down the sorted list, kept separately for buys and for sells.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadOpenPositions()
        {
            // Populate all open positions
            if (this.SelectedInstrument == null)
            {
                var opList = _core.Broker.OpenPositionsNew.ToList();
                if (opList != null)
                {
                    // FIFO puts the lowest SortedPositionRef first, any other option the highest
                    // first; the allocation below fills positions in this order, so the option
                    // decides which positions get lots when MaxLot runs out.
                    if (LiquidationOption == MultipleLiquidationViewModelActions.LiquidateFIFO)
                        OpenPositions = opList.OrderBy(c => c.SortedPositionRef).Select(c => new PositionViewModel(_core, c)).ToList<IPositionViewModel>();
                    else
                        OpenPositions = opList.OrderByDescending(c => c.SortedPositionRef).Select(c => new PositionViewModel(_core, c)).ToList<IPositionViewModel>();
                    
                    // Set lastquote dict
                    var syms = OpenPositions.Select(c => c.Position.Symbol).Distinct().ToList();
                    foreach(var s in syms)
                    {
                        // GetQuote may return null here. GetProjectProfit reads this entry for
                        // every position with a positive LiquidateLot and skips a missing quote
                        // there.
                        LastQuoteDict[s] = _core.DataProvider.GetQuote(s);
                    }

                    // Lot to liquidate 
                    foreach(var s in syms)
                    {
                        // Each symbol gets its own budget from its instrument, held separately for
                        // buys (count) and sells (countSell).
                        var instrument = _core.DataProvider.GetInstrumentBySymbol(s);
                        decimal count = instrument.MaxLot;
                        decimal countSell = instrument.MaxLot;
                        foreach (var op in OpenPositions)
                        {
                            if (op.Position.Symbol == s)
                            {
                                
                                if(op.Position.BuySell == TradeSide.Buy)
                                {
                                    // Worked example with MaxLot 10 and buys of 4, 5 and 3 lots in
                                    // list order: 4 and 5 are taken whole, leaving 1, so the third
                                    // gets LiquidateLot 1 and any later buy gets 0.
                                    if(count >= op.Position.Lot)
                                    {
                                        op.Position.LiquidateLot = op.Position.Lot;                                        
                                        count -= op.Position.Lot;
                                    }
                                    else
                                    {
                                        op.Position.LiquidateLot = count;
                                        count = 0;
                                    }
                                }

                                // Sells draw on their own budget, so a buy position never reduces
                                // what sells can liquidate.
                                if (op.Position.BuySell == TradeSide.Sell)
                                {
                                    if (countSell >= op.Position.Lot)
                                    {
                                        op.Position.LiquidateLot = op.Position.Lot;
                                        countSell -= op.Position.Lot;
                                    }
                                    else
                                    {
                                        op.Position.LiquidateLot = countSell;
                                        countSell = 0;
                                    }
                                }

                            }
                            // Called for every position on each symbol pass, not only matching
                            // ones, so with three distinct symbols each view model is notified
                            // three times; positions of other symbols keep their values.
                            op.NotifyLiquidateLotUpdate();
                        }
                    }

                    // Raised once after all lots are set; in all mode this computes the projected
                    // profit from the stored quotes and new lots.
                    OnPropertyChanged("LastQuoteDict");
                    return;
                }

                if (OpenPositions != null)
                    OpenPositions.Clear();
            }

            else
            {
                // Three filtered lists for the selected contract; SelectedTradeSide then picks
                // one, with All covering both sides.
                var LiqPositions = _core.Broker.OpenPositionsNew.Where(c => c.Symbol == this.SelectedInstrument.Symbol && c.BuySell == TradeSide.Buy).ToList();
                var LiqPositionsSell = _core.Broker.OpenPositionsNew.Where(c => c.Symbol == this.SelectedInstrument.Symbol && c.BuySell == TradeSide.Sell).ToList();
                var LiqPositionsAll = _core.Broker.OpenPositionsNew.Where(c => c.Symbol == this.SelectedInstrument.Symbol).ToList();
                // One MaxLot budget per side, so in All mode buys and sells can each liquidate up
                // to MaxLot.
                decimal countBuy = SelectedInstrument.MaxLot;
                decimal countSell = SelectedInstrument.MaxLot;

                List<Position> records = null;
                if (SelectedTradeSide == TradeSide.Sell)
                {
                    records = LiqPositionsSell;
                }
                else if (SelectedTradeSide == TradeSide.Buy)
                {
                    records = LiqPositions;
                }
                else if (SelectedTradeSide == TradeSide.All)
                {
                    records = LiqPositionsAll;
                }

                // records stays null only for a trade side other than Buy, Sell or All; then the
                // current list is cleared instead of replaced.
                if (records != null)
                {
                    if (LiquidationOption == MultipleLiquidationViewModelActions.LiquidateFIFO)
                        OpenPositions = records.OrderBy(c => c.SortedPositionRef).Select(c => new PositionViewModel(_core, c)).ToList<IPositionViewModel>();
                    else
                        OpenPositions = records.OrderByDescending(c => c.SortedPositionRef).Select(c => new PositionViewModel(_core, c)).ToList<IPositionViewModel>();
                    

                    // Lot to liquidate 
                    foreach (var op in OpenPositions)
                    {
                        // Same allocation as the all-positions branch: whole lots while the side's
                        // budget covers them, then the remainder, then zero.
                        if (op.Position.BuySell == TradeSide.Buy)
                        {
                            if (countBuy >= op.Position.Lot)
                            {
                                op.Position.LiquidateLot = op.Position.Lot;
                                countBuy -= op.Position.Lot;
                            }
                            else
                            {
                                op.Position.LiquidateLot = countBuy;
                                countBuy = 0;
                            }
                        }

                        if (op.Position.BuySell == TradeSide.Sell)
                        {
                            if (countSell >= op.Position.Lot)
                            {
                                op.Position.LiquidateLot = op.Position.Lot;
                                countSell -= op.Position.Lot;
                            }
                            else
                            {
                                op.Position.LiquidateLot = countSell;
                                countSell = 0;
                            }
                        }

                        op.NotifyLiquidateLotUpdate();
                    }

                    // Raising LastQuote rather than LastQuoteDict makes OnPropertyChanged
                    // recompute bid/ask prices and profit for single-contract mode.
                    OnPropertyChanged("LastQuote");
                    return;
                }

                // Clear empties the existing list in place; no OpenPositions change is raised for
                // it.
                if (OpenPositions != null)
                    OpenPositions.Clear();
            }

        }

		#endregion ActionURLChange

		#endregion


		/// <summary>
		/// Sums the profit that closing each position's LiquidateLot would give at the current
		/// quote and stores it in ProjectProfit. Returns without touching ProjectProfit when there
		/// are no positions or the quote source for the current mode is null.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GetProjectProfit()
		{
			if (OpenPositions == null) return;
			if (IsLiqAll && LastQuoteDict == null) return;
			if (!IsLiqAll && LastQuote == null) return;

			// Sum All Profits
			decimal sum = 0;
			foreach (var p in OpenPositions.Select(c => c.Position))
			{
				// Positions left at zero by the MaxLot budget add nothing.
				if (p.LiquidateLot <= 0) continue;
                if(IsLiqAll)
                {
                    var q = LastQuoteDict[p.Symbol]; //Because we are dealing with all postions, not only one symbol
                    // A symbol whose stored quote is null is left out of the sum rather than
                    // counted at zero.
                    if (q == null) continue;
                    // The amount passed is lots times contract size; for example LiquidateLot 2
                    // with ContractSize 1000 passes 2000, priced against the quote's adjusted bid
                    // and ask.
                    sum += mFCalculator.CalculateProfit(_core.Broker.Account, _core.DataProvider.LatestQuotesList, p.BuySell, p.LiquidateLot * p.ContractSize, p.OpenPrice, q.BSD, q.BidPriceAdjusted, q.AskPriceAdjusted, q.BaseCurrency, q.CounterCurrency);
                }
                else
				    sum += mFCalculator.CalculateProfit(_core.Broker.Account, _core.DataProvider.LatestQuotesList, p.BuySell, p.LiquidateLot * p.ContractSize, p.OpenPrice, LastQuote.BSD, LastQuote.BidPriceAdjusted, LastQuote.AskPriceAdjusted, LastQuote.BaseCurrency, LastQuote.CounterCurrency);
			}

			// Assigned even when every position was skipped, so the total then becomes 0.
			ProjectProfit = sum;
		}
        #endregion

        #region "Public Properties"


        /// <summary>
        /// Chosen from IsLiqAll on every read: one title for all positions, another for a single
        /// contract.
        /// </summary>
        public string Title
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (IsLiqAll)
                    return ViewNamesTitles.LA_Title;
                return ViewNamesTitles.LABP_Title;
            }
        }
        public int DefaultTradingMode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return FxConstants.DefaultTradingMode; }
        }

        public List<IPositionViewModel> OpenPositions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _openPositions;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                // List equality here is by reference, so any newly built list raises a change even
                // when its contents match.
                if (Equals(value, _openPositions)) return;
                _openPositions = value;
                OnPropertyChanged("OpenPositions");
            }
        }

        public bool IsLiqAll
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _isLiqAll;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                if (Equals(value, _isLiqAll)) return;
                _isLiqAll = value;
                OnPropertyChanged("IsLiqAll");
            }
        }

        public MultipleLiquidationViewModelActions LiquidationOption
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _liquidationOption;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (Equals(value, _liquidationOption)) return;
                _liquidationOption = value;
                OnPropertyChanged("LiquidationOption");
            }
        }

		public bool IsHidingLotEntry
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _isHidingLotEntry;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (Equals(value, _isHidingLotEntry)) return;
				_isHidingLotEntry = value;
				OnPropertyChanged("IsHidingLotEntry");
			}
		}

        /// <summary>
        /// returns true when slippage is applied, otherwise false
        /// </summary>
		public bool IsSlippageApplied
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _isSlippageApplied;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Turning this on switches IsTrueMarketApplied off in OnPropertyChanged.
				if (Equals(value, _isSlippageApplied)) return;
				_isSlippageApplied = value;
				OnPropertyChanged("IsSlippageApplied");
			}
		}

        /// <summary>
        /// returns true if true market, otherwise false
        /// </summary>
		public bool IsTrueMarketApplied
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _isTrueMarketApplied;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Turning this on switches IsSlippageApplied off in OnPropertyChanged.
				if (Equals(value, _isTrueMarketApplied)) return;
				_isTrueMarketApplied = value;
				OnPropertyChanged("IsTrueMarketApplied");
			}
		}


        /// <summary>
        /// Plain value with no notification; ValidateOnOk checks it for an integer while slippage
        /// is applied.
        /// </summary>
        public string SlippageText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _slippageText; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _slippageText = value; }
        }


		/// <summary>
		/// Loaded from the contract setting, or the user's initial slippage, when an instrument is
		/// chosen; OpenSell sends 0 instead when IsSlippageApplied is false.
		/// </summary>
		public int Slippage
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _slippageValue;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (Equals(value, _slippageValue)) return;
				_slippageValue = value;
				OnPropertyChanged("Slippage");
			}
		}


		public string PriceFormat
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _priceFormat;
			}
            [MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				if (value.Equals(_priceFormat)) return;
				_priceFormat = value;
				OnPropertyChanged("PriceFormat");
			}
		}

		public decimal PipValue
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _pipValue;
			}
            [MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				if (value.Equals(_pipValue)) return;
				_pipValue = value;
				OnPropertyChanged("PipValue");
			}
		}

		/// <summary>
		/// Matched against each incoming quote to decide which quotes update LastQuote; the
		/// constructor sets it only when a symbol was given.
		/// </summary>
		public string Symbol
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _symbol;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (value == _symbol) return;
				_symbol = value;
				OnPropertyChanged("Symbol");
			}
		}

        /// <summary>
        /// Wraps the provider's instrument list; the constructor searches it for the requested
        /// symbol.
        /// </summary>
        public ReadOnlyCollection<Instrument> Instruments
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _instruments; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { _instruments = value; }
        }

        /// <summary>
        /// Changing it runs the largest branch of OnPropertyChanged, which resets formats,
        /// slippage, lot limits, positions and the quote subscription.
        /// </summary>
        public Instrument SelectedInstrument
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _selectedInstrument;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (value.Equals(_selectedInstrument)) return;
				_selectedInstrument = value;
				OnPropertyChanged("SelectedInstrument");
			}
		}

        public ReadOnlyCollection<KeyValuePair<TradeSide, string>> TradeSideTypeList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _tradeSideTypeList; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { _tradeSideTypeList = value; }
        }

        /// <summary>
        /// A change reloads the positions and lot allocation for the new side.
        /// </summary>
        public TradeSide SelectedTradeSide
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _selectedTradeSide;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (value.Equals(_selectedTradeSide)) return;
				_selectedTradeSide = value;
				OnPropertyChanged("SelectedTradeSide");
			}
		}



		public ReadOnlyCollection<KeyValuePair<MultipleLiquidationViewModelActions, string>> MultipleLiqList
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _multipleLiqList; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { _multipleLiqList = value; }
		}


		public TradeSide BuySell
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _buySell;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (Equals(value, _buySell)) return;
				_buySell = value;
				OnPropertyChanged("BuySell");
			}
		}

        /// <summary>
        /// A change recalculates bid/ask prices and profit in single-contract mode; a quote that
        /// Equals the current one raises nothing.
        /// </summary>
        public Quote LastQuote
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _lastQuote;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                if (Equals(value, _lastQuote)) return;
                _lastQuote = value;
                OnPropertyChanged("LastQuote");
            }
        }

        /// <summary>
        /// Assigned once in the constructor; entries are replaced in place, so those updates raise
        /// the name directly instead of going through this setter.
        /// </summary>
        public ConcurrentDictionary<string, Quote> LastQuoteDict
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _lastQuoteDict;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                if (Equals(value, _lastQuoteDict)) return;
                _lastQuoteDict = value;
                OnPropertyChanged("LastQuoteDict");
            }
        }

        public string LotStringFormat
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _lotStringFormat;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				if (Equals(value, _lotStringFormat)) return;
				_lotStringFormat = value;
				OnPropertyChanged("LotStringFormat");
			}
		}

		/// <summary>
		/// Copied from the selected instrument's MinTradeLot.
		/// </summary>
		public decimal MinLot
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _minLot;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				if (Equals(value, _minLot)) return;
				_minLot = value;
				OnPropertyChanged("MinLot");
			}
		}

		/// <summary>
		/// Copied from the instrument's IncrementalTradeLot and used to build LotStringFormat.
		/// </summary>
		public decimal StepLot
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _stepLot;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				if (Equals(value, _stepLot)) return;
				_stepLot = value;
				OnPropertyChanged("StepLot");
			}
		}

		/// <summary>
		/// Left, Mid and Right hold the three parts UpdateBidAskPrices splits the adjusted bid
		/// into; the ask properties follow the same pattern.
		/// </summary>
		public string BidPriceLeft
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _bidPriceLeft;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				if (Equals(value, _bidPriceLeft)) return;
				_bidPriceLeft = value;
				OnPropertyChanged("BidPriceLeft");
			}
		}

		public string BidPriceMid
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _bidPriceMid;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				if (Equals(value, _bidPriceMid)) return;
				_bidPriceMid = value;
				OnPropertyChanged("BidPriceMid");
			}
		}

		public string BidPriceRight
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _bidPriceRight;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				if (Equals(value, _bidPriceRight)) return;
				_bidPriceRight = value;
				OnPropertyChanged("BidPriceRight");
			}
		}

		public string AskPriceLeft
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _askPriceLeft;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				if (Equals(value, _askPriceLeft)) return;
				_askPriceLeft = value;
				OnPropertyChanged("AskPriceLeft");
			}
		}

		public string AskPriceMid
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _askPriceMid;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				if (Equals(value, _askPriceMid)) return;
				_askPriceMid = value;
				OnPropertyChanged("AskPriceMid");
			}
		}

		public string AskPriceRight
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _askPriceRight;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				if (Equals(value, _askPriceRight)) return;
				_askPriceRight = value;
				OnPropertyChanged("AskPriceRight");
			}
		}

		/// <summary>
		/// Written by GetProjectProfit whenever quotes or lot allocations change.
		/// </summary>
		public decimal ProjectProfit
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _projectProfit;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (Equals(value, _projectProfit)) return;
				_projectProfit = value;
				OnPropertyChanged("ProjectProfit");
			}
		}


		public string Errors
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _errors;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (value == _errors) return;
				_errors = value;
				OnPropertyChanged("Errors");
			}
		}

		public ICommand OkCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _okCommand;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				_okCommand = value;
			}
		}

		public ICommand CancelCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _cancelCommand;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				_cancelCommand = value;
			}
		}
		#endregion

		#region "Commands" 
        [MethodImpl(MethodImplOptions.NoInlining)]
		private void OpenSell()
		{
            // While a price agent is enabled but disconnected, an error is shown and the dialog
            // stays open.
            if (_core.Broker.PriceAgentEnable && !_core.Broker.IsPriceAgentConnected)
            {
                MessageDialogViewModel.DisplayMessage(_core, ViewNamesTitles.MSGBOX_ErrorMsg, Messages.PRICE_SERVER_DISCONNECT, MessageBoxButtonEnum.Ok);
                return;
            }

			string validationMessage = null;
			lock (_processingLock)
			{
				if (string.IsNullOrEmpty(validationMessage))
				{
                    // Slippage is read now, on the calling thread, and sent as 0 when not applied.
                    int _slippage = this.IsSlippageApplied ? this.Slippage : 0;

					// The broker call runs on a background task that is not awaited, so Exit below
					// closes the dialog before the close request finishes; the task reads
					// OpenPositions when it runs.
					Task.Factory.StartNew(() =>
					{
						#region API
                        // Contracts and orders share one filter, positions with a positive
                        // LiquidateLot; each contract carries the bid, ask and price tag of that
                        // position's own last quote.
                        var contracts = OpenPositions.Where(x => x.Position.LiquidateLot > 0).Select(x => new LiquidateContract()
                        {
                            Contract = x.Position.ContractName,
                            Bid = (double)x.LastQuote.BidPriceAdjusted,
                            Ask = (double)x.LastQuote.AskPriceAdjusted,
                            Tag = x.LastQuote.PriceTag
                        }).ToList();

                        // Each order carries the server position reference and MaxLiquidateAmount
                        // converted to double.
                        var orders = OpenPositions.Where(x => x.Position.LiquidateLot > 0).Select(x => new FxServerOrder(x.Position.Symbol, x.Position.ContractName, x.Position.ServerPositionRef, (double)x.Position.MaxLiquidateAmount)).ToList();

						// The selected trade side goes along with the contracts and orders.
						_core.Broker.CloseAllPositions(this.SelectedTradeSide, _slippage, contracts, orders);
						#endregion
					});
				}
			}

			if (!string.IsNullOrEmpty(validationMessage))
			{
				MessageDialogViewModel.DisplayMessage(_core, ViewNamesTitles.MSGBOX_InputValidationError, validationMessage, MessageBoxButtonEnum.Ok);
				return;
			}

			// Reached right after the task starts; sets DialogResult to true.
			Exit();
		}

        /// <summary>
        /// Returns the empty-contract message at once when no instrument is chosen; otherwise
        /// collects messages line by line and returns null when none apply.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		private string ValidateOnOk()
		{
			if (this.SelectedInstrument == null) return ValidationMessages.TWV_ContractEmpty;
			StringBuilder sb = new StringBuilder();

            // Slippage text is checked only while slippage is applied.
            if (IsSlippageApplied && !Util.IsInteger(this.SlippageText))
                sb.AppendLine(ValidationMessages.TWV_InvalidSlippage);

            return (sb.Length == 0) ? null : sb.ToString();
        }

        /// <summary>
        /// Sets a false DialogResult under the processing lock, so it cannot interleave with a
        /// quote update or property handler holding it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		protected override void CloseView()
        {
            lock (_processingLock)
                base.DialogResult = false;
        }
		#endregion
        #region "utility functions"

        /// <summary>
        /// Needs both an instrument and a quote, or the six display strings keep their values. Each
        /// adjusted price is split into three strings using the instrument's digits and default
        /// middle and right digit counts, taken as Left, Mid and Right by index.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateBidAskPrices()
		{
			if ((this.SelectedInstrument != null) && (LastQuote != null))
			{
				var bid = Util.SplitPriceToLeftRight(LastQuote.BidPriceAdjusted, SelectedInstrument.Digits, FxConstants.DefaultMiddleDigits, FxConstants.DefaultRightDigits);
				this.BidPriceLeft = bid[0];
				this.BidPriceMid = bid[1];
				this.BidPriceRight = bid[2];

				var ask = Util.SplitPriceToLeftRight(LastQuote.AskPriceAdjusted, SelectedInstrument.Digits, FxConstants.DefaultMiddleDigits, FxConstants.DefaultRightDigits);
				this.AskPriceLeft = ask[0];
				this.AskPriceMid = ask[1];
				this.AskPriceRight = ask[2];
			}
		}
        #endregion

		/// <summary>
		/// Raises the change to listeners first, then reacts under the processing lock to the names
		/// that drive the dialog. Setters called from here raise their own changes and re-enter
		/// this method; the lock is re-entrant on one thread, so these nested calls run in place.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnPropertyChanged(string propertyName)
		{
			base.OnPropertyChanged(propertyName);
			lock (_processingLock)
			{
                if (propertyName.Equals("SelectedInstrument"))
                {
                    this.PipValue = GlobalHelper.GetPipValue(SelectedInstrument.Digits);
                    this.PriceFormat = GlobalHelper.GetQuoteFormat(SelectedInstrument.Digits);

                    ContractSetting contractSetting = _core.UserSettings.GetContractSetting(SelectedInstrument.Symbol);
                    if(contractSetting == null)
                        this.Slippage = _core.UserSettings.InitialSlippage;
                    else
                        this.Slippage = contractSetting.Slippage;

                    // Worked example: slippage 3 with DefaultTradingMode 2 sets IsSlippageApplied
                    // true, then IsTrueMarketApplied true, whose branch turns slippage back off,
                    // leaving only true market applied.
                    this.IsSlippageApplied = this.Slippage > 0;
                    this.IsTrueMarketApplied = FxConstants.DefaultTradingMode == 2;

                    // Positions are loaded before SymbolChanged, so the LastQuote set there
                    // computes profit over the new list.
                    LoadOpenPositions();

					if (!string.IsNullOrWhiteSpace(this.SelectedInstrument.Symbol))
						SymbolChanged(this.SelectedInstrument.Symbol);

					this.MinLot = this.SelectedInstrument.MinTradeLot;
					this.StepLot = this.SelectedInstrument.IncrementalTradeLot;
					this.LotStringFormat = Util.GetUpDownStringFormatForValue(this.StepLot);
				}
				else if (propertyName == "IsSlippageApplied")
                {
                    // Setting the other flag false raises its own change, whose branch does
                    // nothing for false, so the pair cannot loop.
                    if (this.IsSlippageApplied)
                        this.IsTrueMarketApplied = false; // a order cannot apply slippage and be a true market order
                }
                else if (propertyName == "IsTrueMarketApplied")
                {
                    if (this.IsTrueMarketApplied)
                        this.IsSlippageApplied = false; // a order cannot apply slippage and be a true market order
                }else if(propertyName.Equals("SelectedTradeSide"))
                {
                    // Side and order changes both rebuild the list and its lot allocation.
                    LoadOpenPositions();
                }
                else if (propertyName.Equals("LiquidationOption"))
                {
                    LoadOpenPositions();
                }
				else if (propertyName.Equals("LastQuote") && IsLiqAll == false)
				{
					// Bid/ask strings come first, then the profit, both from LastQuote.
					UpdateBidAskPrices();
					GetProjectProfit();
				}
				else if (propertyName.Equals("LastQuoteDict") && IsLiqAll == true)
				{
					// In all mode only the dictionary path drives profit; LastQuote changes are
					// ignored there.
					GetProjectProfit();
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Dispose(bool disposing)
		{
			// Base disposal runs first; then, for managed disposal, the subscription and quote
			// handler are released so the provider no longer calls into this dialog.
			base.Dispose(disposing);

			if (disposing)
			{
				if (_core != null && _core.DataProvider != null)
				{
					if (!string.IsNullOrEmpty(_subscribedSymbol)) _core.DataProvider.Unsubscribe(_subscribedSymbol);
					_subscribedSymbol = null;

					_core.DataProvider.NewQuote -= _core_NewQuote;
				}
			}
		}

		/// <summary>
		/// Sets DialogResult, true by default; OpenSell calls it after starting the broker task.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Exit(bool result = true)
		{
			this.DialogResult = result;
		}
	}
}
