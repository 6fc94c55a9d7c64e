/*
 * Backs a dialog that closes several open positions of one instrument and one side at once. The
 * user picks LIFO or FIFO order, a lot to close and an optional slippage. Choosing an instrument
 * or a side reloads the matching positions from the broker and sums the checked lots into
 * TotalLot. FillLot then spreads LiquidateLot over the checked rows in list order, and
 * CalculateProjectedProfit prices those rows against the latest quote. Most recalculation runs
 * from the OnPropertyChanged override, so one setter can set off a chain of further setters, all
 * under _processingLock. Incoming quotes refresh LastQuote and every row, Submit validates the
 * input and sends the close request on a background task, and Dispose drops the quote subscription
 * and the quote handler.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using GALNOTIA.Common;
using GALNOTIA.Common.Classes;
using GALNOTIA.Common.Enums;
using GALNOTIA.ViewModelInterfaces;
using zaldeMex.Languages;
using zaldeMex.Settings;
using FxServerAdapter;
using Util = GALNOTIA.Common.Util;
using Quote = GALNOTIA.Common.Classes.Quote;
using GALNOTIA.UserSettings;
using System.Collections.Concurrent;

namespace GALNOTIA.ViewModels
{

    /// <summary>
    /// Relies on _core, _processingLock and DialogResult from mFViewModelBase, since this class
    /// does not declare them.
    /// </summary>
    public class MultipleLiquidationViewModel : mFViewModelBase
    {
        private string _errors;
        private Quote _lastQuote;
        private Instrument _selectedInstrument;
        private TradeSide _selectedTradeSide;
        private string _symbol;
        private List<IPositionViewModel> _openPositions;
        /// <summary>
        /// Symbol this dialog is currently subscribed to on the quote feed. Subscribe releases it
        /// before taking a new one and Dispose releases it at the end, so it should always name the
        /// last symbol passed to DataProvider.Subscribe.
        /// </summary>
        private string _lastSubscribedQuoteItem;
        private bool _isHidingLotEntry;
        private MultipleLiquidationViewModelActions _liquidationOption;
        private decimal _lot;
        private decimal _minLot;
        /// <summary>
        /// Sum of the lots of the checked rows, as capped by the TotalLot setter at MaxLot.
        /// </summary>
        private decimal _lotTotal;
        private decimal _stepLot;
        private string _lotStringFormat;
        /// <summary>
        /// Slippage and true-market mode exclude each other: OnPropertyChanged turns one off
        /// whenever the other is turned on.
        /// </summary>
        private bool _isSlippageApplied;
        private bool _isTrueMarketApplied;
        private int _slippage;
        private string _dealRange;
        private decimal _pipValue;
        private string _priceFormat;
        private TradeSide _buySell;
        private decimal _currentPrice;
        private decimal _projectProfit;
        /// <summary>
        /// Copied from the selected instrument in LoadPositions before TotalLot is recomputed,
        /// because the TotalLot setter clamps to it. It stays 0 until an instrument has been
        /// loaded.
        /// </summary>
        public decimal MaxLot;
        private string _currentPriceLeft;
        private string _currentPriceMid;
        private string _currentPriceRight;
        private decimal _displayMultiplier;
        private ReadOnlyCollection<KeyValuePair<TradeSide, string>> tradeSideList;
        private ReadOnlyCollection<KeyValuePair<MultipleLiquidationViewModelActions, string>> _multipleLiqList;
        private string _slippageText;
        private ReadOnlyCollection<Instrument> _instruments;
        private string _lotText;
        private ICommand _okCommand;
        private ICommand _cancelCommand;

        #region Constructor and Events
        /// <summary>
        /// Retrieve localized price theme from UserSettings (Core.Settings)
        /// </summary>
        public PriceThemeEnum CurrentPriceTheme
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Read from the settings on every access rather than stored, and no change
                // notification is raised for it.
                return _core.Settings.PriceTheme;
            }
        }

        /// <summary>
        /// Closes the open positions of one symbol on one side; the liquidation method picks which
        /// of them go first.
        /// </summary>
        public MultipleLiquidationViewModel(GALNOTIA.Interfaces.UserCode.ICore core, string symbol, TradeSide tradeSide)
            : base(core, int.MaxValue)
        {
            // OK runs Submit, which validates the input and sends the close request. Cancel runs
            // CloseView, which sets DialogResult to false.
            OkCommand = new GALNOTIA.ViewModels.Helpers.Command(Submit);
            CancelCommand = new GALNOTIA.ViewModels.Helpers.Command(CloseView);
            // GetLiquationMethod lists LIFO first, so picking index 0 below makes LIFO the
            // starting method.
            MultipleLiqList = new ReadOnlyCollection<KeyValuePair<MultipleLiquidationViewModelActions, string>>(GetLiquationMethod());
            Symbol = symbol;
            Instruments = new ReadOnlyCollection<Instrument>(_core.DataProvider.Instruments);
            // The instrument loads the positions of the side, which is therefore set first; the
            // liquidation method then orders the loaded positions.
            _selectedTradeSide = tradeSide;
            // Setting the instrument runs the SelectedInstrument branch of OnPropertyChanged. That
            // branch loads the positions and lot defaults, subscribes to quotes and sets the
            // slippage defaults.
            SelectedInstrument = Instruments.FirstOrDefault(i => i.Symbol == symbol);
            // If LIFO already equals the stored field, the setter returns early and nothing is
            // re-sorted. Otherwise the LiquidationOption branch re-sorts the rows just loaded and
            // refills their lots.
            LiquidationOption = MultipleLiqList[0].Key;
            // Attached after Subscribe has taken the first quote snapshot; Dispose detaches it.
            _core.DataProvider.NewQuote += OnNewQuote;
        }

        /// <summary>
        /// Build the list of liquidation method.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public List<KeyValuePair<MultipleLiquidationViewModelActions, string>> GetLiquationMethod()
        {
            // The order of the pairs sets the order of the selection list and the default the
            // constructor picks; the display strings come from EnumTypeNames.
            return new List<KeyValuePair<MultipleLiquidationViewModelActions, string>>()
            {
                new KeyValuePair<MultipleLiquidationViewModelActions,string>(MultipleLiquidationViewModelActions.LiquidateLIFO,EnumTypeNames.LiquidateLIFO),
                new KeyValuePair<MultipleLiquidationViewModelActions,string>(MultipleLiquidationViewModelActions.LiquidateFIFO,EnumTypeNames.LiquidateFIFO)
            };
        }
        /// <summary>
        /// Amount of Leverage Factor
        /// </summary>
        public decimal DisplayMultiplier
        {

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _displayMultiplier;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // Stored without raising PropertyChanged, so a binding only sees a new value when
                // it next reads the property.
                _displayMultiplier = value;
            }
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void OnNewQuote(Quote quote)
        {
            // Only quotes for this dialog's symbol replace LastQuote. That assignment re-enters
            // OnPropertyChanged, which recalculates the projected profit under the same lock.
            if (GlobalHelper.EqualsSymbol(quote.Symbol, Symbol))
            {
                lock (_processingLock)
                {
                    LastQuote = quote;
                }
            }

            // Every quote, whatever its symbol, is handed to each row on the UI thread. The
            // foreach cast to PositionViewModel relies on LoadPositions creating every row as that
            // type.
            _core.ViewFactory.BeginInvokeInUI(() =>
            {
                foreach (PositionViewModel pos in OpenPositions)
                {
                    pos.UpdateQuote(quote);
                }
            });
        }

      

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Subscribe(string symbol)
        {
            // Releases the previous symbol before switching, so changing instrument leaves this
            // dialog holding one subscription at most.
            if (!string.IsNullOrEmpty(_lastSubscribedQuoteItem))
            {
                _core.DataProvider.Unsubscribe(_lastSubscribedQuoteItem);
            }
            _lastSubscribedQuoteItem = symbol;
            // Falling back to an empty Quote keeps LastQuote non-null, so UpdateDealRange and
            // CalculateProjectedProfit do not return early before the first live quote arrives.
            // The assignment itself already starts a profit recalculation.
            LastQuote = _core.DataProvider.GetQuote(symbol) ?? new Quote();
            _core.DataProvider.Subscribe(_lastSubscribedQuoteItem);
        }
        #endregion

        #region Property

        /// <summary>
        /// Rebuilds the position list for the selected instrument and side. The selected side is
        /// the side of the positions to close, so Buy lists the open Buy positions and Sell lists
        /// the open Sell positions.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void LoadPositions()
        {
            // Without an instrument, the existing rows, MaxLot and TotalLot are left as they were.
            if (SelectedInstrument == null)
            {
                return;
            }
            // Set before TotalLot below, so the TotalLot setter clamps against this instrument's
            // limit.
            MaxLot = SelectedInstrument.MaxLot;
            // positionBuy is filtered to Sell positions and positionSell to Buy positions. The
            // branch below pairs each with the opposite side, so the selected side ends up picking
            // positions of that same side.
            List<Position> positionBuy = _core.Broker.OpenPositionsNew.Where(it => it.Symbol == SelectedInstrument.Symbol && it.BuySell == TradeSide.Sell).ToList();
            List<Position> positionSell = _core.Broker.OpenPositionsNew.Where(it => it.Symbol == SelectedInstrument.Symbol && it.BuySell == TradeSide.Buy).ToList();
            // Stays null for any side other than Buy or Sell, which sends control to the else
            // branch that empties the list.
            List<Position> selectedPositionList = null;

            if (SelectedTradeSide == TradeSide.Buy)
            {
                selectedPositionList = positionSell;
            }
            else if (SelectedTradeSide == TradeSide.Sell)
            {
                selectedPositionList = positionBuy;
            }

            if (selectedPositionList != null)
            {
                if (LiquidationOption == MultipleLiquidationViewModelActions.LiquidateFIFO)
                {
                    // FIFO sorts ascending by SortedPositionRef and LIFO descending. The row order
                    // set here is the order in which FillLot hands out the lot. Each call builds
                    // new row objects.
                    OpenPositions = selectedPositionList.OrderBy(c => c.SortedPositionRef).Select(c => new PositionViewModel(_core, c, null, null)).ToList<IPositionViewModel>();
                }
                else
                {
                    OpenPositions = selectedPositionList.OrderByDescending(c => c.SortedPositionRef).Select(c => new PositionViewModel(_core, c, null, null)).ToList<IPositionViewModel>();
                }
                // Each new row gets the relay handler, so ticking a row or editing its lot reaches
                // this view model's OnPropertyChanged.
                foreach (PositionViewModel position in OpenPositions)
                {
                    //register selected lot when edittext is changed
                    position.PropertyChanged += lotEdittextChanged;
                }
                // Example: checked rows with lots 1, 2 and 3 give 6, and a MaxLot of 5 would store
                // 5 instead.
                TotalLot = OpenPositions.Where(c => c.IsChecked).Sum(c => c.Position.Lot);
                IsHidingLotEntry = false;
            }
            else
            {
                // Clear empties the list in place, so OpenPositions keeps the same reference and
                // no OpenPositions change is raised.
                if (OpenPositions != null)
                    OpenPositions.Clear();

                // With no rows the total drops to 0, and the callers' LiquidateLot = TotalLot then
                // zeroes the lot as well.
                TotalLot = 0;
            }
        }

         
        /// <summary>
        /// Handle lotSize has been changed.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void lotEdittextChanged(Object o, PropertyChangedEventArgs p)
        {
            //notfy it totAL LOT has been updated
            if (p.PropertyName == Global.GetString("PropertySelectedLotUpdated"))
            {
                // Re-raises the row's notification under the same name on this view model. The
                // OnPropertyChanged override handles it by recomputing TotalLot, LiquidateLot, the
                // row lots and the profit.
                OnPropertyChanged(Global.GetString("PropertySelectedLotUpdated"));
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UpdateDealRange()
        {
            // Without a quote there is no price to centre the range on, so CurrentPrice and
            // DealRange keep their previous values.
            if (LastQuote == null)
                return;
            // BuySell mirrors the selected side just before pricing. Setting CurrentPrice next
            // also refreshes the left, middle and right price parts through OnPropertyChanged.
            BuySell = SelectedTradeSide;
            // The close price comes from TradingCalculator, given the side, the quote's BSD value
            // and the adjusted ask and bid prices.
            CurrentPrice = TradingCalculator.GetPriceToCloseTrade(BuySell, LastQuote.BSD, LastQuote.AskPriceAdjusted, LastQuote.BidPriceAdjusted);//Actual bid
            // PriceFormat becomes the numeric format of both placeholders, so the range renders as
            // "low - high" with the instrument's precision.
            var formatStr = "{0:" + PriceFormat + "} - {1:" + PriceFormat + "}";
            // The range is the price minus and plus Slippage pips. Example: a price of 1.2345 with
            // PipValue 0.0001 and Slippage 3 gives 1.2342 - 1.2348. With Slippage 0, both ends
            // equal the price.
            DealRange = string.Format(formatStr, CurrentPrice - PipValue * Slippage, CurrentPrice + PipValue * Slippage);
        }

        /// <summary>
        /// Project Profit.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void CalculateProjectedProfit()
        {
            // The deal range is refreshed before the null checks, so it follows the quote even
            // when no rows are loaded.
            UpdateDealRange();

            if (OpenPositions == null)
                return;
            if (LastQuote == null)
                return;
            decimal projectProfit = 0;
            // Only checked rows count. A checked row that FillLot left without any lot adds
            // nothing.
            foreach (var position in OpenPositions.Where(p => p.IsChecked).Select(a => a.Position))
            {
                if (position.LiquidateLot <= 0)
                    continue;
                // The amount priced is LiquidateLot times ContractSize: 0.5 lots of a 100000
                // contract is priced as 50000. The account, the full latest-quote list and the
                // quote's price and currency fields are passed along with it.
                projectProfit += mFCalculator.CalculateProfit(_core.Broker.Account, _core.DataProvider.LatestQuotesList, position.BuySell, position.LiquidateLot * position.ContractSize, position.OpenPrice, LastQuote.BSD, LastQuote.BidPriceAdjusted,
                    LastQuote.AskPriceAdjusted, LastQuote.BaseCurrency, LastQuote.CounterCurrency);
            }
            // Assigned once after the loop, so bindings see one change per recalculation rather
            // than one per row.
            ProjectProfit = projectProfit;
        }

        public string Title
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ViewNamesTitles.MWV_Title;
            }
        }

        /// <summary>
        /// Default Trading Mode
        /// </summary>
        public int DefaultTradingMode
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return FxConstants.DefaultTradingMode;
            }
        }

        public List<IPositionViewModel> OpenPositions
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _openPositions;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set
            {
                // List does not override Equals, so this is a reference check. Re-sorting always
                // builds a new list, so the change is still raised even when the rows are the
                // same.
                if (Object.Equals(value, _openPositions)) return;
                _openPositions = value;
                OnPropertyChanged("OpenPositions");
            }
        }

        public ReadOnlyCollection<KeyValuePair<TradeSide, string>> TradeSideTypeList
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return tradeSideList;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set
            {
                tradeSideList = value;
            }
        }

        public TradeSide SelectedTradeSide
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _selectedTradeSide;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // The early return stops a repeated selection of the same side from reloading and
                // refilling the rows.
                if (value.Equals(_selectedTradeSide)) return;
                _selectedTradeSide = value;
                OnPropertyChanged("SelectedTradeSide");
            }
        }

        public ReadOnlyCollection<KeyValuePair<MultipleLiquidationViewModelActions, string>> MultipleLiqList
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _multipleLiqList;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set
            {
                _multipleLiqList = value;
            }
        }

        public MultipleLiquidationViewModelActions LiquidationOption
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _liquidationOption;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                if (Object.Equals(value, _liquidationOption)) return;
                _liquidationOption = value;
                OnPropertyChanged("LiquidationOption");
            }
        }

        public bool IsHidingLotEntry
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _isHidingLotEntry;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // IsHidingLotEntry is only set to false here, by LoadPositions, when rows are
                // loaded.
                if (Object.Equals(value, _isHidingLotEntry)) return;
                _isHidingLotEntry = value;
                OnPropertyChanged("IsHidingLotEntry");
            }
        }

        public bool IsSlippageApplied
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _isSlippageApplied;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // Turning this on clears IsTrueMarketApplied through OnPropertyChanged.
                if (Object.Equals(value, _isSlippageApplied)) return;
                _isSlippageApplied = value;
                OnPropertyChanged("IsSlippageApplied");
            }
        }

        public bool IsTrueMarketApplied
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _isTrueMarketApplied;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // Turning this on clears IsSlippageApplied through OnPropertyChanged.
                if (Object.Equals(value, _isTrueMarketApplied)) return;
                _isTrueMarketApplied = value;
                OnPropertyChanged("IsTrueMarketApplied");
            }
        }

        public string SlippageText
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _slippageText;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // Stored without notification. ValidateInput checks this text as an integer only
                // when slippage is applied, while the numeric Slippage property is set separately.
                _slippageText = value;
            }
        }
        /// <summary>
        /// The Slippage factor.
        /// </summary>
        public int Slippage
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _slippage;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // A new value refreshes DealRange through OnPropertyChanged.
                if (Object.Equals(value, _slippage)) return;
                _slippage = value;
                OnPropertyChanged("Slippage");
            }
        }

        public string DealRange
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _dealRange;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set
            {
                if (Object.Equals(value, _dealRange)) return;
                _dealRange = value;
                OnPropertyChanged("DealRange");
            }
        }

        public string PriceFormat
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _priceFormat;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set
            {
                // Calls Equals on the incoming value, so a non-null format string is expected.
                if (value.Equals(_priceFormat)) return;
                _priceFormat = value;
                OnPropertyChanged("PriceFormat");
            }
        }

        public decimal PipValue
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _pipValue;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set
            {
                // Derived from the instrument's digits in the SelectedInstrument branch, and used
                // as the size of one slippage step in UpdateDealRange.
                if (value.Equals(_pipValue)) return;
                _pipValue = value;
                OnPropertyChanged("PipValue");
            }
        }

        public string Symbol
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _symbol;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                if (value == _symbol) return;
                _symbol = value;
                OnPropertyChanged("Symbol");
            }
        }

        public ReadOnlyCollection<Instrument> Instruments
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _instruments;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set
            {
                _instruments = value;
            }
        }

        public Instrument SelectedInstrument
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _selectedInstrument;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // A different instrument reruns the whole SelectedInstrument branch: positions,
                // lot defaults, slippage and the quote subscription.
                if (value.Equals(_selectedInstrument)) return;
                _selectedInstrument = value;
                OnPropertyChanged("SelectedInstrument");
            }
        }

        public TradeSide BuySell
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _buySell;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                if (Object.Equals(value, _buySell)) return;
                _buySell = value;
                OnPropertyChanged("BuySell");
            }
        }

        public Quote LastQuote
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _lastQuote;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set
            {
                // Each accepted assignment leads to a profit recalculation through
                // OnPropertyChanged.
                if (Object.Equals(value, _lastQuote)) return;
                _lastQuote = value;
                OnPropertyChanged("LastQuote");
            }
        }

        public string LiquidateLotText
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _lotText;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // Stored without notification. ValidateInput only checks that this text parses as
                // a number, while the LiquidateLot value itself is what gets range-checked.
                _lotText = value;
            }
        }

        public decimal LiquidateLot
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _lot;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // A new value redistributes the lot over the rows and recomputes the profit
                // through OnPropertyChanged.
                if (Object.Equals(value, _lot)) return;
                _lot = value;
                OnPropertyChanged("LiquidateLot");
            }
        }

        public string LotStringFormat
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _lotStringFormat;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set
            {
                if (Object.Equals(value, _lotStringFormat)) return;
                _lotStringFormat = value;
                OnPropertyChanged("LotStringFormat");
            }
        }

        //Min Lot is get from TradingPair
        public decimal MinLot
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _minLot;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set
            {
                // MinLot and StepLot feed Util.ValidateLotSize in ValidateInput.
                if (Object.Equals(value, _minLot)) return;
                _minLot = value;
                OnPropertyChanged("MinLot");
            }
        }

        public decimal StepLot
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _stepLot;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set
            {
                if (Object.Equals(value, _stepLot)) return;
                // LotStringFormat is derived from this value right after it is set in the
                // SelectedInstrument branch.
                _stepLot = value;
                OnPropertyChanged("StepLot");
            }
        }

        public decimal TotalLot
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _lotTotal;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set
            {
                // The equality check runs on the unclamped value. With MaxLot 10, a value of 12
                // passes the check against 10 and is then stored as 10, and a later 12 is clamped
                // to 10 again without raising a change.
                if (Object.Equals(value, _lotTotal)) return;
                if (value > MaxLot)
                {
                    value = MaxLot;
                }
                _lotTotal = value;
                OnPropertyChanged("TotalLot");
            }
        }

        public decimal CurrentPrice
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _currentPrice;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                if (Object.Equals(value, _currentPrice)) return;
                // Setting the price also re-splits it into the left, middle and right parts
                // through OnPropertyChanged.
                _currentPrice = value;
                OnPropertyChanged("CurrentPrice");
            }
        }

        public string CurrentPriceLeft
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _currentPriceLeft;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set
            {
                if (Object.Equals(value, _currentPriceLeft)) return;
                _currentPriceLeft = value;
                OnPropertyChanged("CurrentPriceLeft");
            }
        }

        public string CurrentPriceMid
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _currentPriceMid;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set
            {
                if (Object.Equals(value, _currentPriceMid)) return;
                _currentPriceMid = value;
                OnPropertyChanged("CurrentPriceMid");
            }
        }

        public string CurrentPriceRight
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _currentPriceRight;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set
            {
                if (Object.Equals(value, _currentPriceRight)) return;
                _currentPriceRight = value;
                OnPropertyChanged("CurrentPriceRight");
            }
        }
        
        public decimal ProjectProfit
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _projectProfit;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                if (Object.Equals(value, _projectProfit)) return;
                _projectProfit = value;
                // Raised only when the summed profit actually changes, so an unchanged profit
                // after a quote tick does not notify.
                OnPropertyChanged("ProjectProfit");
            }
        }

        public string Errors
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _errors;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                if (value == _errors) return;
                _errors = value;
                OnPropertyChanged("Errors");
            }
        }

        public ICommand OkCommand
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _okCommand;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set
            {
                _okCommand = value;
            }
        }

        public ICommand CancelCommand
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _cancelCommand;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set
            {
                _cancelCommand = value;
            }
        }
        /// <summary>
        /// Validate the input and send the request to close the selected positions.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Submit()
        {
            // If a price agent is enabled but not connected, nothing is validated or sent, and the
            // dialog stays open after the message.
            if (_core.Broker.PriceAgentEnable && !_core.Broker.IsPriceAgentConnected)
            {
                MessageDialogViewModel.DisplayMessage(_core, ViewNamesTitles.MSGBOX_ErrorMsg, Messages.PRICE_SERVER_DISCONNECT, MessageBoxButtonEnum.Ok);
                return;
            }
            string error = null;
            // The lock keeps quote updates and property chains from changing the rows while the
            // input is validated and the request is started.
            lock (_processingLock)
            {
                //check whether have error on UI.
                if (LiquidationOption != MultipleLiquidationViewModelActions.CancelLiquidation)
                {
                    // Validation runs for every method except CancelLiquidation. For that method,
                    // error stays null and the request below is still sent.
                    error = ValidateInput();
                }
                if (string.IsNullOrEmpty(error))
                {
                    // Slippage counts only when applied; otherwise 0 is sent.
                    var sipp = IsSlippageApplied ? Slippage : 0;
                    // The request is built and sent on a background task, so Exit below closes the
                    // dialog without waiting for the broker. The task reads OpenPositions and the
                    // row quotes when it runs, not when Submit was called.
                    Task.Factory.StartNew(() =>
                    {
                        // Both lists use the same filter on the same rows in the same order, so
                        // entry n of the contract list and entry n of the order list come from the
                        // same row. Rows with no lot are left out of both.
                        List<LiquidateContract> lstSymbol = OpenPositions
                            .Where(x => x.Position.LiquidateLot > 0)
                            .Select(x => new LiquidateContract()
                            {
                                Contract = x.Position.ContractName,
                                Bid = (double)x.LastQuote.BidPriceAdjusted,
                                Ask = (double)x.LastQuote.AskPriceAdjusted,
                                Tag = x.LastQuote.PriceTag
                            })
                            .ToList();
                        // The order amount is the position's MaxLiquidateAmount. The LiquidateLot
                        // set by FillLot only decides which rows are included.
                        List<FxServerOrder> lstOrder = OpenPositions
                            .Where(x => x.Position.LiquidateLot > 0)
                            .Select(x => new FxServerOrder(x.Position.Symbol, x.Position.ContractName,
                                                                             x.Position.ServerPositionRef, (double)x.Position.MaxLiquidateAmount))
                            .ToList();
                        _core.Broker.CloseAllPositions(SelectedTradeSide, sipp, lstSymbol, lstOrder);
                    });
                }
            }
            // Errors are shown after the lock is released, and the dialog stays open so the input
            // can be corrected.
            if (!string.IsNullOrEmpty(error))
            {
                MessageDialogViewModel.DisplayMessage(_core, ViewNamesTitles.MSGBOX_InputValidationError, error, MessageBoxButtonEnum.Ok);
            }
            else
            {
                Exit(true);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ModelPropertyChanged()
        {
            // Raises "Language" so bindings on localized text reread it; the override has no
            // branch for this name, so only the base notification fires.
            OnPropertyChanged("Language");
        }

        /// <summary>
        /// Validate the input
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string ValidateInput()
        {
            // A missing instrument returns at once, without the other checks.
            if (SelectedInstrument == null)
                return (ValidationMessages.TWV_ContractEmpty);
            StringBuilder errorString = new StringBuilder();
            // The lot value is only range-checked when its text parses. Slippage is checked on its
            // own, so both errors can come back together, one per line.
            if (!Util.IsDouble(LiquidateLotText))
            {
                errorString.AppendLine(ValidationMessages.TWV_InvalidLotSize);
            }
            else
            {
                // Checks the lot against the instrument's minimum and step, using the core's
                // culture; a null or empty result means the lot passed.
                var lotValString = Util.ValidateLotSize(LiquidateLot, MinLot, StepLot, _core.CurrentCluture);
                if (!string.IsNullOrEmpty(lotValString))
                {
                    errorString.AppendLine(lotValString);
                }
            }
            if (IsSlippageApplied)
            {
                if (!Util.IsInteger(SlippageText))
                {
                    errorString.AppendLine(ValidationMessages.TWV_InvalidSlippage);
                }
            }

            if (errorString.Length == 0)
            {
                // Returns null rather than an empty string when every check passed, and Submit
                // treats both the same through IsNullOrEmpty.
                return null;
            }
            else
            {
                return (errorString.ToString());
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void CloseView()
        {
            lock (_processingLock)
            {
                // Setting DialogResult under the lock keeps the close from landing in the middle
                // of a property chain or a Submit.
                DialogResult = false;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnPropertyChanged(string propertyName)
        {
            // The base notification goes out before the dependent updates, so bindings see the new
            // value first. The dependent setters then re-enter this method on the same thread,
            // which the lock allows because C# locks are reentrant.
            base.OnPropertyChanged(propertyName);
            lock (_processingLock)
            {
                if (propertyName.Equals("SelectedInstrument"))
                {
                    //set default value of dependent property.
                    PipValue = GlobalHelper.GetPipValue(SelectedInstrument.Digits);
                    PriceFormat = GlobalHelper.GetQuoteFormat(SelectedInstrument.Digits);
                    // A per-contract setting overrides the global initial slippage.
                    var sett = _core.UserSettings.GetContractSetting(SelectedInstrument.Symbol);
                    if (sett == null)
                    {
                        Slippage = _core.UserSettings.InitialSlippage;
                    }
                    else
                    {
                        Slippage = sett.Slippage;
                    }

                    // Slippage counts as applied whenever its default is positive.
                    IsSlippageApplied = Slippage > 0;

                    // Runs after IsSlippageApplied, so when the default trading mode is 2 the
                    // true-market flag wins and switches slippage off again.
                    IsTrueMarketApplied = FxConstants.DefaultTradingMode == 2;

                    // LoadPositions sets MaxLot and TotalLot. Assigning LiquidateLot starts its
                    // own refill, and the explicit FillLot covers the case where LiquidateLot
                    // already equalled TotalLot and the setter returned early.
                    LoadPositions();
                    LiquidateLot = TotalLot;
                    FillLot();
                       //fix trf 729 - must sub when quote
                    if (!string.IsNullOrWhiteSpace(SelectedInstrument.Symbol))
                    {
                        // Subscribing replaces LastQuote, which recalculates the profit against
                        // the rows just loaded.
                        Subscribe(SelectedInstrument.Symbol);
                    }
                    // MinLot and StepLot are only read by ValidateInput, not by the steps above,
                    // so setting them last is enough.
                    MinLot = SelectedInstrument.MinTradeLot;
                    StepLot = SelectedInstrument.IncrementalTradeLot;
                    LotStringFormat = Util.GetUpDownStringFormatForValue(StepLot);
                }
                else if (propertyName.Equals("IsSlippageApplied"))
                {
                    if (IsSlippageApplied)
                        IsTrueMarketApplied = false;
                }
                else if (propertyName.Equals("IsTrueMarketApplied"))
                {
                    if (IsTrueMarketApplied)
                        IsSlippageApplied = false;
                }
                else if (propertyName.Equals("CurrentPrice"))
                {
                    UpdatePriceToLeftMiddleRight();
                }
                else if (propertyName.Equals("Slippage"))
                {
                    UpdateDealRange();
                }
                else if (propertyName.Equals("SelectedTradeSide"))
                {
                    // A side change reloads and refills the rows like an instrument change does,
                    // but keeps the current quote subscription.
                    LoadPositions();
                    LiquidateLot = TotalLot;
                    FillLot();
                    CalculateProjectedProfit();
                }
                else if (propertyName.Equals("LiquidationOption"))
                {
                    if (LiquidationOption == MultipleLiquidationViewModelActions.LiquidateFIFO)
                    {
                        // Re-sorts the existing rows instead of reloading them, so their checked
                        // state and handlers stay. Example: FIFO with refs 3, 1, 2 gives 1, 2, 3,
                        // and FillLot then fills ref 1 first.
                        OpenPositions = OpenPositions.OrderBy(c => c.Position.SortedPositionRef).ToList();
                    }
                    else
                    {
                        OpenPositions = OpenPositions.OrderByDescending(c => c.Position.SortedPositionRef).ToList();
                    }
                    // Refill after sorting so the lot follows the new order.
                    FillLot();
                    CalculateProjectedProfit();
                }
                else if (propertyName.Equals(Global.GetString("PropertySelectedLotUpdated")))
                {
                    //claculate total  lot
                    TotalLot = OpenPositions.Where(c => c.IsChecked).Sum(c => c.Position.Lot);

                    LiquidateLot = TotalLot;
                    FillLot();
                    CalculateProjectedProfit();
                }else if(propertyName.Equals("LiquidateLot"))
                {
                    // An edited lot is spread over the checked rows again before pricing.
                    FillLot();
                    CalculateProjectedProfit();
                }
                else if (propertyName.Equals("LastQuote"))
                {
                    // Each new quote for this symbol reprices the rows and refreshes the deal
                    // range.
                    CalculateProjectedProfit();
                }
            }
        }

        /// <summary>
        /// Display position lot to be closed to user interface.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void FillLot()
        {
            //claculate lot to be liquidated
            var adjustLotSize = LiquidateLot > SelectedInstrument.MaxLot ? SelectedInstrument.MaxLot : LiquidateLot;//keep lot from overflowing
            // adjustLotSize starts as LiquidateLot, capped at the instrument's MaxLot, and is
            // handed out in row order. Example: 4 over checked rows with lots 1, 2 and 3 gives 1,
            // 2 and 1, and an unchecked row in between gets 0 and uses none of it.
            foreach (PositionViewModel position in OpenPositions)
            {
                if (position.IsChecked)
                {
                    if (adjustLotSize >= position.Position.Lot)
                    {
                        position.Position.LiquidateLot = position.Position.Lot;
                        adjustLotSize -= position.Position.Lot;
                    }
                    else
                    {
                        // The first row that cannot be filled completely takes the remainder, and
                        // every checked row after it gets 0.
                        position.Position.LiquidateLot = adjustLotSize;
                        adjustLotSize = 0;
                    }
                }
                else
                {
                    position.Position.LiquidateLot = 0;
                }
                // The value is written on the Position, not through the row, so each row is told
                // explicitly to refresh its display.
                position.NotifyLiquidateLotUpdate();
            }
        }

        /// <summary>
        /// Update current price value
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UpdatePriceToLeftMiddleRight()
        {

            //Split values
            if (SelectedInstrument == null)
                return;
            // The instrument's digits and the default middle and right digit counts decide where
            // the price is split. The three parts fill the left, middle and right displays in that
            // order.
            string[] splitedPrice = Util.SplitPriceToLeftRight(CurrentPrice, SelectedInstrument.Digits
                , FxConstants.DefaultMiddleDigits, FxConstants.DefaultRightDigits);
            CurrentPriceLeft = splitedPrice[0];
            CurrentPriceMid = splitedPrice[1];
            CurrentPriceRight = splitedPrice[2];
        }

        /// <summary>
        /// Disposer - unsubscribe to the "current" quote.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Only explicit disposal releases the subscription and the handler; the finalizer path
            // skips this block.
            if (disposing && _core != null && _core.DataProvider != null)
            {
                if (!string.IsNullOrEmpty(_lastSubscribedQuoteItem))
                {
                    _core.DataProvider.Unsubscribe(_lastSubscribedQuoteItem);
                }
                // Clearing the symbol keeps a later Subscribe from unsubscribing it a second time.
                _lastSubscribedQuoteItem = null;
                // Detaching the handler stops quotes from reaching a disposed dialog.
                _core.DataProvider.NewQuote -= OnNewQuote;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Exit(bool result = true)
        {
            // Sets DialogResult directly, while CloseView sets it under the lock. Submit calls
            // this with true only after the request has been started.
            DialogResult = result;
        }
        #endregion
    }

}
