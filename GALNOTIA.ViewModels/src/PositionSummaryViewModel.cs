/*
 * Builds a read-only summary of a group of positions for one symbol: bought and sold totals,
 * volume-weighted average open prices, net lots, the current close prices and their tick-to-tick
 * changes, and floating profit. The second constructor computes the totals once from the position
 * list, then assigns the latest quote. Assigning `LastQuote` raises a property change, and the
 * `OnPropertyChanged` override reacts to that by recomputing close prices and profit. After that,
 * `UpdateQuote` feeds new quotes through the same path. Passing it null acts as a timer tick that
 * clears stale price changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using zaldeMex.Settings;
using GALNOTIA.Common.Classes;
using GALNOTIA.Common.Enums;
using GALNOTIA.Common;
using GALNOTIA.MVVM;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.UserSettings;
using GALNOTIA.MVVM.Properties;
using GALNOTIA.ViewModelInterfaces;

namespace GALNOTIA.ViewModels
{
    public class PositionSummaryViewModel : ViewModelBase, IPositionSummaryViewModel
    {
        readonly ICore _core;
        /// <summary>
        /// Time of the last accepted quote. `UpdateQuote` compares it with
        /// `FxConstants.PRICE_COLOR_RESET_TIME` to decide when to zero the close-price changes.
        /// </summary>
        private DateTime _lastQuoteUpdate;

        private decimal _totalBoughtLots;
        private decimal _totalBoughtAmount;
        private decimal _averageBuyPrice;
        private decimal _closeBuyPrice;
        private decimal _closeBuyPriceChange;
        private decimal _totalSoldLots;
        private decimal _totalSoldAmount;
        private decimal _averageSellPrice;
        private decimal _closeSellPrice;
        private decimal _closeSellPriceChange;
        private decimal _net;
        private decimal _averageFloatingPL;
        private Quote _lastQuote;
        /// <summary>
        /// Null when the first constructor was used. In that case `SetLot` returns early and the
        /// profit calculation receives null.
        /// </summary>
        private List<Position> _positions;

        /// <summary>
        /// Only this constructor subscribes to `PriceThemeChanged`. It never sets `Instrument` or
        /// `_positions`.
        /// </summary>
        public PositionSummaryViewModel(ICore core, decimal TotalFloatingPL)
        {
            _core = core;
            _core.Settings.PriceThemeChanged += PriceThemeChanged;
            DisplayMultiplier = _core.Broker.AccountInfo.DisplayMultiplier;

            
            // The fields are already zero and each setter skips equal values, so this chain raises
            // no notifications.
            CloseBuyPrice = CloseBuyPriceChange = CloseSellPrice = CloseSellPriceChange = AverageFloatingPL = 0;

            // The field is written directly, bypassing the setter, so the passed-in total is
            // stored without a "AverageFloatingPL" notification.
            _averageFloatingPL = TotalFloatingPL;
            LotSizeDigits = Util.GetDecimalPlaces((decimal)_core.Broker.Account.MiniIncrementLotLimit);
        }

        public PositionSummaryViewModel ([NotNull] ICore core,
                [NotNull] List<Position> positions)
        {
            if (core == null)
            {
                throw new ArgumentNullException("core");
            }
            if (positions == null)
            {
                throw new ArgumentNullException("positions");
            }

            _core = core;
            _positions = positions;
            DisplayMultiplier = _core.Broker.AccountInfo.DisplayMultiplier;

            // The first position supplies the symbol and contract size used for the whole group.
            // An empty list therefore throws here.
            Position position = positions[0];
            Instrument = _core.DataProvider.GetInstrumentBySymbol(position.Symbol);

            var buyPositions = _positions.Where(c => c.BuySell == TradeSide.Buy);
            var boughtAmount = buyPositions.Sum(c => c.Amount);
            // The sum of amount times open price is the numerator of the volume-weighted average.
            // For example, buys of 100000 at 1.10 and 50000 at 1.16 give 168000 / 150000 = 1.12.
            var BoughtAmount = buyPositions.Sum(c => c.Amount * c.OpenPrice);
            
            var sellPositions = _positions.Where(c => c.BuySell == TradeSide.Sell);
            var soldBmount = sellPositions.Sum(c => c.Amount);
            var SoldBmount = sellPositions.Sum(c => c.Amount * c.OpenPrice);

            // Converts units to lots. For example, 150000 with a contract size of 100000 gives 1.5
            // lots.
            TotalBoughtLots = boughtAmount / position.ContractSize;
            TotalBoughtAmount = boughtAmount;
            // This guard avoids dividing by zero when the group has no buy positions.
            if (boughtAmount > 0)
            {
                AverageBuyPrice = BoughtAmount / boughtAmount;
            }
            else
            {
                AverageBuyPrice = 0;
            }
            TotalSoldLots = soldBmount / position.ContractSize;
            TotalSoldAmount = soldBmount;
            if (soldBmount > 0)
            {
                AverageSellPrice = SoldBmount / soldBmount;
            }
            else
            {
                AverageSellPrice = 0;
            }
            // Net exposure in lots, where buys count positive and sells negative. For example, 1.5
            // bought and 2 sold gives -0.5.
            Net = TotalBoughtLots - TotalSoldLots;

            CloseBuyPrice = CloseBuyPriceChange = CloseSellPrice = CloseSellPriceChange = AverageFloatingPL = 0;

            // Setting `LastQuote` triggers `UpdateClosePrices` through the override below.
            // `Instrument` and `_positions` are assigned first, so that recomputation can run
            // fully. The close prices are still zero at this point, so both change values stay
            // zero.
            LastQuote = _core.DataProvider.GetQuote(position.Symbol);
            _lastQuoteUpdate = DateTime.Now;

            // The number of decimal places of the instrument's lot step sets how many digits lot
            // values are shown with.
            LotSizeDigits = Util.GetDecimalPlaces((decimal)Instrument.IncrementalTradeLot);
        }

        public void ModelPropertyChanged()
        {
            // Raises a notification for "Model" without changing any state. Observers bound to
            // that name are told to re-read.
            OnPropertyChanged("Model");
        }

        public decimal DisplayMultiplier { get; set; }

        private int _lotSizeDigits;
        public int LotSizeDigits
        {
            get
            {
                return _lotSizeDigits;
            }
            set
            {
                // Like the other setters here, this one returns early on an equal value, so
                // bindings are notified only when the value actually changes.
                if (Equals(value, _lotSizeDigits))
                {
                    return;
                }
                _lotSizeDigits = value;
                OnPropertyChanged("LotSizeDigits");
            }
        }

        public PriceThemeEnum CurrentPriceTheme
        {
            // Read live from settings on each get. It changes only through the "CurrentPriceTheme"
            // notification raised by `PriceThemeChanged`.
            get { return _core.Settings.PriceTheme; }
        }

        private Instrument _instrument;
        public Instrument Instrument
        {
            get
            {
                return _instrument;
            }
            // Raises no change notification, unlike the other properties.
            private set
            {
                _instrument = value;
            }
        }

        public decimal TotalBoughtLots
        {
            get
            {
                return _totalBoughtLots;
            }
            private set
            {
                if (Equals(value, _totalBoughtLots))
                {
                    return;
                }

                _totalBoughtLots = value;
                OnPropertyChanged("TotalBoughtLots");
            }
        }

        public decimal TotalBoughtAmount
        {
            get
            {
                return _totalBoughtAmount;
            }
            private set
            {
                if (Equals(value, _totalBoughtAmount))
                {
                    return;
                }

                _totalBoughtAmount = value;
                OnPropertyChanged("TotalBoughtAmount");
            }
        }

        public decimal AverageBuyPrice
        {
            get { return _averageBuyPrice; }
            private set
            {
                if (Equals(value, _averageBuyPrice))
                {
                    return;
                }

                _averageBuyPrice = value;
                OnPropertyChanged("AverageBuyPrice");
            }
        }

        public decimal CloseBuyPrice
        {
            get
            {
                return _closeBuyPrice;
            }
            private set
            {
                if (Equals(value, _closeBuyPrice))
                {
                    return;
                }
                _closeBuyPrice = value;
                OnPropertyChanged("CloseBuyPrice");
            }
        }

        public decimal CloseBuyPriceChange
        {
            get
            {
                return _closeBuyPriceChange;
            }
            private set
            {
                if (Equals(value, _closeBuyPriceChange))
                {
                    return;
                }
                _closeBuyPriceChange = value;
                OnPropertyChanged("CloseBuyPriceChange");
            }
        }

        public decimal TotalSoldLots
        {
            get
            {
                return _totalSoldLots;
            }
            private set
            {
                if (Equals(value, _totalSoldLots))
                {
                    return;
                }

                _totalSoldLots = value;
                OnPropertyChanged("TotalSoldLots");
            }
        }

        public decimal TotalSoldAmount
        {
            get
            {
                return _totalSoldAmount;
            }
            private set
            {
                if (Equals(value, _totalSoldAmount))
                {
                    return;
                }

                _totalSoldAmount = value;
                OnPropertyChanged("TotalSoldAmount");
            }
        }

        public decimal AverageSellPrice
        {
            get { return _averageSellPrice; }
            private set
            {
                if (Equals(value, _averageSellPrice))
                {
                    return;
                }
                _averageSellPrice = value;
                OnPropertyChanged("AverageSellPrice");
            }

        }

        public decimal CloseSellPrice
        {
            get
            {
                return _closeSellPrice;
            }
            private set
            {
                if (Equals(value, _closeSellPrice))
                {
                    return;
                }

                _closeSellPrice = value;
                OnPropertyChanged("CloseSellPrice");
            }
        }

        public decimal CloseSellPriceChange
        {
            get
            {
                return _closeSellPriceChange;
            }
            private set
            {
                if (Equals(value, _closeSellPriceChange))
                {
                    return;
                }
                _closeSellPriceChange = value;
                OnPropertyChanged("CloseSellPriceChange");
            }
        }

        public decimal Net
        {
            get { return _net; }
            private set
            {
                if (Equals(value, _net))
                {
                    return;
                }

                _net = value;
                OnPropertyChanged("Net");
            }
        }

        public decimal AverageFloatingPL
        {
            get { return _averageFloatingPL; }
            private set
            {
                if (Equals(value, _averageFloatingPL))
                {
                    return;
                }

                _averageFloatingPL = value;
                OnPropertyChanged("AverageFloatingPL");
            }
        }

        public Quote LastQuote
        {
            get
            {
                return _lastQuote;
            }
            private set
            {
                if (Equals(value, _lastQuote))
                {
                    return;
                }

                _lastQuote = value;
                OnPropertyChanged("LastQuote");
            }
        }

        /// <summary>
        /// Handles two kinds of call. A null quote is a timer tick, and a non-null quote is a price
        /// update.
        /// </summary>
        public void UpdateQuote(Quote quote)
        {
            if (quote == null)
            {
                //no quote update within FxConstants.PRICE_COLOR_RESET_TIME: reset the price changes
                if (CloseSellPriceChange != 0 || CloseBuyPriceChange != 0)
                {
                    // If at least `PRICE_COLOR_RESET_TIME` milliseconds have passed since the last
                    // accepted quote, the changes are zeroed. The close prices themselves are
                    // kept.
                    TimeSpan ts = DateTime.Now - _lastQuoteUpdate;
                    if (ts.TotalMilliseconds >= FxConstants.PRICE_COLOR_RESET_TIME)
                    {
                        CloseBuyPriceChange = 0;
                        CloseSellPriceChange = 0;
                    }
                }
            }
            else if (quote.Symbol.EqualsSymbol(Instrument.Symbol))
            {
                // The recalculation through the override runs only if `Equals` reports this quote
                // as different from the current one.
                LastQuote = quote;
                _lastQuoteUpdate = DateTime.Now;
            }
        }

        /// <summary>
        /// Re-resolves the instrument from the first position and refreshes `LotSizeDigits`. It
        /// does nothing when there are no positions.
        /// </summary>
        public void SetLot()
        {
            try
            {
                if (_positions == null)
                {
                    return;
                }
                if (_positions.Count <= 0)
                {
                    return;
                }
                Instrument iNstr = _core.DataProvider.GetInstrumentBySymbol(_positions[0].Symbol);
                Instrument = iNstr;
                LotSizeDigits = Util.GetDecimalPlaces((decimal)Instrument.IncrementalTradeLot);
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// Both checks are needed because the first constructor leaves `Instrument` null and a
        /// quote may not yet exist.
        /// </summary>
        private void UpdateClosePrices()
        {
            if (LastQuote == null || Instrument == null)
            {
                return;
            }

            decimal priceToCloseTrade = TradingCalculator.GetPriceToCloseTrade(TradeSide.Buy, LastQuote.BSD, LastQuote.AskPriceAdjusted, LastQuote.BidPriceAdjusted);
            // On the first quote the stored close price is zero, so the change is forced to zero
            // instead of reporting the whole price as a jump.
            if (CloseBuyPrice == 0)
            {
                CloseBuyPriceChange = 0;
            }
            else
            {
                // The difference is taken before `CloseBuyPrice` is overwritten. For example,
                // 1.1048 after 1.1050 gives -0.0002.
                CloseBuyPriceChange = priceToCloseTrade - CloseBuyPrice;
            }
            CloseBuyPrice = priceToCloseTrade;

            // Same steps as for the buy side, using the sell-side close price.
            priceToCloseTrade = TradingCalculator.GetPriceToCloseTrade(TradeSide.Sell, LastQuote.BSD, LastQuote.AskPriceAdjusted, LastQuote.BidPriceAdjusted);
            if (CloseSellPrice == 0)
            {
                CloseSellPriceChange = 0;
            }
            else
            {
                CloseSellPriceChange = priceToCloseTrade - CloseSellPrice;
            }
            CloseSellPrice = priceToCloseTrade;

            // Without an account the close prices are still updated, but `AverageFloatingPL` keeps
            // its previous value.
            if (_core.Broker.Account == null)
            {
                return;
            }

           // Profit is computed over `_positions` with the provider's latest quotes, not only
           // `LastQuote`.
           AverageFloatingPL = mFCalculator.CalculateProfit(_core.Broker.Account, _core.DataProvider.LatestQuotesList, _positions);
        }

        /// <summary>
        /// The base call runs first, so "LastQuote" observers are notified before the close prices
        /// that depend on it change. Only "LastQuote" triggers recomputation, so the property
        /// changes made inside `UpdateClosePrices` do not loop back here.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == "LastQuote")
            {
                UpdateClosePrices();
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                // Unsubscribes the instrument's symbol from the data provider. It is skipped when
                // no instrument was ever resolved.
                if (_core != null && _core.DataProvider != null && Instrument != null)
                {
                    _core.DataProvider.Unsubscribe(Instrument.Symbol);
                }
            }
        }

        /// <summary>
        /// Forwards a settings theme change as a "CurrentPriceTheme" notification, because that
        /// property has no field of its own to change.
        /// </summary>
        private void PriceThemeChanged(object sender, EventArgs<PriceThemeEnum> e)
        {
            OnPropertyChanged("CurrentPriceTheme");
        }
    }
}
