/*
 * Wraps one open trading position for display. It tracks the latest quote for the position's
 * symbol and derives the close price, its tick-to-tick change and the floating profit from it. It
 * also mirrors the pending limit and stop orders that liquidate the position. Data arrives through
 * the constructor, through UpdateQuote (which takes a quote, or null as a periodic tick) and
 * through broker events for order lists and price settings. Assigning LastQuote raises its
 * notification, and the OnPropertyChanged override turns that into a recomputation of
 * CurrentPrice, CurrentPriceChange, Profit and LiquidateProfit. The symbol is subscribed with the
 * data provider when the position is set, and Dispose unsubscribes it and detaches the broker
 * handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GALNOTIA.Common;
using GALNOTIA.Common.Classes;
using GALNOTIA.MVVM;
using GALNOTIA.MVVM.Properties;
using GALNOTIA.UserSettings;
using GALNOTIA.ViewModelInterfaces;
using GALNOTIA.Common.Enums;
using IBroker = GALNOTIA.IBroker.IBroker;
using GALNOTIA.Interfaces.UserCode;
using System.Collections.ObjectModel;
using zaldeMex.Settings;

namespace GALNOTIA.ViewModels
{
    /// <summary>
    /// Serves as both the position and the trade view model over one shared state. The
    /// liquidation-order collections and placeholder collections are created once in the
    /// constructor, and their setters raise no notification, so bindings only ever see those
    /// instances.
    /// </summary>
    public class PositionViewModel : ViewModelBase, IPositionViewModel, ITradeViewModel, IDisposable
    {
        /// <summary>
        /// Copied from the account info in the constructor. Its setter raises no notification, so a
        /// binding will not see a later assignment.
        /// </summary>
        private decimal _displayMultiplier;
        /// <summary>
        /// The settings, broker, data provider and view factory are all reached through this
        /// object; it must be assigned before Position is set.
        /// </summary>
        private readonly ICore _core;
        /// <summary>
        /// Time of the last accepted quote. UpdateQuote compares it with the clock on null ticks to
        /// decide when to clear CurrentPriceChange.
        /// </summary>
        private DateTime _lastUpdateTime;
        private decimal _currentPrice;
        /// <summary>
        /// Difference between the newest close price and the previous one: positive is up, negative
        /// is down, and zero means unchanged or reset.
        /// </summary>
        private decimal _currentPriceChange;
        private Quote _lastQuote;
        private Position _position;
        private decimal _limitOrderPrice;
        private decimal _stopOrderPrice;
        private int _trailingStopPips;
        /// <summary>
        /// The limit and stop order objects are only read and written through their public
        /// properties. UpdateLimitStopOrders writes order data to the Position and to the price
        /// properties instead.
        /// </summary>
        private Order _limitOrder;
        private Order _stopOrder;
        private decimal _profit;
        /// <summary>
        /// Filled from the constructor's sequences. The ObservableCollection constructor copies the
        /// items, so later changes to the caller's enumerables are not seen.
        /// </summary>
        private ObservableCollection<IPositionLiquidationOrder> _stopLossOrders;
        private ObservableCollection<IPositionLiquidationOrder> _takeProfitOrders;
        private ObservableCollection<string> _stopLossOrdersPlaceHolder;
        private ObservableCollection<string> _takeProfitOrdersPlaceHolder;
        private Instrument _instrument;
        private int _lotSizeDigits;
        private bool _isChecked;
        /// <summary>
        /// Floating profit of only the LiquidateLot portion of the position; it is forced to zero
        /// when no lot is chosen.
        /// </summary>
        private decimal _liquidateProfit;

        /// <summary>
        /// Read straight from settings on each get. The constructor's PriceThemeChanged handler
        /// raises this property's notification so bindings re-read it.
        /// </summary>
        public PriceThemeEnum CurrentPriceTheme
        {
            get { return _core.Settings.PriceTheme; }
        }

        /// <summary>
        /// Order matters here. _core must be assigned before Position, because the Position setter
        /// subscribes the symbol, fetches the current quote and, through the LastQuote
        /// notification, computes price and profit using _core. UpdateLimitStopOrders also needs
        /// Position to be set. A null core or position throws ArgumentNullException. Either
        /// liquidation-order sequence may be null and then yields an empty collection.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        public PositionViewModel([NotNull] ICore core, [NotNull]Position position, IEnumerable<PositionLiquidationOrder> stopLossliquidationOrders = null, IEnumerable<PositionLiquidationOrder> takeProfitliquidationOrders = null)
        {
            if (core == null)
            {
                throw new ArgumentNullException("core");
            }

            if (position == null)
            {
                throw new ArgumentNullException("position");
            }

            // These assignments run before _core is set. That is harmless because they only raise
            // notifications, and only on a real change, and only "LastQuote" reaches
            // RefreshFloatingProfitsInfo. A negative trailing stop from the position is stored as
            // 0.
            LimitOrderPrice = 0;
            StopOrderPrice = 0;
            TrailingStopPips = (position.TrailingStopPips > 0) ? position.TrailingStopPips : 0;
            CurrentPriceChange = CurrentPrice = 0;
            _core = core;
            _core.Settings.PriceThemeChanged += (s, e) => OnPropertyChanged("CurrentPriceTheme");
            DisplayMultiplier = _core.Broker.AccountInfo.DisplayMultiplier;
            // Runs SetPosition, which may already compute Profit from a live quote before the
            // fallback below.
            Position = position;
            // Loads any pending liquidation orders that already exist; ExistingOrdersUpdated keeps
            // them in sync afterwards.
            UpdateLimitStopOrders();
            _core.Broker.ExistingOrdersUpdated += OnExistingOrdersUpdated;

            _core.Broker.PriceSettingUpdateEvent += OnPriceSettingUpdated;

            // Profit is still zero when no quote was available, when there is no broker account,
            // or when the computed floating profit is exactly zero. In those cases the position's
            // own stored profit is shown instead.
            if (Profit == 0)
            {			
                Profit = position.Profit;
            }

            // Resets the reference time used by UpdateQuote's null-tick reset, overwriting the
            // value set if a quote arrived inside SetPosition.
            _lastUpdateTime = DateTime.Now;
            // Lot digits come from the instrument's IncrementalTradeLot. With an unknown symbol
            // they stay 0 until a price-setting update finds the instrument.
            var ins = _core.DataProvider.GetInstrumentBySymbol(position.Symbol);
            if (ins != null)
            {
                LotSizeDigits = GALNOTIA.Common.Util.GetDecimalPlaces(ins.IncrementalTradeLot);
            }
            // New rows start selected; this also raises the selected-lot notification from the
            // IsChecked setter.
            IsChecked = true;

            // Null sequences give empty collections, so the grids always have a collection to bind
            // to.
            if (stopLossliquidationOrders != null)
            {
                StopLossOrders = new ObservableCollection<IPositionLiquidationOrder>(stopLossliquidationOrders);
            }
            else
            {
                StopLossOrders = new ObservableCollection<IPositionLiquidationOrder>();
            }

            if (takeProfitliquidationOrders != null)
            {
                TakeProfitOrders = new ObservableCollection<IPositionLiquidationOrder>(takeProfitliquidationOrders);
            }
            else
            {
                TakeProfitOrders = new ObservableCollection<IPositionLiquidationOrder>();
            }
            StopLossOrdersPlaceHolder = new ObservableCollection<string>();
            TakeProfitOrdersPlaceHolder = new ObservableCollection<string>();
        }

        /// <summary>
        /// Finds the first pending limit order and the first pending stop order whose
        /// LiquidationRef starts with the position's server ref plus "R". Their ref, price,
        /// time-in-force, quantity and trailing pips are copied into the Position and into the
        /// matching view-model properties. When no order is found, the fields are cleared to zero,
        /// an empty string and TimeInForce.Unknown, so a filled or cancelled order drops out of the
        /// view. The Position fields change without notification; only the price and pip properties
        /// notify.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        private void UpdateLimitStopOrders()
        {
            // The trailing "R" separates the ref from any suffix. For ref "12" the prefix is
            // "12R", which matches "12R1" but not "123R1", which belongs to position "123".
            var liqRef = Position.ServerPositionRef + "R";
            // FirstOrDefault means that when several pending orders of one type match, only the
            // first in list order is shown.
            var limitOrder = _core.Broker.OrdersNew.Where(o => o.LiquidationRef.StartsWith(liqRef) && o.OrderType == TradeType.Limit && o.Status == OrderStatus.Pending).FirstOrDefault();
            var stopOrder = _core.Broker.OrdersNew.Where(o => o.LiquidationRef.StartsWith(liqRef) && o.OrderType == TradeType.Stop && o.Status == OrderStatus.Pending).FirstOrDefault();

            if (limitOrder != null)
            {
                Position.LimitOrderRef = limitOrder.ServerOrderRef;
                Position.LimitOrderPrice = limitOrder.Price;
                Position.LimitOrderGoodTill = limitOrder.GoodTill;
                Position.LimitOrderAmount = limitOrder.Quantity;
                this.LimitOrderPrice = limitOrder.Price;
            }
            else
            {
                Position.LimitOrderPrice = 0;
                Position.LimitOrderRef = string.Empty;
                Position.LimitOrderGoodTill = TimeInForce.Unknown;
                Position.LimitOrderAmount = 0;
                this.LimitOrderPrice = 0;
            }

            if (stopOrder != null)
            {
                Position.StopOrderRef = stopOrder.ServerOrderRef;
                Position.StopOrderPrice = stopOrder.Price;
                Position.StopOrderGoodTill = stopOrder.GoodTill;
                Position.StopOrderAmount = stopOrder.Quantity;
                // Negative trailing pips from the order are stored as 0, the same rule the
                // constructor applies.
                Position.TrailingStopPips = (stopOrder.TrailingStopPips > 0) ? stopOrder.TrailingStopPips : 0;
                this.TrailingStopPips = Position.TrailingStopPips;
                this.StopOrderPrice = stopOrder.Price;
            }
            else
            {
                Position.StopOrderPrice = 0;
                Position.StopOrderRef = string.Empty;
                Position.StopOrderGoodTill = TimeInForce.Unknown;
                Position.StopOrderAmount = 0;
                this.StopOrderPrice = 0;
                Position.TrailingStopPips = 0;
                this.TrailingStopPips = 0;
            }
        }

        /// <summary>
        /// Runs on whatever thread raises the broker event, without the UI marshalling that
        /// OnPriceSettingUpdated uses.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnExistingOrdersUpdated(object sender, EventArgs e)
        {
            UpdateLimitStopOrders();
        }

        /// <summary>
        /// Queues the lot-digit refresh on the UI thread through the view factory rather than
        /// running it inline, so the LotSizeDigits notification is raised there.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnPriceSettingUpdated(object sender, EventArgs e)
        {
            _core.ViewFactory.BeginInvokeInUI(new Action(UpdateLotSizeDigits));
        }

        /// <summary>
        /// Leaves LotSizeDigits unchanged when there is no position or the symbol has no
        /// instrument.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UpdateLotSizeDigits()
        {
            if (Position == null)
            {
                return;
            }
            var instrument = _core.DataProvider.GetInstrumentBySymbol(Position.Symbol);
            if (instrument == null)
            {
                return;
            }
            LotSizeDigits = GALNOTIA.Common.Util.GetDecimalPlaces(instrument.IncrementalTradeLot);
        }

        /// <summary>
        /// Base display multiplier for value differences
        /// </summary>
        public decimal DisplayMultiplier
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _displayMultiplier; }
            set { _displayMultiplier = value; }
        }

        /// <summary>
        /// Gets underlying position.
        /// </summary>
        /// <value>
        /// The position.
        /// </value>
        public Position Position
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _position; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set
            {
                // Assigning an equal position is a no-op, so the subscription and quote lookup in
                // SetPosition run only for a different value. Within this class, only the
                // constructor assigns Position.
                if (Equals(value, _position))
                {
                    return;
                }

                SetPosition(value);
                OnPropertyChanged("Position");
            }
        }

        /// <summary>
        /// The limit order, if exists
        /// </summary>
        public Order LimitOrder
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _limitOrder; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                _limitOrder = value;
            }
        }

        /// <summary>
        /// The stop-order, if exists
        /// </summary>
        public Order StopOrder
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _stopOrder; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                _stopOrder = value;
            }
        }

        /// <summary>
        /// Gets the limit order price.
        /// </summary>
        /// <value>
        /// The limit order price.
        /// </value>
        public decimal LimitOrderPrice
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _limitOrderPrice;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set
            {
                // Setting the same price again raises nothing, so repeated order-list refreshes
                // with unchanged orders raise no notifications.
                if (Equals(value, _limitOrderPrice))
                {
                    return;
                }
                _limitOrderPrice = value;
                OnPropertyChanged("LimitOrderPrice");
            }
        }

        /// <summary>
        /// Gets the stop order price.
        /// </summary>
        /// <value>
        /// The stop order price.
        /// </value>
        public decimal StopOrderPrice
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _stopOrderPrice;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set
            {
                if (Equals(value, _stopOrderPrice))
                {
                    return;
                }
                _stopOrderPrice = value;
                OnPropertyChanged("StopOrderPrice");
            }
        }

        /// <summary>
        /// Gets the trailing stop pips amount.
        /// </summary>
        /// <value>
        /// The trailing stop pips amount.
        /// </value>
        public int TrailingStopPips
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _trailingStopPips;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set
            {
                if (Equals(value, _trailingStopPips))
                {
                    return;
                }
                _trailingStopPips = value;
                OnPropertyChanged("TrailingStopPips");
            }
        }

        /// <summary>
        /// Model's properties where changed
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ModelPropertyChanged()
        {
            // The Position setter ignores the same instance, and UpdateLimitStopOrders writes
            // Position fields without notifying. Raising "Position" here is how callers make
            // bindings re-read values on the existing Position.
            OnPropertyChanged("Position");
        }

        /// <summary>
        /// Gets the Stop Loss orders.
        /// </summary>
        /// <value>
        /// A collecion of Stop Loss orders.
        /// </value>
        public ObservableCollection<IPositionLiquidationOrder> StopLossOrders
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _stopLossOrders;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set
            {
                _stopLossOrders = value;
            }
        }

        /// <summary>
        /// Gets the Take Profit orders.
        /// </summary>
        /// <value>
        /// A collecion of Take Profit orders.
        /// </value>
        public ObservableCollection<IPositionLiquidationOrder> TakeProfitOrders
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _takeProfitOrders;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set
            {
                _takeProfitOrders = value;
            }
        }

        /// <summary>
        /// A place holder used to let dataGrid show one row to allow adding new order.
        /// </summary>
        /// <value>
        /// A collecion of phaceholders.
        /// </value>
        public ObservableCollection<string> StopLossOrdersPlaceHolder
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _stopLossOrdersPlaceHolder;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set
            {
                _stopLossOrdersPlaceHolder = value;
            }
        }

        /// <summary>
        /// A place holder used to let dataGrid show one row to allow adding new order.
        /// </summary>
        /// <value>
        /// A collecion of phaceholders.
        /// </value>
        public ObservableCollection<string> TakeProfitOrdersPlaceHolder
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _takeProfitOrdersPlaceHolder;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set
            {
                _takeProfitOrdersPlaceHolder = value;
            }
        }


        /// <summary>
        /// Gets the instrument.
        /// </summary>
        /// <value>
        /// The instrument.
        /// </value>
        public Instrument Instrument
        {
            // Set only by SetPosition. It is null when the data provider does not know the symbol,
            // which makes UpdateQuote drop every quote and makes Dispose skip unsubscribing.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _instrument; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set
            {
                _instrument = value;
            }
        }

        /// <summary>
        /// Derived from the instrument's IncrementalTradeLot by the constructor and by
        /// UpdateLotSizeDigits. The public setter notifies only on a change.
        /// </summary>
        public int LotSizeDigits
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _lotSizeDigits;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                if (Equals(value, _lotSizeDigits))
                {
                    return;
                }

                _lotSizeDigits = value;
                OnPropertyChanged("LotSizeDigits");
            }
        }

        /// <summary>
        /// Row selection flag, true from construction.
        /// </summary>
        public bool IsChecked
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._isChecked;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { if (Equals(value, this._isChecked))
                {
                    return;
                }

                this._isChecked = value;
                OnPropertyChanged("IsChecked");
                // The multiple-liquidation dialog recounts its lots when a row's selection changes.
                OnPropertyChanged(Global.GetString("PropertySelectedLotUpdated"));
            }
        }

        /// <summary>
        /// The last quote received for the position instrument
        /// </summary>
        public Quote LastQuote
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _lastQuote; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set
            {
                // A quote equal to the current one raises no notification and therefore does not
                // trigger the profit refresh in OnPropertyChanged.
                if (Equals(value, _lastQuote))
                {
                    return;
                }

                _lastQuote = value;
                OnPropertyChanged("LastQuote");
            }
        }

        /// <summary>
        /// Gets the current price change direction.
        /// </summary>
        /// <value>
        /// The current price change - positive means price up, negative means price down.
        /// </value>
        public Decimal CurrentPriceChange
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _currentPriceChange;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set
            {
                if (Equals(value, _currentPriceChange))
                {
                    return;
                }

                _currentPriceChange = value;
                OnPropertyChanged("CurrentPriceChange");
            }
        }

        /// <summary>
        /// The current position instrument price
        /// </summary>
        public decimal CurrentPrice
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _currentPrice; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set
            {
                if (Equals(value, _currentPrice))
                {
                    return;
                }

                _currentPrice = value;
                OnPropertyChanged("CurrentPrice");
            }
        }

        /// <summary>
        /// The position's profit
        /// </summary>
        public decimal Profit
        {
            // Floating profit of the whole position, recomputed on each accepted quote when an
            // account exists. Until then it holds the position's stored profit.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _profit; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set
            {
                if (Equals(value, _profit))
                {
                    return;
                }

                _profit = value;
                OnPropertyChanged("Profit");
            }
        }

        /// <summary>
        /// The Liquidate Profit
        /// </summary>
        public decimal LiquidateProfit
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _liquidateProfit;  }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set
            {
                if (Equals(value, _liquidateProfit))
                {
                    return;
                }
                _liquidateProfit = value;
                OnPropertyChanged("LiquidateProfit");
            }
        }

        /// <summary>
        /// Updates position with new <paramref name="quote" />.
        /// </summary>
        /// <param name="quote">The quote.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateQuote(Quote quote)
        {

            // Quotes for other symbols are dropped. With no Instrument (unknown symbol) every
            // non-null quote is dropped.
            if (quote != null && (this.Instrument == null || !quote.Symbol.EqualsSymbol(this.Instrument.Symbol)))
            {
                 return;
            }
            
            // A null quote acts as a periodic tick and never changes prices. It only clears
            // CurrentPriceChange once PRICE_COLOR_RESET_TIME milliseconds have passed since the
            // last accepted quote, so the up/down direction returns to zero when no new quote
            // arrives within that time.
            if (quote == null)
            {
                if (this.CurrentPriceChange != 0)
                {
                    if ((DateTime.Now - _lastUpdateTime).TotalMilliseconds >= FxConstants.PRICE_COLOR_RESET_TIME)
                    {
                        this.CurrentPriceChange = 0;
                    }
                }
                return;
            }

            // Setting LastQuote triggers RefreshFloatingProfitsInfo through the OnPropertyChanged
            // override, so price and profit are recomputed before the timestamp below is taken.
            LastQuote = quote;
            _lastUpdateTime = DateTime.Now;
        }

        /// <summary>
        /// Notify the Liquidate Lot value was updated.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void NotifyLiquidateLotUpdate()
        {
            // RefreshFloatingProfitsInfo reads LastQuote without a check, so the call is skipped
            // until a quote has arrived. This lets a caller that changed LiquidateLot recompute
            // LiquidateProfit from the last quote.
            if (LastQuote != null)
            {
                RefreshFloatingProfitsInfo();
            }
        }

        /// <summary>
        /// Refreshes the floating profits info.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RefreshFloatingProfitsInfo()
        {
            // The close price is derived by GetPriceToCloseTrade from the position's BuySell, the
            // quote's BSD and the adjusted ask and bid prices.
            decimal closePrice = TradingCalculator.GetPriceToCloseTrade(Position.BuySell, LastQuote.BSD,
                                                                       LastQuote.AskPriceAdjusted, LastQuote.BidPriceAdjusted);

            // A CurrentPrice of zero means there is no earlier price, as right after construction,
            // so the first quote shows no change instead of a jump from zero. Example: a previous
            // price of 1.1050 and a new close of 1.1047 give a CurrentPriceChange of -0.0003, a
            // move down.
            if (CurrentPrice == 0)
            {
                this.CurrentPriceChange = 0;
            }
            else
            {
                this.CurrentPriceChange = closePrice - this.CurrentPrice;
            }

            CurrentPrice = closePrice;

            //update position floating profit
            if (_core.Broker.Account != null)
            {
                Profit = _position.GetFloatingProfit(_core.Broker.Account, _core.DataProvider.LatestQuotesList, LastQuote);
                // A LiquidateLot of zero or less means nothing is selected for liquidation, so
                // LiquidateProfit is shown as 0.
                if (_position.LiquidateLot > 0)
                {
                    LiquidateProfit = _position.GetFloatingLiquidateLotProfit(_core.Broker.Account, _core.DataProvider.LatestQuotesList, LastQuote);
                }
                else
                {
                    LiquidateProfit = 0;
                }
            }
        }

        /// <summary>
        /// Sets <paramref name="position" /> to current view model.
        /// </summary>
        /// <param name="position">The position.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetPosition(Position position)
        {
            // Subscribes to the symbol only when the data provider knows the instrument, and seeds
            // the view with the provider's current quote if it has one; that UpdateQuote call runs
            // the full price and profit refresh. Dispose uses Instrument to decide whether to
            // unsubscribe, which keeps subscribe and unsubscribe paired.
            _position = position;
            Instrument = _core.DataProvider.GetInstrumentBySymbol(_position.Symbol);
                
            if (Instrument != null)
            {
                _core.DataProvider.Subscribe(_position.Symbol);
                var quote = _core.DataProvider.GetQuote(_position.Symbol);
                if (quote != null)
                {
                    UpdateQuote(quote);
                }
            }
        }

        /// <summary>
        /// Every notification passes through here. The base call runs first, so listeners see the
        /// new LastQuote before derived values change. The refresh then raises CurrentPriceChange,
        /// CurrentPrice, Profit and LiquidateProfit as each changes. Those names do not match
        /// "LastQuote", so the refresh does not recurse.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == "LastQuote")
            {
                RefreshFloatingProfitsInfo();
            }
        }

        /// <summary>
        /// Base disposal runs first. Then, only for an explicit dispose, the symbol subscription
        /// made in SetPosition is released and both broker handlers are detached, so broker events
        /// stop reaching this instance.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing && _core != null && _core.DataProvider != null)
            {
                if (this.Instrument != null)
                {
                    _core.DataProvider.Unsubscribe(this.Instrument.Symbol);
                }
                _core.Broker.ExistingOrdersUpdated -= OnExistingOrdersUpdated;

                _core.Broker.PriceSettingUpdateEvent -= OnPriceSettingUpdated;
            }
        }
    }
}
