/*
 * Backs the dialog that places a new order or edits an existing one. The constructor copies an
 * Order into bindable properties, picks instrument, side, order type, entry methods, time-in-force
 * and OCO choices, then subscribes to quote and account events. Most property changes reach the
 * OnPropertyChanged override, which under _processingLock reacts to the changed name and then
 * calls RefreshLimitsAndSL to rebuild entry, stop and limit bounds from LastQuote. The OK command
 * runs ValidateOrder, writes the dialog state back into the same Order and hands it to the broker
 * on a background task before closing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using GALNOTIA.ViewModels.Helpers;
using GALNOTIA.ViewModels.Trading.Orders;
using GALNOTIA.ViewModelInterfaces.Interfaces.Trading;
using zaldeMex.Languages;
using zaldeMex.Settings;
using GALNOTIA.Common;
using GALNOTIA.Common.Classes;
using GALNOTIA.Common.Enums;
using GALNOTIA.Common.Log;
using Logger = GALNOTIA.Common.Log.Logger;
using GALNOTIA.UserSettings;
using NLog;
using GALNOTIA.Views.Properties;
using GalaSoft.MvvmLight.Command;
using GALNOTIA.ViewModelInterfaces.Interfaces;

namespace GALNOTIA.ViewModels
{
    public partial class PlaceModifyTradeViewModel : mFViewModelBase, IPlaceModifyTradeViewModel
    {
        private string _errors;

        private string _title;

        /// <summary>
        /// Title for visualization
        /// </summary>
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                // Returning on an unchanged title matters: a Title notification falls through to
                // the locked branch of OnPropertyChanged and runs a full RefreshLimitsAndSL.
                if (value == _title)
                {
                    return;
                }

                _title = value;
                this.OnPropertyChanged("Title");
            }
        }

        private bool _isModifying;

        public bool IsModifying
        {
            get
            {
                return _isModifying;
            }
            set
            {
                // A real change is answered in OnPropertyChanged by RefreshTitle, which picks the
                // edit or add title from this flag.
                if (value.Equals(_isModifying)) return;
                _isModifying = value;
                OnPropertyChanged("IsModifying");
            }
        }

        private bool _isSellSelected;

        public bool IsSellSelected
        {
            get
            {
                return _isSellSelected;
            }
            set
            {
                // There is no equality check here, so every assignment raises; OnPropertyChanged
                // turns it into BuySell, whose own check keeps an unchanged side from resetting
                // the prices.
                _isSellSelected = value;
                OnPropertyChanged("IsSellSelected");
            }
        }

        private Order _order;

        /// <summary>
        /// Order object representation
        /// </summary>
        public Order Order
        {
            get { return _order; }
            // Assigned in the constructor; Symbol, BuySell, OrderAmount, Slippage and CurrentPrice
            // read and write straight through to this object, and OkCommand_Clicked fills the
            // remaining fields before sending it.
            private set
            {
                _order = value;
            }
        }

        private bool _leftEntryIsChecked;

        /// <summary>
        /// Left radio button is checked
        /// </summary>
        public bool LeftEntryIsChecked
        {
            get { return _leftEntryIsChecked; }
            set
            {
                // OnPropertyChanged keeps the two entry flags opposite: setting one raises, which
                // sets the other to its negation, whose raise sets the first back to the value it
                // already holds, and this check ends the exchange.
                if (value.Equals(_leftEntryIsChecked)) return;
                _leftEntryIsChecked = value;
                OnPropertyChanged("LeftEntryIsChecked");
            }
        }

        private bool _rightEntryIsChecked;

        /// <summary>
        /// Right radio button is checked
        /// </summary>
        public bool RightEntryIsChecked
        {
            get { return _rightEntryIsChecked; }
            set
            {
                // Mirrors LeftEntryIsChecked; a side change also zeroes StopOrderPrice and
                // LimitOrderPrice so they are rebuilt from the new entry price.
                if (value.Equals(_rightEntryIsChecked)) return;
                _rightEntryIsChecked = value;
                OnPropertyChanged("RightEntryIsChecked");
            }
        }
        private string _leftEntryPriceText;
        public string LeftEntryPriceText
        {
            get { return _leftEntryPriceText; }
            // Raw text kept beside LeftEntryPrice; the setter raises nothing, and ValidateOrder
            // uses it with Util.IsDouble before the decimal range checks.
            set { _leftEntryPriceText = value; }
        }
        private decimal _leftEntryPrice;
        /// <summary>
        /// Typed left entry price
        /// </summary>
        public decimal LeftEntryPrice
        {
            get { return _leftEntryPrice; }
            set
            {
                // Zero means no left price is chosen yet: SetupEntryOrder then replaces it with
                // LeftEntryMax, and instrument, side or order type changes set it back to zero.
                if (value.Equals(_leftEntryPrice)) return;
                _leftEntryPrice = value;
                OnPropertyChanged("LeftEntryPrice");
            }
        }
        private string _rightEntryPriceText;
        public string RightEntryPriceText
        {
            get { return _rightEntryPriceText; }
            // Raw text for the right entry price, checked by ValidateOrder with Util.IsDouble.
            set { _rightEntryPriceText = value; }
        }
        private decimal _rightEntryPrice;
        /// <summary>
        /// Typed right entry price
        /// </summary>
        public decimal RightEntryPrice
        {
            get { return _rightEntryPrice; }
            set
            {
                // Zero likewise makes SetupEntryOrder fall back to RightEntryMin.
                if (value.Equals(_rightEntryPrice)) return;
                _rightEntryPrice = value;
                OnPropertyChanged("RightEntryPrice");
            }
        }

        private decimal _leftEntryMin;
        /// <summary>
        /// Minimum left entry price
        /// </summary>
        public decimal LeftEntryMin
        {
            get { return _leftEntryMin; }
            set
            {
                // SetupEntryOrder sets this to a single PipValue, so any positive price up to
                // LeftEntryMax passes the lower check in ValidateOrder.
                if (value.Equals(_leftEntryMin)) return;
                _leftEntryMin = value;
                OnPropertyChanged("LeftEntryMin");
            }
        }

        private decimal _rightEntryMin;
        /// <summary>
        /// Minimum right entry price
        /// </summary>
        public decimal RightEntryMin
        {
            get { return _rightEntryMin; }
            set
            {
                // SetupEntryOrder puts this one pip above RightEntryBound; ValidateOrder rejects a
                // right entry price below it.
                if (value.Equals(_rightEntryMin)) return;
                _rightEntryMin = value;
                OnPropertyChanged("RightEntryMin");
            }
        }

        private decimal _leftEntryMax;
        /// <summary>
        /// Maximum left entry price
        /// </summary>
        public decimal LeftEntryMax
        {
            get { return _leftEntryMax; }
            set
            {
                // One pip below LeftEntryBound; it is also the default left price when
                // LeftEntryPrice is zero.
                if (value.Equals(_leftEntryMax)) return;
                _leftEntryMax = value;
                OnPropertyChanged("LeftEntryMax");
            }
        }

        private decimal _rightEntryMax;
        /// <summary>
        /// Maximum right entry price
        /// </summary>
        public decimal RightEntryMax
        {
            get { return _rightEntryMax; }
            set
            {
                // SetupEntryOrder sets decimal.MaxValue, so the right side has no practical upper
                // limit.
                if (value.Equals(_rightEntryMax)) return;
                _rightEntryMax = value;
                OnPropertyChanged("RightEntryMax");
            }
        }

        private decimal _leftEntryBound;
        /// <summary>
        /// Left limit or stop price
        /// </summary>
        public decimal LeftEntryBound
        {
            get { return _leftEntryBound; }
            set
            {
                // Best price from the depth walk minus the minimum distance; a buy with best ask
                // 1.2050, LimitOrderBSAsk 5 and PipValue 0.0001 gives 1.2045.
                if (value.Equals(_leftEntryBound)) return;
                _leftEntryBound = value;
                OnPropertyChanged("LeftEntryBound");
            }
        }

        private decimal _rightEntryBound;
        /// <summary>
        /// Right limit or stop price
        /// </summary>
        public decimal RightEntryBound
        {
            get { return _rightEntryBound; }
            set
            {
                // Same distance on the other side of the best price; in the buy example it is
                // 1.2055, so RightEntryMin becomes 1.2056.
                if (value.Equals(_rightEntryBound)) return;
                _rightEntryBound = value;
                OnPropertyChanged("RightEntryBound");
            }
        }
        private string _priceFormat;
        /// <summary>
        /// Instrument price format (###,0.0000)
        /// </summary>
        public string PriceFormat
        {
            get { return _priceFormat; }
            private set
            {
                // Derived from the instrument's Digits by GlobalHelper.GetQuoteFormat and spliced
                // into composite formats as {0:format} by RefreshDealRange and
                // SetStopAndLimitBounds.
                if (value.Equals(_priceFormat)) return;
                _priceFormat = value;
                OnPropertyChanged("PriceFormat");
            }
        }
        private decimal _pipValue;
        /// <summary>
        /// Instrument pip value (0.0001)
        /// </summary>
        public decimal PipValue
        {
            get { return _pipValue; }
            private set
            {
                // Comes from GlobalHelper.GetPipValue(Digits); RefreshLimitsAndSL does nothing
                // while it is zero or negative, and the pip conversions in SetStopAndLimitBounds
                // yield 0 or an empty string when it is zero.
                if (value.Equals(_pipValue)) return;
                _pipValue = value;
                OnPropertyChanged("PipValue");
            }
        }
        #region Stop Order

        /// <summary>
        /// Display text for the nearest price the stop may take: a direction label, TWV_LBL_Down or
        /// TWV_LBL_Up depending on side, followed by that price in PriceFormat.
        /// </summary>
        private string _sOPriceBound;
        /// <summary>
        /// Stop order up price
        /// </summary>
        public string StopOrderPriceBound
        {
            get
            {
                return _sOPriceBound;
            }
            private set
            {
                if (_sOPriceBound == value)
                {
                    return;
                }
                _sOPriceBound = value;
                this.OnPropertyChanged("StopOrderPriceBound");
            }
        }

        /// <summary>
        /// The same bound as a whole number of pips, the minimum distance divided by PipValue and
        /// truncated, or empty when PipValue is zero.
        /// </summary>
        private string _sOPipsBound;

        /// <summary>
        /// Stop order up pips
        /// </summary>
        public string StopOrderPipsBound
        {
            get
            {
                return _sOPipsBound;
            }
            private set
            {
                if (_sOPipsBound == value)
                {
                    return;
                }
                _sOPipsBound = value;
                this.OnPropertyChanged("StopOrderPipsBound");
            }
        }

        /// <summary>
        /// Lowest valid stop: 0 when the stop lies below the closing price, one pip past the inside
        /// bound when it lies above; ValidateOrder checks it in the above-the-price direction.
        /// </summary>
        private decimal _sOMin;

        /// <summary>
        /// Stop order up min
        /// </summary>
        public decimal StopOrderMin
        {
            get
            {
                return _sOMin;
            }
            private set
            {
                if (_sOMin == value)
                {
                    return;
                }
                _sOMin = value;
                this.OnPropertyChanged("StopOrderMin");
            }
        }

        /// <summary>
        /// Highest valid stop: one pip inside the bound when the stop lies below the closing price,
        /// decimal.MaxValue when it lies above.
        /// </summary>
        private decimal _sOMax;
        /// <summary>
        /// Stop order up max
        /// </summary>
        public decimal StopOrderMax
        {
            get
            {
                return _sOMax;
            }
            private set
            {
                if (_sOMax == value)
                {
                    return;
                }
                _sOMax = value;
                this.OnPropertyChanged("StopOrderMax");
            }
        }
        #endregion

        #region Limit Order

        /// <summary>
        /// Display text for the nearest price the limit may take, with the direction label opposite
        /// to the stop's.
        /// </summary>
        private string _lOPriceBound;
        /// <summary>
        /// Limit order down price
        /// </summary>
        public string LimitOrderPriceBound
        {
            get
            {
                return _lOPriceBound;
            }
            private set
            {
                if (_lOPriceBound == value)
                {
                    return;
                }
                _lOPriceBound = value;
                this.OnPropertyChanged("LimitOrderPriceBound");
            }
        }

        /// <summary>
        /// The limit's minimum distance in whole pips, empty when PipValue is zero.
        /// </summary>
        private string _lOPipsBound;
        /// <summary>
        /// Limit order down pips
        /// </summary>
        public string LimitOrderPipsBound
        {
            get
            {
                return _lOPipsBound;
            }
            private set
            {
                if (_lOPipsBound == value)
                {
                    return;
                }
                _lOPipsBound = value;
                this.OnPropertyChanged("LimitOrderPipsBound");
            }
        }

        /// <summary>
        /// Lowest valid limit: one pip past the inside bound when the limit lies above the closing
        /// price, 0 when it lies below.
        /// </summary>
        private decimal _lOMin;
        /// <summary>
        /// Limit order down min
        /// </summary>
        public decimal LimitOrderMin
        {
            get
            {
                return _lOMin;
            }
            private set
            {
                if (_lOMin == value)
                {
                    return;
                }
                _lOMin = value;
                this.OnPropertyChanged("LimitOrderMin");
            }
        }

        /// <summary>
        /// Highest valid limit: decimal.MaxValue above the closing price, one pip inside the bound
        /// below it.
        /// </summary>
        private decimal _lOMax;
        /// <summary>
        /// Limit order down max
        /// </summary>
        public decimal LimitOrderMax
        {
            get
            {
                return _lOMax;
            }
            private set
            {
                if (_lOMax == value)
                {
                    return;
                }
                _lOMax = value;
                this.OnPropertyChanged("LimitOrderMax");
            }
        }
        #endregion

        /// <summary>
        /// Instrument symbol
        /// </summary>
        public string Symbol
        {
            get
            {
                return Order.Symbol;
            }
            set
            {
                // Reads and writes Order.Symbol; DataProvider_NewQuote filters quotes against it.
                // Instrument changes write Order.Symbol directly, so they raise no Symbol
                // notification.
                if (value == Order.Symbol)
                {
                    return;
                }
                Order.Symbol = value;
                this.OnPropertyChanged("Symbol");
            }
        }

        private ReadOnlyCollection<Instrument> _instruments;

        /// <summary>
        /// Filled once in the constructor from the data provider's instruments; the constructor
        /// looks up the order's instrument in it.
        /// </summary>
        public ReadOnlyCollection<Instrument> Instruments
        {
            get
            {
                return _instruments;
            }
            private set
            {
                _instruments = value;
            }
        }
        private Instrument _selectedInstrument;

        public Instrument SelectedInstrument
        {
            get { return _selectedInstrument; }
            set
            {
                // Besides its own notification, which OnPropertyChanged answers by loading quote,
                // pip value, lot limits and contract settings, the setter re-queries CanOk, since
                // OK is enabled only with an instrument selected.
                if (value.Equals(_selectedInstrument)) return;
                _selectedInstrument = value;
                OnPropertyChanged("SelectedInstrument");
                this.OkCommand.RaiseCanExecuteChanged();
            }
        }

        private ReadOnlyCollection<KeyValuePair<string, string>> _oCORefList;

        public ReadOnlyCollection<KeyValuePair<string, string>> OCORefList
        {
            get
            {
                return _oCORefList;
            }
            set
            {
                // Rebuilt by RefreshOCORefList in the constructor and whenever the instrument
                // switches to another symbol.
                if (value.Equals(_oCORefList)) return;
                _oCORefList = value;
                OnPropertyChanged("OCORefList");
            }
        }

        private string _selectedOCORef;

        public string SelectedOCORef
        {
            get { return _selectedOCORef; }
            // Raises nothing; OkCommand_Clicked puts it into Order.OCORefs unless it equals
            // Messages.NA_LABEL, which stands for no link.
            set { _selectedOCORef = value; }
        }

        private ReadOnlyCollection<KeyValuePair<string, string>> _timeInForceList;

        public ReadOnlyCollection<KeyValuePair<string, string>> TimeInForceList
        {
            get { return _timeInForceList; }
            // Filled from EnumConversionHelper.GetGoodtillList; its first key is the fallback
            // selection in RefreshTimeInForceList.
            private set { _timeInForceList = value; }
        }

        private string _selectedOrderTimeInForce;

        public string SelectedOrderTimeInForce
        {
            get { return _selectedOrderTimeInForce; }
            // The three time-in-force selections hold names such as TimeInForce.Week.ToString()
            // and are turned back into TimeInForce by EnumConversionHelper.GetTimeInForce when OK
            // is pressed; none of their setters raise a change.
            set { _selectedOrderTimeInForce = value; }
        }

        private string _selectedStopOrderTimeInForce;

        public string SelectedStopOrderTimeInForce
        {
            get { return _selectedStopOrderTimeInForce; }
            set { _selectedStopOrderTimeInForce = value; }
        }

        private string _selectedLimitOrderTimeInForce;

        public string SelectedLimitOrderTimeInForce
        {
            get { return _selectedLimitOrderTimeInForce; }
            set { _selectedLimitOrderTimeInForce = value; }
        }

        private ReadOnlyCollection<KeyValuePair<string, string>> _orderTypes;

        /// <summary>
        /// List of available order types
        /// </summary>
        public ReadOnlyCollection<KeyValuePair<string, string>> OrderTypes
        {
            get { return _orderTypes; }
            // Two entries, market and entry; the keys are the localized labels that
            // SelectedOrderType is compared against.
            private set { _orderTypes = value; }
        }

        string _selectedOrderType;

        /// <summary>
        /// Selected order type
        /// </summary>
        public string SelectedOrderType
        {
            get { return _selectedOrderType; }
            set
            {
                // The code compares this with Messages.MARKET_ORDER_LONG_LABEL; any other value is
                // handled as an entry order. A change zeroes all four prices and re-raises the OCO
                // section visibilities.
                if (value.Equals(_selectedOrderType)) return;
                _selectedOrderType = value;
                OnPropertyChanged("SelectedOrderType");
            }
        }

        private ReadOnlyCollection<KeyValuePair<string, string>> _orderEntryMethods;

        public ReadOnlyCollection<KeyValuePair<string, string>> OrderEntryMethods
        {
            get { return _orderEntryMethods; }
            // Keys are EntryMethod names (Price, Pips, ProfitLoss), matching how the selected
            // methods are compared elsewhere.
            private set { _orderEntryMethods = value; }
        }

        string _selectedLimitOrderEntryMethod;

        /// <summary>
        /// Selected limit order entry method
        /// </summary>
        public string SelectedLimitOrderEntryMethod
        {
            get { return _selectedLimitOrderEntryMethod; }
            set
            {
                // A switch only copies LimitOrderProjectProfit times DisplayMultiplier into
                // LimitOrderProfit and skips RefreshLimitsAndSL; under Pips or ProfitLoss later
                // refreshes derive LimitOrderPrice, under Price the typed price stays.
                if (value.Equals(_selectedLimitOrderEntryMethod)) return;
                _selectedLimitOrderEntryMethod = value;
                OnPropertyChanged("SelectedLimitOrderEntryMethod");
            }
        }

        string _selectedStopOrderEntryMethod;

        /// <summary>
        /// Selected stop order entry method
        /// </summary>
        public string SelectedStopOrderEntryMethod
        {
            get { return _selectedStopOrderEntryMethod; }
            set
            {
                // Likewise a stop method switch shows StopOrderProjectProfit times
                // DisplayMultiplier as StopOrderProfit.
                if (value.Equals(_selectedStopOrderEntryMethod)) return;
                _selectedStopOrderEntryMethod = value;
                OnPropertyChanged("SelectedStopOrderEntryMethod");
            }
        }

        /// <summary>
        /// Buy or sell mode
        /// </summary>
        public TradeSide BuySell
        {
            get
            {
                return Order.BuySell;
            }
            set
            {
                // Stored on Order; a change makes OnPropertyChanged zero the entry, stop and limit
                // prices so SetupEntryOrder and SetStopAndLimitBounds rebuild them for the new
                // side.
                if (Equals(value, Order.BuySell))
                {
                    return;
                }
                Order.BuySell = value;
                this.OnPropertyChanged("BuySell");
            }
        }

        private Quote _lastQuote;

        /// <summary>
        /// Last cached quote
        /// </summary>
        public Quote LastQuote
        {
            get { return _lastQuote; }
            private set
            {
                // Set from DataProvider_NewQuote under _processingLock and on instrument change;
                // each new quote refreshes the deal range and then RefreshLimitsAndSL, so bounds
                // and Pips- or ProfitLoss-driven prices follow the market.
                if (Equals(value, _lastQuote)) return;
                _lastQuote = value;
                OnPropertyChanged("LastQuote");
            }
        }

        private string _orderLotText;

        /// <summary>
        /// Order lot size
        /// </summary>
        public string OrderLotText
        {
            get { return _orderLotText; }
            set
            {
                // Raw lot text with no notification; ValidateOrder requires it to parse as a
                // double before checking OrderLot against MinLot and StepLot.
                _orderLotText = value;
            }
        }

        private decimal _orderLot;
        /// <summary>
        /// Order lot size
        /// </summary>
        public decimal OrderLot
        {
            get { return _orderLot; }
            set
            {
                // The depth threshold when SetupMarketOrder and SetupEntryOrder walk the order
                // book, and multiplied by SelectedInstrument.ContractSize into OrderAmount by
                // SetStopAndLimitBounds.
                if (Equals(value, _orderLot)) return;
                _orderLot = value;
                OnPropertyChanged("OrderLot");
            }
        }

        /// <summary>
        /// Order amount
        /// </summary>
        public decimal OrderAmount
        {
            get { return Order.Quantity; }
            private set
            {
                // Stored as Order.Quantity, which the profit calculations and the broker call
                // read; a change makes OnPropertyChanged recompute ProfitStep.
                if (Equals(value, Order.Quantity))
                {
                    return;
                }
                Order.Quantity = value;
                this.OnPropertyChanged("OrderAmount");
            }
        }
        private string _lotStringFormat;

        /// <summary>
        /// Instrument order lot size format
        /// </summary>
        public string LotStringFormat
        {
            get { return _lotStringFormat; }
            private set
            {
                // Derived from StepLot by Util.GetUpDownStringFormatForValue when the instrument
                // changes.
                if (Equals(value, _lotStringFormat)) return;
                _lotStringFormat = value;
                OnPropertyChanged("LotStringFormat");
            }
        }
        private decimal _minLot;
        /// <summary>
        /// Instrument minimum order lot size
        /// </summary>
        public decimal MinLot
        {
            get { return _minLot; }
            private set
            {
                // MinLot and StepLot come from the instrument's MinTradeLot and
                // IncrementalTradeLot and are passed to Util.ValidateLotSize.
                if (Equals(value, _minLot)) return;
                _minLot = value;
                OnPropertyChanged("MinLot");
            }
        }
        private decimal _stepLot;
        /// <summary>
        /// Instrument order lot step size
        /// </summary>
        public decimal StepLot
        {
            get { return _stepLot; }
            private set
            {
                if (Equals(value, _stepLot)) return;
                _stepLot = value;
                OnPropertyChanged("StepLot");
            }
        }
        private decimal _usableMargin;

        /// <summary>
        /// Usable margin needed to place this order
        /// </summary>
        public decimal UsableMargin
        {
            get { return _usableMargin; }
            private set
            {
                // Written only from the AccountUpdate handler, so it keeps its default until the
                // first update arrives.
                if (Equals(value, _usableMargin)) return;
                _usableMargin = value;
                OnPropertyChanged("UsableMargin");
            }
        }

        private bool _isSlippageApplied;

        /// <summary>
        /// Slippage is checked
        /// </summary>
        public bool IsSlippageApplied
        {
            get { return _isSlippageApplied; }
            set
            {
                // Unticking forces Slippage to 0 before this flag's own notification, narrowing
                // the deal range to one price; ticking clears IsTrueMarketApplied in
                // OnPropertyChanged, and the reverse holds as well.
                if (Equals(value, _isSlippageApplied)) return;
                _isSlippageApplied = value;
                if (!value)
                {
                    Slippage = 0;
                }
                OnPropertyChanged("IsSlippageApplied");
            }
        }
        private bool _isTrueMarketApplied;

        /// <summary>
        /// True market order is applied
        /// </summary>
        public bool IsTrueMarketApplied
        {
            get { return _isTrueMarketApplied; }
            set
            {
                // Starts true when FxConstants.DefaultTradingMode is 2; OkCommand_Clicked copies
                // it into Order.isUnrestrictedMarket for market orders.
                if (Equals(value, _isTrueMarketApplied)) return;
                _isTrueMarketApplied = value;
                OnPropertyChanged("IsTrueMarketApplied");
            }
        }

        /// <summary>
        /// Text form of Slippage, set from it on instrument change and checked with Util.IsInteger
        /// only for market orders with slippage ticked.
        /// </summary>
        public string SlippageText { get; set; }

        /// <summary>
        /// Price slippage
        /// </summary>
        public int Slippage
        {
            get { return Order.Slippage; }
            set
            {
                // Kept on Order.Slippage; RefreshDealRange widens the range by this many pips each
                // way, and OK sends 0 unless slippage is applied on a market order.
                if (Equals(value, Order.Slippage)) return;
                Order.Slippage = value;
                OnPropertyChanged("Slippage");
            }
        }

        private string _dealRange;

        /// <summary>
        /// Deal range text
        /// </summary>
        public string DealRange
        {
            get { return _dealRange; }
            private set
            {
                // Built by RefreshDealRange; a buy at 1.2050 with Slippage 3 and PipValue 0.0001
                // gives 1.2047 and 1.2053 joined by the TWV_dealRange_tilde resource.
                if (Equals(value, _dealRange)) return;
                _dealRange = value;
                OnPropertyChanged("DealRange");
            }
        }

        private string _currentPriceLeft;

        /// <summary>
        /// Left part of the current price text
        /// </summary>
        public string CurrentPriceLeft
        {
            get { return _currentPriceLeft; }
            private set
            {
                // The three parts are produced together by RefreshCurrentPrice through
                // Util.SplitPriceToLeftRight whenever CurrentPrice changes.
                if (Equals(value, _currentPriceLeft)) return;
                _currentPriceLeft = value;
                OnPropertyChanged("CurrentPriceLeft");
            }
        }

        private string _currentPriceMid;

        /// <summary>
        /// Middle part of the current price text
        /// </summary>
        public string CurrentPriceMid
        {
            get { return _currentPriceMid; }
            private set
            {
                if (Equals(value, _currentPriceMid)) return;
                _currentPriceMid = value;
                OnPropertyChanged("CurrentPriceMid");
            }
        }

        private string _currentPriceRight;

        /// <summary>
        /// Right part of the current price text
        /// </summary>
        public string CurrentPriceRight
        {
            get { return _currentPriceRight; }
            private set
            {
                if (Equals(value, _currentPriceRight)) return;
                _currentPriceRight = value;
                OnPropertyChanged("CurrentPriceRight");
            }
        }

        /// <summary>
        /// Current price
        /// </summary>
        public decimal CurrentPrice
        {
            get { return Order.CurrentPrice; }
            set
            {
                // Stored on Order.CurrentPrice; SetupMarketOrder sets it to the depth-adjusted
                // open price, and OK overwrites it with the entry price for entry orders.
                if (Equals(value, Order.CurrentPrice))
                {
                    return;
                }

                Order.CurrentPrice = value;
                this.OnPropertyChanged("CurrentPrice");
            }
        }

        private decimal _profitStep;

        /// <summary>
        /// Step of the profit which depends on lot size
        /// </summary>
        public decimal ProfitStep
        {
            get { return _profitStep; }
            set
            {
                // Recomputed in OnPropertyChanged on each OrderAmount change, as amount times
                // PipValue times DisplayMultiplier times the account's
                // FixedSettlementExchangeRate.
                if (Equals(value, _profitStep)) return;
                _profitStep = value;
                OnPropertyChanged("ProfitStep");
            }
        }

        private bool _isLiquidateOrder;

        public bool IsLiquidateOrder
        {
            get { return _isLiquidateOrder; }
            set
            {
                // No equality check, so every assignment raises and runs a full locked refresh.
                _isLiquidateOrder = value;
                OnPropertyChanged("IsLiquidateOrder");
            }
        }

        private bool _isStopOrderApplied;

        /// <summary>
        /// Stop order is applied
        /// </summary>
        public bool IsStopOrderApplied
        {
            get { return _isStopOrderApplied; }
            set
            {
                // When set, OK sends StopOrderPrice with its own time-in-force; when cleared, OK
                // sends -1 for both the stop and the trailing stop pips.
                if (Equals(value, _isStopOrderApplied)) return;
                _isStopOrderApplied = value;
                OnPropertyChanged("IsStopOrderApplied");
            }
        }

        /// <summary>
        /// The stop's three text forms are checked by ValidateOrder according to
        /// SelectedStopOrderEntryMethod: price and profit must parse as doubles, pips as an
        /// integer.
        /// </summary>
        public string StopOrderPriceText { get; set; }

        private decimal _stopOrderPrice;
        /// <summary>
        /// Stop order bound price
        /// </summary>
        public decimal StopOrderPrice
        {
            get { return _stopOrderPrice; }
            set
            {
                // Zero means unset: SetStopAndLimitBounds then places a default stop one pip past
                // the inside bound, or Order.SLOrderPips away from the closing price.
                if (Equals(value, _stopOrderPrice)) return;
                _stopOrderPrice = value;
                OnPropertyChanged("StopOrderPrice");
            }
        }

        public string StopOrderPipsText { get; set; }

        private int _stopOrderPips;
        public int StopOrderPips
        {
            get { return _stopOrderPips; }
            set
            {
                // Signed distance from the closing price in pips; unless the method is Pips it is
                // recomputed from StopOrderPrice and truncated, so a stop at 1.2030 against 1.2048
                // with PipValue 0.0001 gives -18.
                if (Equals(value, _stopOrderPips)) return;
                _stopOrderPips = value;
                OnPropertyChanged("StopOrderPips");
            }
        }

        public string StopOrderProfitText { get; set; }

        private decimal _stopOrderProfit;
        /// <summary>
        /// Order stop profit
        /// </summary>
        public decimal StopOrderProfit
        {
            get { return _stopOrderProfit; }
            set
            {
                // Profit in display units as typed under ProfitLoss; CalculateStopOrderPrice
                // divides it by DisplayMultiplier before asking mFCalculator for a close price.
                if (Equals(value, _stopOrderProfit)) return;
                _stopOrderProfit = value;
                OnPropertyChanged("StopOrderProfit");
            }
        }

        private decimal _stopOrderProjectProfit;
        /// <summary>
        /// Order stop profit project. This is profit changes from 0 to the given price, with unit lot lize. Depends on current price. Used for calculations.
        /// </summary>
        public decimal StopOrderProjectProfit
        {
            get { return _stopOrderProjectProfit; }
            set
            {
                // Recomputed by SetStopAndLimitBounds with mFCalculator.CalculateProfit for
                // Order.Quantity, from the open price to StopOrderPrice.
                if (Equals(value, _stopOrderProjectProfit)) return;
                _stopOrderProjectProfit = value;
                OnPropertyChanged("StopOrderProjectProfit");
            }
        }

        private bool _isLimitOrderApplied;

        /// <summary>
        /// Limit order is applied
        /// </summary>
        public bool IsLimitOrderApplied
        {
            get { return _isLimitOrderApplied; }
            set
            {
                // As with the stop: OK sends LimitOrderPrice with its time-in-force when set, -1
                // otherwise.
                if (Equals(value, _isLimitOrderApplied)) return;
                _isLimitOrderApplied = value;
                OnPropertyChanged("IsLimitOrderApplied");
            }
        }

        public string LimitOrderPriceText { get; set; }

        private decimal _limitOrderPrice;
        /// <summary>
        /// Limit order bound price
        /// </summary>
        public decimal LimitOrderPrice
        {
            get { return _limitOrderPrice; }
            set
            {
                // Zero means unset; the default lies one pip past the inside bound, or
                // Order.TPOrderPips away from the closing price.
                if (Equals(value, _limitOrderPrice)) return;
                _limitOrderPrice = value;
                OnPropertyChanged("LimitOrderPrice");
            }
        }

        public string LimitOrderPipsText { get; set; }

        private int _limitOrderPips;
        public int LimitOrderPips
        {
            get { return _limitOrderPips; }
            set
            {
                // Signed pip distance from the closing price, positive when the limit lies above
                // it; derived from the price unless the method is Pips.
                if (Equals(value, _limitOrderPips)) return;
                _limitOrderPips = value;
                OnPropertyChanged("LimitOrderPips");
            }
        }

        public string LimitOrderProfitText { get; set; }

        private decimal _limitOrderProfit;
        /// <summary>
        /// Order limit profit
        /// </summary>
        public decimal LimitOrderProfit
        {
            get { return _limitOrderProfit; }
            set
            {
                // Typed under ProfitLoss and divided by DisplayMultiplier in
                // CalculateLimitOrderPrice.
                if (Equals(value, _limitOrderProfit)) return;
                _limitOrderProfit = value;
                OnPropertyChanged("LimitOrderProfit");
            }
        }

        private decimal _limitOrderProjectProfit;
        /// <summary>
        /// Order limit profit project. This is profit changes from 0 to the given price, with unit lot lize. Depends on current price. Used for calculations.
        /// </summary>
        public decimal LimitOrderProjectProfit
        {
            get { return _limitOrderProjectProfit; }
            set
            {
                // Recomputed by SetStopAndLimitBounds for Order.Quantity from the open price to
                // LimitOrderPrice.
                if (Equals(value, _limitOrderProjectProfit)) return;
                _limitOrderProjectProfit = value;
                OnPropertyChanged("LimitOrderProjectProfit");
            }
        }

        public bool AllowTrailingStop
        {
            // Trailing-stop validation in ValidateOrder runs only when this constant is true.
            get { return FxConstants.AllowTrailingStop; }
        }

        public int DefaultTradingMode
        {
            // A value of 2 is what makes the instrument setup tick IsTrueMarketApplied.
            get { return FxConstants.DefaultTradingMode; }
        }

        private bool _isTrailingStopChecked;

        /// <summary>
        /// Trailing stop is applied
        /// </summary>
        public bool IsTrailingStopChecked
        {
            get { return _isTrailingStopChecked; }
            set
            {
                // Takes effect only together with IsStopOrderApplied: OK then sends
                // TrailingStopPips, otherwise -1.
                if (Equals(value, _isTrailingStopChecked)) return;
                _isTrailingStopChecked = value;
                OnPropertyChanged("IsTrailingStopChecked");
            }
        }

        /// <summary>
        /// Must parse as an integer, and TrailingStopPips must lie within the instrument's
        /// TrailingStopMin and TrailingStopMax.
        /// </summary>
        public string TrailingStopPipsText { get; set; }

        private int _trailingStopPips;
        public int TrailingStopPips
        {
            get { return _trailingStopPips; }
            set
            {
                if (Equals(value, _trailingStopPips)) return;
                _trailingStopPips = value;
                OnPropertyChanged("TrailingStopPips");
            }
        }

        public string Errors
        {
            get
            {
                return _errors;
            }
            set
            {
                // Raises only on a real change; ValidateOrder's messages are shown in a message
                // dialog rather than stored here.
                if (value == _errors)
                {
                    return;
                }

                _errors = value;
                this.OnPropertyChanged("Errors");
            }
        }

        /// <summary>
        /// When AutoCancel is on, OK reads the Id of the first checked item as the auto-cancel
        /// target.
        /// </summary>
        private ObservableCollection<IOrderOCOItemViewModel> _oCOOrder;

        public ObservableCollection<IOrderOCOItemViewModel> OCOOrder
        {
            get
            {
                return _oCOOrder;
            }
            private set
            {
                _oCOOrder = value;
            }
        }

        private bool _autoCancel;

        public bool AutoCancel
        {
            get
            {
                return _autoCancel;
            }
            private set
            {
                // The setter raises nothing; OnAutoCancelToggled flips the flag and raises the
                // change itself.
                _autoCancel = value;
            }
        }

        public void OnAutoCancelToggled()
        {
            // The AutoCancel notification lands in its own branch of OnPropertyChanged, so
            // toggling runs no refresh.
            AutoCancel = !AutoCancel;
            OnPropertyChanged("AutoCancel");
        }

        public Visibility OrderOCOMultipleContractVisibility
        {
            get
            {
                // Market orders hide both OCO sections; for entry orders
                // FxConstants.EnableOrderOCOMultipleContract decides which one shows, this one
                // when true and OrderOCOVisibility when false.
                if (GetSelectedOrderType() == TradeType.Market) return Visibility.Collapsed;
                if (!FxConstants.EnableOrderOCOMultipleContract) return Visibility.Collapsed;
                return Visibility.Visible;
            }
        }

        public Visibility OrderOCOVisibility
        {
            get
            {
                // The complement for entry orders; both are re-raised when BuySell or
                // SelectedOrderType changes.
                if (GetSelectedOrderType() == TradeType.Market) return Visibility.Collapsed;
                if (!FxConstants.EnableOrderOCOMultipleContract) return Visibility.Visible;
                return Visibility.Collapsed;
            }
        }

        public Command OkCommand
        {
            get
            {
                // Runs OkCommand_Clicked while CanOk allows it; the SelectedInstrument setter
                // re-queries it.
                return okCommand;
            }
            private set
            {
                okCommand = value;
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                // Routes to CloseView.
                return cancelCommand;
            }
            private set
            {
                cancelCommand = value;
            }
        }

        public RelayCommand<int> PriceCommand
        {
            get
            {
                // Passes its integer parameter to SelectPriceType.
                return priceCommand;
            }
            private set
            {
                priceCommand = value;
            }
        }
        /// <summary>
        /// Left entries lie below the best price and right ones above it (see SetupEntryOrder), so
        /// a buy on the left is a Limit and on the right a Stop, a sell on the left a Stop and on
        /// the right a Limit; the market label gives Market.
        /// </summary>
        private TradeType GetSelectedOrderType()
        {
            if (SelectedOrderType.Equals(Messages.MARKET_ORDER_LONG_LABEL))
            {
                return TradeType.Market;
            }
            else
            {
                if (BuySell == TradeSide.Buy)
                {
                    if (LeftEntryIsChecked)
                    {
                        return TradeType.Limit;
                    }
                    else
                    {
                        return TradeType.Stop;
                    }
                }
                else
                {
                    if (LeftEntryIsChecked)
                    {
                        return TradeType.Stop;
                    }
                    else
                    {
                        return TradeType.Limit;
                    }
                }
            }
        }

        /// <summary>
        /// hideProtection and closeSuspendedOrders are accepted as the callers pass them; no member
        /// of this view model reads them.
        /// </summary>
        public PlaceModifyTradeViewModel(GALNOTIA.Interfaces.UserCode.ICore core, Order order, bool isModify = true, bool hideProtection = false, bool closeSuspendedOrders = false)
            : base(core, int.MaxValue)
        {
            // Commands are built before SelectedInstrument is assigned because its setter calls
            // OkCommand.RaiseCanExecuteChanged; Order and DisplayMultiplier are set before it too,
            // since the instrument handling writes to Order and the resulting OrderAmount change
            // uses DisplayMultiplier.
            okCommand = new Command(() => this.OkCommand_Clicked(),
                () => this.CanOk());
            cancelCommand = new Command(() => this.CloseView());
            priceCommand = new RelayCommand<int>(x => this.SelectPriceType(x));
            Order = order;
            IsModifying = isModify;
            Instruments = new ReadOnlyCollection<Instrument>(_core.DataProvider.Instruments);
            DisplayMultiplier = _core.Broker.AccountInfo.DisplayMultiplier;
            // Falls back to the first listed instrument when the order's symbol is not among them;
            // the assignment loads that instrument's settings through OnPropertyChanged.
            SelectedInstrument = Instruments.FirstOrDefault(i => i.Symbol == order.Symbol) ?? Instruments.FirstOrDefault();
            // The instrument, side and order type each reset the prices to their defaults, so the
            // order's own entry price, lot, stop and limit are set after them.
            IsSellSelected = order.BuySell == TradeSide.Sell;
            // Chooses the market or entry label from the order's own type.
            RefreshOrderTypeList(order.OrderType);
            RefreshOrderMethodList();
            // The order's own time-in-force values preselect the three lists where the platform
            // allows them.
            RefreshTimeInForceList(order.GoodTill, order.OcoStopGoodTill, order.OcoLimitGoodTill);
            // An order without an OCO reference shows the NA entry.
            RefreshOCORefList(order.Symbol, order.OCORef ?? Messages.NA_LABEL);
            // Picks the radio button from the order's side and type and puts its price on that
            // side.
            RefreshEntryRadioButtons(order);
            if (IsModifying)
            {
                // A new order keeps the lot chosen by the instrument setup, the contract setting's
                // lot size or the user's initial lot size.
                OrderLot = order.RequestedLot;
            }
            // The order's own stop and limit are shown, so a modify keeps them unless they change.
            if (order.OcoStopPrice > 0)
            {
                IsStopOrderApplied = true;
                StopOrderPrice = order.OcoStopPrice;
            }
            if (order.OcoLimitPrice > 0)
            {
                IsLimitOrderApplied = true;
                LimitOrderPrice = order.OcoLimitPrice;
            }
            // Handlers are attached after the fields are filled, so the first incoming quote
            // already finds Symbol, PipValue and the entry choices set.
            _core.DataProvider.NewQuote += this.DataProvider_NewQuote;
            _core.Broker.AccountUpdate += AccountBalance_OnPropertyChanged;
            // Needed for a new order: IsModifying stays at its default false, so its setter
            // returns early without raising and the title would stay empty.
            RefreshTitle();
        }
        public GALNOTIA.UserSettings.PriceThemeEnum CurrentPriceTheme
        {
            // Read from the user settings on every access, with no change notification.
            get { return _core.Settings.PriceTheme; }
        }

        #region Private Functions

        private void RefreshOrderTypeList(TradeType tt)
        {

            // Keys are localized labels, values EnumTypeNames identifiers.
            var market = new KeyValuePair<string, string>(Messages.MARKET_ORDER_LONG_LABEL, EnumTypeNames.TRADE_TYPE_MARKET);
            var entry = new KeyValuePair<string, string>(Messages.ENTRY_ORDER_LONG_LABEL, EnumTypeNames.TRADE_TYPE_ENTRY_ORDER);

            OrderTypes = new ReadOnlyCollection<KeyValuePair<string, string>>(
                new List<KeyValuePair<string, string>> { market, entry });

            // Any type other than Market, such as Limit or Stop, selects the entry label.
            if (tt == TradeType.Market)
            {
                SelectedOrderType = Messages.MARKET_ORDER_LONG_LABEL;
            }
            else
            {
                SelectedOrderType = Messages.ENTRY_ORDER_LONG_LABEL;
            }
        }

        private void RefreshOrderMethodList()
        {
            var price = new KeyValuePair<string, string>(EntryMethod.Price.ToString(), EnumTypeNames.ORDER_ENTRY_METHOD_PRICE);
            var pips = new KeyValuePair<string, string>(EntryMethod.Pips.ToString(), EnumTypeNames.ORDER_ENTRY_METHOD_PIPS);
            var profitloss = new KeyValuePair<string, string>(EntryMethod.ProfitLoss.ToString(), EnumTypeNames.ORDER_ENTRY_METHOD_PROFITLOSS);

            OrderEntryMethods = new ReadOnlyCollection<KeyValuePair<string, string>>(
                new List<KeyValuePair<string, string>> { price, pips, profitloss });

            // Both methods start at Price, so stop and limit prices stay as typed and only their
            // pips and profit are derived until the user switches.
            SelectedLimitOrderEntryMethod = EntryMethod.Price.ToString();
            SelectedStopOrderEntryMethod = EntryMethod.Price.ToString();
        }

        private void RefreshTimeInForceList(TimeInForce orderTif, TimeInForce stopTif, TimeInForce limitTif)
        {
            List<KeyValuePair<string, string>> tifList = EnumConversionHelper.GetGoodtillList();
            TimeInForceList = new ReadOnlyCollection<KeyValuePair<string, string>>(tifList);
            // First pass: the order's own time-in-force, if the matching FxConstants flag allows
            // it, preselects all three lists; anything else falls back to the first list entry.
            if (orderTif == TimeInForce.Week && FxConstants.HasGoodtillFriday)
            {
                SelectedOrderTimeInForce = SelectedStopOrderTimeInForce = SelectedLimitOrderTimeInForce = TimeInForce.Week.ToString();
            }
            else if (orderTif == TimeInForce.Day && FxConstants.HasGoodtillToday)
            {
                SelectedOrderTimeInForce = SelectedStopOrderTimeInForce = SelectedLimitOrderTimeInForce = TimeInForce.Day.ToString();
            }
            else if (orderTif == TimeInForce.GTC && FxConstants.HasGoodtillCancel)
            {
                SelectedOrderTimeInForce = SelectedStopOrderTimeInForce = SelectedLimitOrderTimeInForce = TimeInForce.GTC.ToString();
            }
            else
            {
                SelectedOrderTimeInForce = SelectedStopOrderTimeInForce = SelectedLimitOrderTimeInForce = tifList[0].Key;
            }

            // The next two passes let stop and limit keep their own allowed values, else they
            // inherit the order's choice; order GTC, stop Day and limit Unknown, all flags on,
            // give GTC, Day and GTC.
            if (stopTif == TimeInForce.Week && FxConstants.HasGoodtillFriday)
            {
                SelectedStopOrderTimeInForce = TimeInForce.Week.ToString();
            }
            else if (stopTif == TimeInForce.Day && FxConstants.HasGoodtillToday)
            {
                SelectedStopOrderTimeInForce = TimeInForce.Day.ToString();
            }
            else if (stopTif == TimeInForce.GTC && FxConstants.HasGoodtillCancel)
            {
                SelectedStopOrderTimeInForce = TimeInForce.GTC.ToString();
            }

            if (limitTif == TimeInForce.Week && FxConstants.HasGoodtillFriday)
            {
                SelectedLimitOrderTimeInForce = TimeInForce.Week.ToString();
            }
            else if (limitTif == TimeInForce.Day && FxConstants.HasGoodtillToday)
            {
                SelectedLimitOrderTimeInForce = TimeInForce.Day.ToString();
            }
            else if (limitTif == TimeInForce.GTC && FxConstants.HasGoodtillCancel)
            {
                SelectedLimitOrderTimeInForce = TimeInForce.GTC.ToString();
            }
        }

        /// <summary>
        /// Refreshes OCORefList.
        /// <param name="symbol">Order symbol</param>
        /// <param name="OCORef">OCORef used to set SelectedOCORef</param>
        /// </summary>
        private void RefreshOCORefList(string symbol, string OCORef)
        {
            // NA_LABEL as both key and value stands for no OCO link.
            var blankOCORefList = new KeyValuePair<string, string>(Messages.NA_LABEL, Messages.NA_LABEL);
            List<KeyValuePair<string, string>> OCORefList = new List<KeyValuePair<string, string>>();
            OCORefList.Add(blankOCORefList);
            // Candidates are the broker's new orders on the same symbol.
            IEnumerable<Order> orderList = _core.Broker.OrdersNew.Where(o => o.Symbol == symbol);

            foreach (var item in orderList)
            {
                // The order itself and orders carrying a liquidation reference are left out.
                if (item.ServerOrderRef == this.Order.ServerOrderRef || !string.IsNullOrEmpty(item.LiquidationRef))
                    continue;
                // An order qualifies when it has no OCO links yet or its first link already points
                // at this order, so orders paired elsewhere are not offered.
                if (item.OCORefs.Count == 0 || item.OCORefs[0] == this.Order.ServerOrderRef)
                {
                    OCORefList.Add(new KeyValuePair<string, string>(item.ServerOrderRef, item.ServerOrderRef));
                }
            }

            // Sorting by key also moves the NA entry to wherever its label falls in that order.
            OCORefList = OCORefList.OrderBy(c => c.Key).ToList();

            // this. is needed because the local list shares the property's name.
            this.OCORefList = new ReadOnlyCollection<KeyValuePair<string, string>>(OCORefList);
            // SelectedOCORef is set even when the value is absent from the rebuilt list.
            SelectedOCORef = OCORef;
        }

        /// <summary>
        /// Tries to set LeftEntry and RightEntry properties (initial value for modify only)
        /// </summary>
        private void RefreshEntryRadioButtons(Order order)
        {
            // A buy limit or a sell stop lies below the market and checks the left button; every
            // other combination, market included, checks the right one.
            if (order.BuySell == TradeSide.Buy)
            {
                LeftEntryIsChecked = order.OrderType == TradeType.Limit ? true : false;
            }
            else
            {
                LeftEntryIsChecked = order.OrderType == TradeType.Stop ? true : false;
            }

            // Setting LeftEntryIsChecked flips the right button only when its value changed; this
            // line also covers the case where it stayed false and raised nothing.
            RightEntryIsChecked = !LeftEntryIsChecked;

            // Only the checked side receives the order's price; the other stays at zero and gets
            // its default from SetupEntryOrder.
            if (LeftEntryIsChecked)
            {
                LeftEntryPrice = order.Price;
            }
            else
            {
                RightEntryPrice = order.Price;
            }
        }

        private void AccountBalance_OnPropertyChanged(object sender, EventArgs e)
        {
            // Copies the account's usable margin on every AccountUpdate.
            UsableMargin = _core.Broker.AccountInfo.UsableMargin;
        }

        private void DataProvider_NewQuote(Quote quote)
        {
            // Quotes for other symbols are ignored; the lock keeps the assignment and the refresh
            // chain it starts from overlapping another locked section.
            if (GlobalHelper.EqualsSymbol(quote.Symbol, Symbol))
            {
                lock (_processingLock)
                {
                    LastQuote = quote;
                }
            }
        }

        private void RefreshLimitsAndSL()
        {
            // Without a pip value or a quote no bound can be computed, so the refresh is skipped.
            if (PipValue <= 0)
                return;

            if (LastQuote == null)
                return;

            // Under Pips or ProfitLoss the stop price is derived afresh on every refresh, so it
            // follows the market at a fixed distance or profit; under Price the typed value is
            // left alone.
            if (SelectedStopOrderEntryMethod == EntryMethod.Pips.ToString() || SelectedStopOrderEntryMethod == EntryMethod.ProfitLoss.ToString())
            {
                StopOrderPrice = CalculateStopOrderPrice();
            }

            if (SelectedLimitOrderEntryMethod == EntryMethod.Pips.ToString() || SelectedLimitOrderEntryMethod == EntryMethod.ProfitLoss.ToString())
            {
                LimitOrderPrice = CalculateLimitOrderPrice();
            }

            // The market branch also sets CurrentPrice; both branches finish in
            // SetStopAndLimitBounds.
            if (SelectedOrderType == Messages.MARKET_ORDER_LONG_LABEL)
            {
                SetupMarketOrder();
            }
            else
            {
                SetupEntryOrder();
            }
        }

        private void RefreshDealRange()
        {
            if (LastQuote == null)
                return;

            // The range is centred on the top-of-book open price, without the depth walk.
            decimal priceToOpenTrade = TradingCalculator.GetPriceToOpenTrade(BuySell, LastQuote.BSD, LastQuote.AskPriceAdjusted, LastQuote.BidPriceAdjusted);
            // Builds a two-slot format with the instrument's price format on each side of the
            // localized separator resource.
            string dealRangeFormat = "{0:" + PriceFormat + "} " + Resources.TWV_dealRange_tilde + " {1:" + PriceFormat + "}";

            // Slippage pips are converted to price and applied both ways, so a Slippage of 0 gives
            // the same price twice.
            DealRange = string.Format(dealRangeFormat,
                priceToOpenTrade - (PipValue * Slippage), priceToOpenTrade + (PipValue * Slippage));
        }
        private void SetupMarketOrder()
        {
            // Both a quote and an instrument are needed, since SetStopAndLimitBounds reads
            // SelectedInstrument.ContractSize.
            if (LastQuote == null || SelectedInstrument == null)
                return;
            decimal currentBuyPrice = LastQuote.AskPriceAdjusted;
            int i;
            // Walks the book from the top: each positive ask becomes the price, and the walk stops
            // at the first level whose cumulative ask lot covers OrderLot. Levels 1.2050 (cum 1)
            // and 1.2051 (cum 3) with OrderLot 2 give 1.2051; an empty book leaves
            // AskPriceAdjusted.
            for (i = 0; i < LastQuote.OrderBook.Count; i++)
            {
                if (LastQuote.OrderBook[i].Ask > 0)
                {
                    currentBuyPrice = LastQuote.OrderBook[i].Ask;
                }
                if (LastQuote.OrderBook[i].AskCumLot >= OrderLot)
                {
                    break;
                }
            }

            decimal currentSellPrice = LastQuote.BidPriceAdjusted;
            int j;
            // Same walk on the bid side for the sell price; if no level covers the lot, the last
            // positive bid is kept.
            for (j = 0; j < LastQuote.OrderBook.Count; j++)
            {
                if (LastQuote.OrderBook[j].Bid > 0)
                {
                    currentSellPrice = LastQuote.OrderBook[j].Bid;
                }
                if (LastQuote.OrderBook[j].BidCumLot >= OrderLot)
                {
                    break;
                }
            }

            // TradingCalculator picks which depth price opens and which closes for the side and
            // BSD flag; the open becomes CurrentPrice and the close anchors the stop and limit
            // distances.
            CurrentPrice = TradingCalculator.GetPriceToOpenTrade(BuySell, LastQuote.BSD, currentBuyPrice, currentSellPrice);
            decimal priceToClose = TradingCalculator.GetPriceToCloseTrade(BuySell, LastQuote.BSD, currentBuyPrice, currentSellPrice);

            SetStopAndLimitBounds(CurrentPrice, priceToClose);
        }

        private void SetupEntryOrder()
        {
            if (LastQuote == null)
                return;

            // The same depth walk as in SetupMarketOrder finds the ask and bid that cover
            // OrderLot.
            decimal bestAsk = LastQuote.AskPriceAdjusted;
            for (int level = 0; level < LastQuote.OrderBook.Count; level++)
            {
                if (LastQuote.OrderBook[level].Ask > 0)
                {
                    bestAsk = LastQuote.OrderBook[level].Ask;
                }
                if (LastQuote.OrderBook[level].AskCumLot >= OrderLot)
                {
                    break;
                }
            }

            decimal bestBid = LastQuote.BidPriceAdjusted;
            for (int level = 0; level < LastQuote.OrderBook.Count; level++)
            {
                if (LastQuote.OrderBook[level].Bid > 0)
                {
                    bestBid = LastQuote.OrderBook[level].Bid;
                }
                if (LastQuote.OrderBook[level].BidCumLot >= OrderLot)
                {
                    break;
                }
            }

            decimal minDigit = LastQuote.LimitOrderBS * PipValue; // the minimum distance the limit price needs to be set from the current bid/ask price
            decimal minDigitAsk = LastQuote.LimitOrderBSAsk * PipValue; // the minimum distance the stop price needs to be set from the current bid/ask price
            decimal spreadDigit = bestAsk - bestBid;  //Price spread in digit

            // Buy bounds use the ask-side distance, sell bounds the bid-side one. Selling with
            // best bid 1.2048, LimitOrderBS 5 and PipValue 0.0001 gives bounds 1.2043 and 1.2053,
            // a left max of 1.2042 and a right min of 1.2054.
            if (BuySell == TradeSide.Buy)
            {
                LeftEntryBound = bestAsk - minDigitAsk;
                LeftEntryMin = PipValue;
                LeftEntryMax = LeftEntryBound - PipValue;
                RightEntryBound = bestAsk + minDigitAsk;
                RightEntryMin = RightEntryBound + PipValue;
                RightEntryMax = decimal.MaxValue;
            }
            else
            {
                LeftEntryBound = bestBid - minDigit;
                LeftEntryMin = PipValue;
                LeftEntryMax = LeftEntryBound - PipValue;
                RightEntryBound = bestBid + minDigit;
                RightEntryMin = RightEntryBound + PipValue;
                RightEntryMax = decimal.MaxValue;
            }

            // Zero entry prices, as after a reset, default to the nearest allowed price on each
            // side.
            if (LeftEntryPrice == 0)
                LeftEntryPrice = LeftEntryMax;
            if (RightEntryPrice == 0)
                RightEntryPrice = RightEntryMin;

            decimal priceToOpenTrade = LeftEntryIsChecked ? LeftEntryPrice : RightEntryPrice;
            // The closing price is estimated by moving the entry across the depth spread, down for
            // a buy and up for a sell; a buy entry of 1.2044 with spread 0.0002 gives 1.2042.
            decimal priceToClear = BuySell == TradeSide.Buy ? priceToOpenTrade - spreadDigit : priceToOpenTrade + spreadDigit;

            SetStopAndLimitBounds(priceToOpenTrade, priceToClear);
        }

        private void SetStopAndLimitBounds(decimal priceToOpenTrade, decimal priceToOcoClose)
        {
            // Composite format for one price, used in the bound texts below.
            string priceFormat = "{0:" + PriceFormat + "}";

            decimal minDigit = LastQuote.LimitOrderBS * PipValue; // the minimum distance the limit price needs to be set from the current bid/ask price
            decimal minDigitAsk = LastQuote.LimitOrderBSAsk * PipValue; // the minimum distance the stop price needs to be set from the current bid/ask price
            // Order.Quantity is refreshed first because the CalculateProfit calls below read it;
            // the change also recomputes ProfitStep.
            OrderAmount = OrderLot * SelectedInstrument.ContractSize;

            // For a buy without BSD or a sell with BSD the stop lies below the closing price and
            // the limit above, both measured with minDigit; the else branch mirrors this with
            // minDigitAsk.
            if (((BuySell == TradeSide.Buy) && (LastQuote.BSD == false)) || ((BuySell == TradeSide.Sell) && (LastQuote.BSD == true)))
            {
                // Nearest allowed stop; a closing price of 1.2048 with LimitOrderBS 5 and PipValue
                // 0.0001 gives 1.2043.
                decimal priceInside = priceToOcoClose - minDigit;

                // An unset stop defaults to one pip beyond that, 1.2042 here, or to
                // Order.SLOrderPips pips below the closing price when that field is non-zero.
                if (StopOrderPrice == 0)
                {
                    if (Order.SLOrderPips == 0)
                    {
                        StopOrderPrice = priceInside - PipValue;
                    }
                    else
                    {
                        StopOrderPrice = priceToOcoClose - Order.SLOrderPips * PipValue;
                    }
                }

                // Under Pips the typed pips are kept; otherwise they follow the price, here
                // (1.2042 - 1.2048) / 0.0001 = -6.
                if (SelectedStopOrderEntryMethod != EntryMethod.Pips.ToString())
                {
                    StopOrderPips = PipValue == 0 ? 0 : (int)((StopOrderPrice - priceToOcoClose) / PipValue);
                }

                StopOrderPriceBound = Resources.TWV_LBL_Down + string.Format(priceFormat, priceInside);
                StopOrderPipsBound = PipValue == 0 ? "" : Resources.TWV_LBL_Down + " " + (int)(minDigit / PipValue);
                // A stop above zero up to StopOrderMax, one pip inside priceInside, passes
                // validation.
                StopOrderMin = 0;
                StopOrderMax = priceInside - PipValue;
                // Profit of closing the full quantity at the stop price from the open price;
                // switching the stop method later shows it as StopOrderProfit.
                StopOrderProjectProfit = mFCalculator.CalculateProfit(_core.Broker.Account, _core.DataProvider.LatestQuotesList, BuySell, Order.Quantity,
                    priceToOpenTrade, LastQuote.BSD, StopOrderPrice, StopOrderPrice,
                    LastQuote.BaseCurrency, LastQuote.CounterCurrency);

                // The limit's inside bound is on the other side, 1.2053 in the example, so the
                // default limit is 1.2054 with +6 pips.
                priceInside = priceToOcoClose + minDigit;

                if (LimitOrderPrice == 0)
                {
                    if (Order.TPOrderPips == 0)
                    {
                        LimitOrderPrice = priceInside + PipValue;
                    }
                    else
                    {
                        LimitOrderPrice = priceToOcoClose + Order.TPOrderPips * PipValue;
                    }
                }

                if (SelectedLimitOrderEntryMethod != EntryMethod.Pips.ToString())
                {
                    LimitOrderPips = PipValue == 0 ? 0 : (int)((LimitOrderPrice - priceToOcoClose) / PipValue);
                }

                LimitOrderPriceBound = Resources.TWV_LBL_Up + string.Format(priceFormat, priceInside);
                LimitOrderPipsBound = PipValue == 0 ? "" : Resources.TWV_LBL_Up + (int)(minDigit / PipValue);
                // LimitOrderMin is the lowest valid limit, with no upper limit.
                LimitOrderMin = priceInside + PipValue;
                LimitOrderMax = decimal.MaxValue;
                LimitOrderProjectProfit = mFCalculator.CalculateProfit(_core.Broker.Account, _core.DataProvider.LatestQuotesList, BuySell, Order.Quantity,
                    priceToOpenTrade, LastQuote.BSD, LimitOrderPrice, LimitOrderPrice,
                    LastQuote.BaseCurrency, LastQuote.CounterCurrency);
            }
            else
            {
                // Mirror case: the stop lies above the closing price and the limit below. Closing
                // at 1.2052 with LimitOrderBSAsk 5 puts the stop bound at 1.2057 and the default
                // stop at 1.2058.
                decimal priceInside = priceToOcoClose + minDigitAsk;

                if (StopOrderPrice == 0)
                {
                    if (Order.SLOrderPips == 0)
                    {
                        StopOrderPrice = priceInside + PipValue;
                    }
                    else
                    {
                        StopOrderPrice = priceToOcoClose + Order.SLOrderPips * PipValue;
                    }
                }

                // Pips above the closing price are positive here, 1.2058 against 1.2052 giving 6.
                if (SelectedStopOrderEntryMethod != EntryMethod.Pips.ToString())
                {
                    StopOrderPips = PipValue == 0 ? 0 : (int)((StopOrderPrice - priceToOcoClose) / PipValue);
                }

                StopOrderPriceBound = Resources.TWV_LBL_Up + string.Format(priceFormat, priceInside);
                StopOrderPipsBound = PipValue == 0 ? "" : Resources.TWV_LBL_Up + (int)(minDigitAsk / PipValue);
                StopOrderMin = priceInside + PipValue;
                StopOrderMax = decimal.MaxValue;
                StopOrderProjectProfit = mFCalculator.CalculateProfit(_core.Broker.Account, _core.DataProvider.LatestQuotesList, BuySell, Order.Quantity,
                    priceToOpenTrade, LastQuote.BSD, StopOrderPrice, StopOrderPrice,
                    LastQuote.BaseCurrency, LastQuote.CounterCurrency);

                // The limit bound lies below: 1.2047 in the example, with a default limit of
                // 1.2046 and -6 pips.
                priceInside = priceToOcoClose - minDigitAsk;

                if (LimitOrderPrice == 0)
                {
                    if (Order.TPOrderPips == 0)
                    {
                        LimitOrderPrice = priceInside - PipValue;
                    }
                    else
                    {
                        LimitOrderPrice = priceToOcoClose - Order.TPOrderPips * PipValue;
                    }
                }

                if (SelectedLimitOrderEntryMethod != EntryMethod.Pips.ToString())
                {
                    LimitOrderPips = PipValue == 0 ? 0 : (int)((LimitOrderPrice - priceToOcoClose) / PipValue);
                }

                LimitOrderPriceBound = Resources.TWV_LBL_Down + string.Format(priceFormat, priceInside);
                LimitOrderPipsBound = PipValue == 0 ? "" : Resources.TWV_LBL_Down + " " + (int)(minDigitAsk / PipValue);
                // Any limit above zero up to LimitOrderMax passes validation.
                LimitOrderMin = 0;
                LimitOrderMax = priceInside - PipValue;
                LimitOrderProjectProfit = mFCalculator.CalculateProfit(_core.Broker.Account, _core.DataProvider.LatestQuotesList, BuySell, Order.Quantity,
                    priceToOpenTrade, LastQuote.BSD, LimitOrderPrice, LimitOrderPrice,
                    LastQuote.BaseCurrency, LastQuote.CounterCurrency);
            }
        }

        /// <summary>
        /// Used to calculate Stop Profit if LeftEntryPrice or RightEntryPrice is 0 by default
        /// </summary>
        /// <returns></returns>
        private decimal GetPriceForStopOrCalculations()
        {
            // Market orders use the top-of-book open price without the depth walk; entry orders
            // use the checked entry price.
            if (SelectedOrderType == Messages.MARKET_ORDER_LONG_LABEL)
            {
                return TradingCalculator.GetPriceToOpenTrade(BuySell, LastQuote.BSD, LastQuote.AskPriceAdjusted, LastQuote.BidPriceAdjusted);
            }
            else
            {
                return LeftEntryIsChecked ? LeftEntryPrice : RightEntryPrice;
            }
        }

        private decimal GetPriceToOcoClose()
        {
            // Market orders use the top-of-book closing price; entry orders move the entry price
            // across the top-of-book spread.
            if (SelectedOrderType == Messages.MARKET_ORDER_LONG_LABEL)
            {
                return TradingCalculator.GetPriceToCloseTrade(BuySell, LastQuote.BSD, LastQuote.AskPriceAdjusted, LastQuote.BidPriceAdjusted);
            }
            else
            {
                // Ask 1.2050 and bid 1.2048 give a spread of 0.0002, so a buy entry at 1.2044
                // closes at 1.2042.
                decimal priceSpread = LastQuote.AskPriceAdjusted - LastQuote.BidPriceAdjusted;
                decimal priceToOpenTrade = GetPriceForStopOrCalculations();
                if (BuySell == TradeSide.Buy)
                {
                    return priceToOpenTrade - priceSpread;
                }
                else
                {
                    return priceToOpenTrade + priceSpread;
                }
            }

        }

        private decimal CalculateStopOrderPrice()
        {
            decimal priceToOpenTrade = GetPriceForStopOrCalculations();
            decimal priceToOcoClose = GetPriceToOcoClose();

            // Pips are signed, so -20 pips with PipValue 0.0001 from a closing price of 1.2048
            // give 1.2028.
            if (SelectedStopOrderEntryMethod == EntryMethod.Pips.ToString())
            {
                return StopOrderPips * PipValue + priceToOcoClose;
            }

            // ProfitLoss: mFCalculator.CalculateClosePrice finds the price at which the order
            // quantity yields the typed profit, after DisplayMultiplier is divided out, given the
            // instrument's Digits.
            return mFCalculator.CalculateClosePrice(_core.Broker.Account, _core.DataProvider.LatestQuotesList, BuySell, Order.Quantity,
                priceToOpenTrade, LastQuote.BSD, StopOrderProfit / DisplayMultiplier, LastQuote.BaseCurrency, LastQuote.CounterCurrency, SelectedInstrument.Digits);
        }

        private decimal CalculateLimitOrderPrice()
        {
            decimal priceToOpenTrade = GetPriceForStopOrCalculations();
            decimal priceToOcoClose = GetPriceToOcoClose();

            if (SelectedLimitOrderEntryMethod == EntryMethod.Pips.ToString())
            {
                // Same pip arithmetic for the limit; positive pips place it above the closing
                // price.
                return LimitOrderPips * PipValue + priceToOcoClose;
            }

            return mFCalculator.CalculateClosePrice(_core.Broker.Account, _core.DataProvider.LatestQuotesList, BuySell, Order.Quantity,
                priceToOpenTrade, LastQuote.BSD, LimitOrderProfit / DisplayMultiplier, LastQuote.BaseCurrency, LastQuote.CounterCurrency, SelectedInstrument.Digits);
        }

        #endregion Private Functions
        /// <summary>
        /// Read from the account in the constructor; shown profits are project profits times this,
        /// typed profits are divided by it before price calculations.
        /// </summary>
        public decimal DisplayMultiplier { get; set; }
        #region PropertyChanged

        /// <summary>
        /// The base notification goes first so bindings see the new value before dependent work.
        /// Other names run under _processingLock, which is re-entrant on one thread, so nested
        /// changes re-enter here and each runs RefreshLimitsAndSL; the chain ends when setters find
        /// their values unchanged.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);

            // The first four branches run outside the lock and skip RefreshLimitsAndSL.
            if (propertyName == "IsModifying")
            {
                RefreshTitle();
            }
            else if (propertyName == "IsSlippageApplied")
            {
                // Slippage and true-market modes exclude each other; the equality check in the
                // other setter ends the back-and-forth.
                if (IsSlippageApplied)
                {
                    IsTrueMarketApplied = false;
                }
            }
            else if (propertyName == "IsTrueMarketApplied")
            {
                if (IsTrueMarketApplied)
                {
                    IsSlippageApplied = false;
                }
            }
            else if (propertyName == "AutoCancel")
            {
                // The quote and account subscriptions made in the constructor stay in place; Dispose
                // removes them.
            }
            else
            {

                lock (_processingLock)
                {
                    if (propertyName.Equals("SelectedInstrument"))
                    {
                        // Loads everything tied to the instrument: current quote, pip size, price
                        // format and lot limits.
                        LastQuote = _core.DataProvider.GetQuote(SelectedInstrument.Symbol);
                        PipValue = GlobalHelper.GetPipValue(SelectedInstrument.Digits);
                        PriceFormat = GlobalHelper.GetQuoteFormat(SelectedInstrument.Digits);

                        MinLot = SelectedInstrument.MinTradeLot;
                        StepLot = SelectedInstrument.IncrementalTradeLot;
                        LotStringFormat = Util.GetUpDownStringFormatForValue(StepLot);

                        // Per-symbol contract settings take precedence over the user's initial lot
                        // size.
                        ContractSetting cs = _core.UserSettings.GetContractSetting(SelectedInstrument.Symbol);

                        if (cs != null)
                        {
                            OrderLot = cs.LotSize;
                            // Slippage and default stop and limit pip distances are copied only
                            // when the symbol differs from the order's, so an order edited on its
                            // own symbol keeps its values; the pips feed the defaults in
                            // SetStopAndLimitBounds.
                            if (Order.Symbol != SelectedInstrument.Symbol)
                            {
                                Slippage = cs.Slippage;
                                IsStopOrderApplied = cs.SLOrderPipsApplied;
                                Order.SLOrderPips = IsStopOrderApplied ? cs.SLOrderPips : 0;
                                IsLimitOrderApplied = cs.TPOrderPipsApplied;
                                Order.TPOrderPips = IsLimitOrderApplied ? cs.TPOrderPips : 0;
                            }
                        }
                        else
                        {
                            // Without contract settings the lot falls back to the user's
                            // InitialLotSize.
                            OrderLot = _core.UserSettings.InitialLotSize;
                            if (Order.Slippage != -1)
                            {
                                Slippage = Order.Slippage;
                            }
                        }

                        SlippageText = Slippage.ToString();

                        OrderLotText = OrderLot.ToString();
                        // Slippage above zero starts with the slippage box ticked.
                        IsSlippageApplied = Slippage > 0 ? true : false;
                        IsTrueMarketApplied = (FxConstants.DefaultTradingMode == 2) ? true : false;
                        // All four prices return to zero so the next refresh rebuilds them around
                        // the new instrument's quote.
                        LeftEntryPrice = 0;
                        RightEntryPrice = 0;
                        StopOrderPrice = 0;
                        LimitOrderPrice = 0;

                        Order.ContractName = SelectedInstrument.ContractName;
                        Order.ContractSize = SelectedInstrument.ContractSize;

                        // Order.Symbol is written directly and the OCO list rebuilt with NA
                        // selected; existing OCO links are cleared because they refer to orders on
                        // the old symbol.
                        if (SelectedInstrument.Symbol != Order.Symbol)
                        {
                            Order.Symbol = SelectedInstrument.Symbol;
                            RefreshOCORefList(Order.Symbol, Messages.NA_LABEL);

                            if (Order.OCORefs != null)
                            {
                                Order.OCORefs.Clear();
                            }
                        }
                    }

                    if (propertyName == "CurrentPrice")
                    {
                        RefreshCurrentPrice();
                    }

                    // Changing an entry method only converts the projected profit for display and
                    // returns before RefreshLimitsAndSL.
                    if (propertyName == "SelectedLimitOrderEntryMethod")
                    {
                        LimitOrderProfit = (LimitOrderProjectProfit * DisplayMultiplier);
                        return;
                    }

                    if (propertyName == "SelectedStopOrderEntryMethod")
                    {
                        StopOrderProfit = (StopOrderProjectProfit * DisplayMultiplier);
                        return;
                    }

                    // A slippage change updates the deal range text and then falls through to the
                    // refresh.
                    if (propertyName == "Slippage")
                    {
                        RefreshDealRange();
                    }

                    if (propertyName == "IsSellSelected")
                    {
                        BuySell = IsSellSelected ? TradeSide.Sell : TradeSide.Buy;
                    }

                    // A new side or order type invalidates every price, so all four are zeroed and
                    // rebuilt by the refresh at the end; the visibilities depend on the order
                    // type.
                    if (propertyName == "BuySell" || propertyName == "SelectedOrderType")
                    {
                        LeftEntryPrice = 0;
                        RightEntryPrice = 0;
                        StopOrderPrice = 0;
                        LimitOrderPrice = 0;
                        RefreshDealRange();

                        OnPropertyChanged("OrderOCOVisibility");
                        OnPropertyChanged("OrderOCOMultipleContractVisibility");
                    }

                    if (propertyName == "LastQuote")
                    {
                        RefreshDealRange();
                    }

                    // OrderAmount 100000, PipValue 0.0001, DisplayMultiplier 1 and exchange rate 1
                    // give a ProfitStep of 10.
                    if (propertyName == "OrderAmount")
                    {
                        ProfitStep = (OrderAmount * PipValue * DisplayMultiplier) * ((decimal)_core.Broker.Account.FixedSettlementExchangeRate);
                    }

                    // Moving the entry to the other side zeroes stop and limit so they are
                    // re-derived from the new entry price.
                    if (propertyName == "RightEntryIsChecked")
                    {
                        StopOrderPrice = 0;
                        LimitOrderPrice = 0;
                        LeftEntryIsChecked = !RightEntryIsChecked;
                    }

                    if (propertyName == "LeftEntryIsChecked")
                    {
                        StopOrderPrice = 0;
                        LimitOrderPrice = 0;
                        RightEntryIsChecked = !LeftEntryIsChecked;
                    }

                    // Every other change, including bounds and prices set by the refresh itself,
                    // ends here.
                    RefreshLimitsAndSL();
                }
            }

        }

        /// <summary>
        /// Refreshes current price text
        /// </summary>
        private void RefreshCurrentPrice()
        {
            
            if (SelectedInstrument == null)
                return;
            // Splits the price into three display parts using the instrument's digits and the
            // default middle and right digit counts.
            string[] splittedPrice = Util.SplitPriceToLeftRight(CurrentPrice, SelectedInstrument.Digits, FxConstants.DefaultMiddleDigits, FxConstants.DefaultRightDigits);
            CurrentPriceLeft = splittedPrice[0];
            CurrentPriceMid = splittedPrice[1];
            CurrentPriceRight = splittedPrice[2];
        }

        #endregion PropertyChanged

        /// <summary>
        /// Called when this form is closing
        /// </summary>
        protected override void CloseView()
        {
            // Cancel routes here; taking _processingLock first means the result is set between
            // locked refreshes rather than during one.
            lock (_processingLock)
            {
                this.DialogResult = true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Handlers are removed only on an explicit dispose with a data provider present; both
            // constructor subscriptions are detached together.
            if (disposing && _core != null  && _core.DataProvider!=null)
            {
                _core.DataProvider.NewQuote -= this.DataProvider_NewQuote;
                _core.Broker.AccountUpdate -= AccountBalance_OnPropertyChanged;
                
            }
            Logger.Log(LogLevel.Trace, "Child window disposed");
        }
        public void Exit(bool result=true)
        {
            // Closes the dialog with the given result; OK calls it after a successful send and
            // after a price-server error in fast trading mode.
            this.DialogResult = result;
        }

        private void RefreshTitle()
        {
            // Uses the edit title while modifying and the add title otherwise.
            this.Title = this.IsModifying ? ViewNamesTitles.TWV_Title_EditOrder : ViewNamesTitles.TWV_Title_AddOrder;
        }


        public static Order CreateEmptyTrade()
        {
            // Shorthand for an empty market sell.
            return CreateEmptyTrade(TradeType.Market, TradeSide.Sell);
        }

        public static Order CreateEmptyTrade(TradeType tradeType, TradeSide tradeSide)
        {
            // Quantity 1, unknown status and time-in-force, no server reference, and an expiration
            // one day after the current UTC time.
            var order = new Order
            {
                Type = tradeType,
                OrderType = tradeType,
                Quantity = (decimal)1,
                BuySell = tradeSide,
                Side = tradeSide,
                Status = OrderStatus.Unknown,
                ServerOrderRef = string.Empty,
                GoodTill = TimeInForce.Unknown,
                ExpirationDate = DateTime.UtcNow.AddDays(1)
            };
            return (order);
        }

        private bool CanOk()
        {
            // OK needs only a selected instrument; every other check happens in ValidateOrder
            // after the click.
            if (this.SelectedInstrument == null)
                return false;
            return true;
        }

        private void OkCommand_Clicked()
        {
            // With a price agent enabled but disconnected nothing is sent; in fast trading mode
            // the dialog also closes after the message.
            if (_core.Broker.PriceAgentEnable && (!_core.Broker.IsPriceAgentConnected))
            {

                MessageDialogViewModel.DisplayMessage(_core, ViewNamesTitles.MSGBOX_ErrorMsg, Messages.PRICE_SERVER_DISCONNECT, MessageBoxButtonEnum.Ok);
                if (_core.Broker.IsFastTrading)
                {
                    Exit();    
                }
                return;
            }


            string errStr = null;
            // Validation and copying into Order happen under the lock so a quote-driven refresh
            // cannot change prices halfway.
            lock (_processingLock)
            {
                errStr = this.ValidateOrder(Order);

                if (string.IsNullOrEmpty(errStr))
                {

                    // The broker receives the concrete type, Market, Limit or Stop, derived from
                    // the side and the entry button.
                    Order.OrderType = GetSelectedOrderType();

                    if (SelectedOrderType.Equals(Messages.MARKET_ORDER_LONG_LABEL))
                    {
                        // Market orders keep slippage only when ticked, carry no time-in-force or
                        // OCO links, and are tied to the quote's PriceTag and QuoteID.
                        if (!IsSlippageApplied)
                        {
                            Order.Slippage = 0;
                        }
                        Order.GoodTill = TimeInForce.Unknown;
                        Order.OCORefs = null;
                        Order.PriceTag = LastQuote.PriceTag;
                        Order.QuoteID = LastQuote.QuoteID;
                        Order.isUnrestrictedMarket = IsTrueMarketApplied;
                    }
                    else
                    {
                        // Entry orders carry no slippage, take the selected time-in-force, link to
                        // the chosen OCO order unless NA is selected, and take their price from
                        // the checked entry side.
                        Order.Slippage = 0;
                        Order.GoodTill = EnumConversionHelper.GetTimeInForce(SelectedOrderTimeInForce);
                        Order.OCORefs = new List<string>();
                        if (SelectedOCORef != Messages.NA_LABEL)
                        {
                            Order.OCORefs.Add(SelectedOCORef);
                        }
                        else
                        {
                            Order.OCORefs.Clear();
                        }

                        Order.Price = LeftEntryIsChecked ? LeftEntryPrice : RightEntryPrice;
                        Order.CurrentPrice = Order.Price;
                    }

                    // Stop and limit time-in-force are reset, then set only for the parts that are
                    // applied; -1 marks a stop, limit or trailing stop as absent.
                    Order.OcoStopGoodTill = Order.OcoLimitGoodTill = TimeInForce.Unknown;

                    if (IsStopOrderApplied)
                    {
                        Order.OcoStopPrice = StopOrderPrice;
                        Order.OcoStopGoodTill = EnumConversionHelper.GetTimeInForce(SelectedStopOrderTimeInForce);

                        if (IsTrailingStopChecked)
                        {
                            Order.TrailingStopPips = TrailingStopPips;
                        }
                        else
                        {
                            Order.TrailingStopPips = -1;
                        }
                    }
                    else
                    {
                        Order.OcoStopPrice = -1;
                        Order.TrailingStopPips = -1;
                    }

                    if (IsLimitOrderApplied)
                    {
                        Order.OcoLimitPrice = LimitOrderPrice;
                        Order.OcoLimitGoodTill = EnumConversionHelper.GetTimeInForce(SelectedLimitOrderTimeInForce);
                    }
                    else
                    {
                        Order.OcoLimitPrice = -1;
                    }
                    try
                    {
                        // Auto-cancel stores NO_LABEL or the numeric Id of the first checked OCO
                        // item; no checked item, or an Id that is not an integer, falls back to
                        // NO_LABEL.
                        if (!AutoCancel)
                        {
                            Order.AutoCancelOrder = Messages.NO_LABEL;
                        }
                        else
                        {
                            try
                            {

                                Order.AutoCancelOrder = int.Parse(OCOOrder.Where(c => c.IsChecked == true).Select(x => x.Id).First()).ToString();
                            }
                            catch (Exception)
                            {
                                Order.AutoCancelOrder = Messages.NO_LABEL;
                            }

                        }
                    }
                    catch (Exception)
                    {

                    }

                    // The broker call runs on a thread-pool task, so the dialog closes without
                    // waiting; IsModifying picks ModifyOrder or PlaceOrder when the task runs.
                    Task.Factory.StartNew(() =>
                        {
                            if (IsModifying)
                            {
                                _core.Broker.ModifyOrder(Order);
                            }
                            else
                            {                              
                                    _core.Broker.PlaceOrder(Order);
                                
                            }
                        });

                }
            }

            // Errors are shown after the lock is released.
            if (!string.IsNullOrEmpty(errStr))
            {
                MessageDialogViewModel.DisplayMessage(_core, ViewNamesTitles.MSGBOX_InputValidationError, errStr, MessageBoxButtonEnum.Ok);
            }
            else // no error, then close the window.
            {
                Exit();                
            }
        }

        private string ValidateOrder(Order order)
        {
            // A missing instrument returns at once, since later checks read its settings.
            if (SelectedInstrument == null)
            {
                return ValidationMessages.TWV_ContractEmpty;
            }

            var errors = new StringBuilder();

            // The lot text must parse before Util.ValidateLotSize checks OrderLot against MinLot
            // and StepLot in the core's culture.
            if (!Util.IsDouble(OrderLotText))
            {
                errors.AppendLine(ValidationMessages.TWV_InvalidLotSize);
            }
            else
            {
                string lotValidateMessage = GALNOTIA.Common.Util.ValidateLotSize(OrderLot, MinLot, StepLot, _core.CurrentCluture);
                if (!string.IsNullOrEmpty(lotValidateMessage))
                {
                    errors.AppendLine(lotValidateMessage);
                }
            }
            // Market orders need an integer slippage only when slippage is ticked; their entry
            // prices are not checked.
            if (SelectedOrderType.Equals(Messages.MARKET_ORDER_LONG_LABEL))
            {
                if (IsSlippageApplied && !Util.IsInteger(SlippageText))
                {
                    errors.AppendLine(ValidationMessages.TWV_InvalidSlippage);
                }
            }
            else
            {
                // For entry orders the checked side's text must parse and its price must be
                // positive and within that side's Min and Max from SetupEntryOrder.
                if (BuySell == TradeSide.Buy && !order.BSD || BuySell == TradeSide.Sell && order.BSD)
                {
                    if (LeftEntryIsChecked)
                    {
                        if (!Util.IsDouble(LeftEntryPriceText) || LeftEntryPrice <= 0 || LeftEntryPrice > LeftEntryMax || LeftEntryPrice < LeftEntryMin)
                            errors.AppendLine(ValidationMessages.TWV_InvalidEntryPrice);
                    }
                    else if (RightEntryIsChecked)
                    {
                        if (!Util.IsDouble(RightEntryPriceText) || RightEntryPrice <= 0 || RightEntryPrice < RightEntryMin || RightEntryPrice > RightEntryMax)
                            errors.AppendLine(ValidationMessages.TWV_InvalidEntryPrice);
                    }
                }
                else
                {
                    if (RightEntryIsChecked)
                    {
                        if (!Util.IsDouble(RightEntryPriceText) || RightEntryPrice <= 0 || RightEntryPrice > RightEntryMax || RightEntryPrice < RightEntryMin)
                            errors.AppendLine(ValidationMessages.TWV_InvalidEntryPrice);
                    }
                    else if (LeftEntryIsChecked)
                    {
                        if (!Util.IsDouble(LeftEntryPriceText) || LeftEntryPrice <= 0 || LeftEntryPrice < LeftEntryMin || LeftEntryPrice > LeftEntryMax)
                            errors.AppendLine(ValidationMessages.TWV_InvalidEntryPrice);
                    }
                }
            }

            // Here the stop must be positive and at most StopOrderMax and the limit at least
            // LimitOrderMin. The text for the selected method is checked first, and a range
            // failure reports that method's message.
            if (BuySell == TradeSide.Buy && !order.BSD || BuySell == TradeSide.Sell && order.BSD)
            {
                if (IsStopOrderApplied)
                {
                    if (SelectedStopOrderEntryMethod == EntryMethod.Price.ToString() && !Util.IsDouble(StopOrderPriceText))
                    {
                        errors.AppendLine(ValidationMessages.TWV_InvalidStopOrderPrice);
                    }
                    else if (SelectedStopOrderEntryMethod == EntryMethod.Pips.ToString() && !Util.IsInteger(StopOrderPipsText))
                    {
                        errors.AppendLine(ValidationMessages.TWV_InvalidStopOrderPips);
                    }
                    else if (SelectedStopOrderEntryMethod == EntryMethod.ProfitLoss.ToString() && !Util.IsDouble(StopOrderProfitText))
                    {
                        errors.AppendLine(ValidationMessages.TWV_InvalidStopOrderProfit);
                    }
                    else if (StopOrderPrice <= 0 || StopOrderPrice > StopOrderMax)
                    {
                        if (SelectedStopOrderEntryMethod == EntryMethod.Price.ToString())
                        {
                            errors.AppendLine(ValidationMessages.TWV_InvalidStopOrderPrice);
                        }
                        else if (SelectedStopOrderEntryMethod == EntryMethod.Pips.ToString())
                        {
                            errors.AppendLine(ValidationMessages.TWV_InvalidStopOrderPips);
                        }
                        else
                        {
                            errors.AppendLine(ValidationMessages.TWV_InvalidStopOrderProfit);
                        }
                    }
                }

                if (IsLimitOrderApplied)
                {
                    if (SelectedLimitOrderEntryMethod == EntryMethod.Price.ToString() && !Util.IsDouble(LimitOrderPriceText))
                    {
                        errors.AppendLine(ValidationMessages.TWV_InvalidLimitOrderPrice);
                    }
                    else if (SelectedLimitOrderEntryMethod == EntryMethod.Pips.ToString() && !Util.IsInteger(LimitOrderPipsText))
                    {
                        errors.AppendLine(ValidationMessages.TWV_InvalidLimitOrderPips);
                    }
                    else if (SelectedLimitOrderEntryMethod == EntryMethod.ProfitLoss.ToString() && !Util.IsDouble(LimitOrderProfitText))
                    {
                        errors.AppendLine(ValidationMessages.TWV_InvalidLimitOrderProfit);
                    }
                    else if (LimitOrderPrice < LimitOrderMin)
                    {
                        if (SelectedLimitOrderEntryMethod == EntryMethod.Price.ToString())
                        {
                            errors.AppendLine(ValidationMessages.TWV_InvalidLimitOrderPrice);
                        }
                        else if (SelectedLimitOrderEntryMethod == EntryMethod.Pips.ToString())
                        {
                            errors.AppendLine(ValidationMessages.TWV_InvalidLimitOrderPips);
                        }
                        else
                        {
                            errors.AppendLine(ValidationMessages.TWV_InvalidLimitOrderProfit);
                        }
                    }
                }
            }
            else
            {
                // In this branch the stop must be at least StopOrderMin and the limit positive and
                // at most LimitOrderMax.
                if (IsStopOrderApplied)
                {
                    if (SelectedStopOrderEntryMethod == EntryMethod.Price.ToString() && !Util.IsDouble(StopOrderPriceText))
                    {
                        errors.AppendLine(ValidationMessages.TWV_InvalidStopOrderPrice);
                    }
                    else if (SelectedStopOrderEntryMethod == EntryMethod.Pips.ToString() && !Util.IsInteger(StopOrderPipsText))
                    {
                        errors.AppendLine(ValidationMessages.TWV_InvalidStopOrderPips);
                    }
                    else if (SelectedStopOrderEntryMethod == EntryMethod.ProfitLoss.ToString() && !Util.IsDouble(StopOrderProfitText))
                    {
                        errors.AppendLine(ValidationMessages.TWV_InvalidStopOrderProfit);
                    }
                    else if (StopOrderPrice < StopOrderMin)
                    {
                        if (SelectedStopOrderEntryMethod == EntryMethod.Price.ToString())
                        {
                            errors.AppendLine(ValidationMessages.TWV_InvalidStopOrderPrice);
                        }
                        else if (SelectedStopOrderEntryMethod == EntryMethod.Pips.ToString())
                        {
                            errors.AppendLine(ValidationMessages.TWV_InvalidStopOrderPips);
                        }
                        else
                        {
                            errors.AppendLine(ValidationMessages.TWV_InvalidStopOrderProfit);
                        }
                    }
                }

                if (IsLimitOrderApplied)
                {
                    if (SelectedLimitOrderEntryMethod == EntryMethod.Price.ToString() && !Util.IsDouble(LimitOrderPriceText))
                    {
                        errors.AppendLine(ValidationMessages.TWV_InvalidLimitOrderPrice);
                    }
                    else if (SelectedLimitOrderEntryMethod == EntryMethod.Pips.ToString() && !Util.IsInteger(LimitOrderPipsText))
                    {
                        errors.AppendLine(ValidationMessages.TWV_InvalidLimitOrderPips);
                    }
                    else if (SelectedLimitOrderEntryMethod == EntryMethod.ProfitLoss.ToString() && !Util.IsDouble(LimitOrderProfitText))
                    {
                        errors.AppendLine(ValidationMessages.TWV_InvalidLimitOrderProfit);
                    }
                    else if (LimitOrderPrice <= 0 || LimitOrderPrice > LimitOrderMax)
                    {
                        if (SelectedLimitOrderEntryMethod == EntryMethod.Price.ToString())
                        {
                            errors.AppendLine(ValidationMessages.TWV_InvalidLimitOrderPrice);
                        }
                        else if (SelectedLimitOrderEntryMethod == EntryMethod.Pips.ToString())
                        {
                            errors.AppendLine(ValidationMessages.TWV_InvalidLimitOrderPips);
                        }
                        else
                        {
                            errors.AppendLine(ValidationMessages.TWV_InvalidLimitOrderProfit);
                        }
                    }
                }
            }

            // Trailing pips are checked only when trailing stops are allowed and both the stop and
            // the trailing option are on.
            if (AllowTrailingStop && IsStopOrderApplied && IsTrailingStopChecked)
            {
                if (!Util.IsInteger(TrailingStopPipsText) ||
                    TrailingStopPips < SelectedInstrument.TrailingStopMin ||
                    TrailingStopPips > SelectedInstrument.TrailingStopMax)
                {
                    errors.AppendLine(ValidationMessages.TWV_InvalidTrailingStopPips);
                }
            }

            // Messages are joined one per line; null signals success.
            return errors.Length > 0 ? errors.ToString() : null;
        }

        private Command okCommand;

        private ICommand cancelCommand; 

        private RelayCommand<int> priceCommand;

        private GALNOTIA.ViewModelInterfaces.PriceType selectedPriceType;

        /// <summary>
        /// The price (rate, stop loss or take profit) that PriceCommand last picked.
        /// </summary>
        public GALNOTIA.ViewModelInterfaces.PriceType SelectedPriceType
        {
            get { return selectedPriceType; }
        }

        private void SelectPriceType(int priceType)
        {
            // The integer is cast without a range check, so any value is stored as a PriceType;
            // its notification then runs a locked refresh like other properties.
            selectedPriceType = (GALNOTIA.ViewModelInterfaces.PriceType)priceType;
            OnPropertyChanged("SelectedPriceType");
        }
    }
}
