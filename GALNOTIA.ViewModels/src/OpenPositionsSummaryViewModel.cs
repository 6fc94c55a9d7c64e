/*
 * Keeps a list of per-symbol position summaries and the account's total profit in step with the
 * broker and the quote feed, and opens liquidation views for the selected row. Broker and data
 * provider events are passed to the UI thread through _core.ViewFactory.BeginInvokeInUI. There the
 * list is rebuilt when positions change, each quote is pushed into every row, and each row's lot
 * is refreshed when price settings change. A repeating timer sends a null quote to every row so it
 * can reset its price color. Handlers and the timer are attached in the constructor, detached on
 * each IsSelected change and reattached only while selected, and released in Dispose.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Timers;
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using GALNOTIA.Common.Classes;
using GALNOTIA.Common.Enums;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.UserSettings;
using GALNOTIA.ViewModelInterfaces;
using zaldeMex.Languages;
using zaldeMex.Settings;
using EventArgs = System.EventArgs;

namespace GALNOTIA.ViewModels
{
    public class OpenPositionsSummaryViewModel : LayoutElementViewModel,
        IOpenPositionsSummaryViewModel
    {
        private readonly ICore _core;
        /// <summary>
        /// Repeating timer whose ticks trigger the color reset; it is stopped while the view is not
        /// selected and disposed in Dispose.
        /// </summary>
        private Timer itc;
        /// <summary>
        /// Backing field for TotalProfit, compared before each change so that an equal value raises
        /// no notification.
        /// </summary>
        private decimal totalProfit;

        public OpenPositionsSummaryViewModel(ICore core)
        {
            Name = ViewNamesTitles.OPSV_Title;
            Title = ViewNamesTitles.OPSV_Title;
            TabType = TabType.OpenPositionsSummary;

            _core = core;

            // CurrentPriceTheme stores nothing and only forwards _core.Settings.PriceTheme, so
            // raising its name here is what makes bindings read the new theme.
            _core.Settings.PriceThemeChanged += (c, d) =>
                                                {
                                                    OnPropertyChanged("CurrentPriceTheme");
                                                };


            // Created before SetPositions so that the queued rebuild has a collection to clear and
            // fill.
            PositionSummarys = new ObservableCollection<IPositionSummaryViewModel>();


            // SetPositions only queues the rebuild on the UI thread, so the list can still be
            // empty when the constructor returns.
            SetPositions();

            // Starting value; later values come from OnAccountUpdate.
            TotalProfit = _core.Broker.AccountInfo.Profit;

            core.DataProvider.NewQuote += OnNewQuote;
            core.Broker.OpenPositionsUpdated += BrokerOnOpenPositionsUpdated;
            core.Broker.AccountUpdate += OnAccountUpdate;
            core.Broker.PriceSettingUpdateEvent += new EventHandler(OnPriceSettingUpdateEvent);

            MultipleLiquidateBuyPositionsCommand = new RelayCommand(ExecuteMultipleLiquidateBuyPosition);
            MultipleLiquidateSellPositionsCommand = new RelayCommand(ExecuteMultipleLiquidateSellPosition);
            LiquidateAllPositionsCommand = new RelayCommand(ExecuteLiquidateAllPositions);

            // These run the same actions as the Multiple... commands but add can-execute checks,
            // so a bound control can be disabled when the selected row has no lots on that side.
            CloseBuyCmd = new RelayCommand(ExecuteMultipleLiquidateBuyPosition, CanCloseBuy);
            CloseSellCmd = new RelayCommand(ExecuteMultipleLiquidateSellPosition, CanCloseSell);
            // Always executable; ExecuteCloseAll itself returns when nothing is selected.
            CloseAllCmd = new RelayCommand(ExecuteCloseAll, () => true);

            // System.Timers.Timer raises Elapsed on a thread-pool thread, which is why itc_Elapsed
            // passes the work to the UI. With AutoReset true it fires every PRICE_COLOR_RESET_TIME
            // milliseconds until stopped.
            itc = new Timer();
            itc.AutoReset = true;
            itc.Elapsed += itc_Elapsed;
            itc.Interval = FxConstants.PRICE_COLOR_RESET_TIME;
            itc.Start();
        }

        void itc_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Send empty quote to all position so that they can reset their color
            _core.ViewFactory.BeginInvokeInUI(Action_ResetColor);
        }

        void OnNewQuote(Quote quote)
        {
            // The loop is queued on the UI thread rather than run on the thread that raised
            // NewQuote. Every row receives every quote, with no filtering by symbol here.
            _core.ViewFactory.BeginInvokeInUI(delegate()
            {
                // The cast holds because Action_SetPositions adds only PositionSummaryViewModel
                // instances.
                foreach (PositionSummaryViewModel positionSummary in PositionSummarys)
                    positionSummary.UpdateQuote(quote);
            });
        }

        void OnPriceSettingUpdateEvent(object sender, EventArgs e)
        {
            _core.ViewFactory.BeginInvokeInUI(Action_SetPriceSettings);
        }

        private void Action_SetPriceSettings()
        {
            foreach (PositionSummaryViewModel positionSummary in PositionSummarys)
                positionSummary.SetLot();
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            // Any change of IsSelected, selecting or deselecting, detaches every broker and quote
            // handler and stops the timer. When the view becomes selected again, the handlers and
            // timer are restored and the positions refreshed.
            if (propertyName == "IsSelected")
            {
                // Removing before adding means a repeated true notification still leaves exactly
                // one subscription per event, not two.
                _core.DataProvider.NewQuote -= OnNewQuote;
                _core.Broker.OpenPositionsUpdated -= BrokerOnOpenPositionsUpdated;
                _core.Broker.AccountUpdate -= OnAccountUpdate;
                _core.Broker.PriceSettingUpdateEvent -= OnPriceSettingUpdateEvent;

                itc.Stop();
                if (IsSelected)
                {
                    _core.DataProvider.NewQuote += OnNewQuote;
                    _core.Broker.OpenPositionsUpdated += BrokerOnOpenPositionsUpdated;
                    _core.Broker.AccountUpdate += OnAccountUpdate;
                    _core.Broker.PriceSettingUpdateEvent += OnPriceSettingUpdateEvent;
                    itc.Start();
                    // Rebuilds the list to pick up position changes that arrived while the
                    // handlers were detached.
                    SetPositions();
                }
            }
        }

        private void OnAccountUpdate(object sender, EventArgs e)
        {
            // The profit is read back from AccountInfo because the plain EventArgs carry no
            // account data.
            var account = _core.Broker.AccountInfo;
            this.TotalProfit = account.Profit;
        }

        private void BrokerOnOpenPositionsUpdated(object broker, EventArgs eventArgs)
        {
            // SetPositions queues Action_SetPositions in turn, so the rebuild runs on a second UI
            // dispatch after this one.
            _core.ViewFactory.BeginInvokeInUI(SetPositions);
        }

        /// <summary>
        /// Summary items of open positions 
        /// </summary>
        public ObservableCollection<IPositionSummaryViewModel> PositionSummarys { get; private set; }

        /// <summary>
        /// Represents the currently selected item from the PositionSummarys collection.
        /// </summary>
        public IPositionSummaryViewModel SelectedPositionSummary { get; set; }

        public decimal TotalProfit
        {
            get { return totalProfit; }
            private set
            {
                // For example, 12.50 to 12.50 raises nothing, while 12.50 to 12.75 stores the
                // value and raises TotalProfit.
                if (value.Equals(totalProfit)) return;
                totalProfit = value;
                OnPropertyChanged("TotalProfit");
            }
        }

        public PriceThemeEnum CurrentPriceTheme
        {
            get { return _core.Settings.PriceTheme; }
        }

        public decimal DisplayMultiplier
        {
            // Read from the broker account on each get, with no change notification of its own.
            get { return _core.Broker.Account.DisplayMultiplier; }
        }

        public ICommand MultipleLiquidateBuyPositionsCommand { get; private set; }
        public ICommand MultipleLiquidateSellPositionsCommand { get; private set; }
        public ICommand LiquidateAllPositionsCommand { get; private set; }
        public ICommand CloseBuyCmd { get; private set; }
        public ICommand CloseSellCmd { get; private set; }
        public ICommand CloseAllCmd { get; private set; }

        private void ExecuteMultipleLiquidateBuyPosition()
        {
            // These guards repeat CanCloseBuy because MultipleLiquidateBuyPositionsCommand has no
            // can-execute check and can reach this method with nothing selected or no bought lots.
            if (SelectedPositionSummary == null) return;
            if (SelectedPositionSummary.TotalBoughtLots <= 0) return;
            var symbol = SelectedPositionSummary.Instrument.Symbol;
            mFViewModelBase.DisplayView(_core, new MultipleLiquidationViewModel(_core, symbol, TradeSide.Buy));
        }

        private void ExecuteMultipleLiquidateSellPosition()
        {
            if (SelectedPositionSummary == null) return;
            // Same guards as CanCloseSell, for the same reason as in the buy method.
            if (SelectedPositionSummary.TotalSoldLots <= 0) return;
            var symbol = SelectedPositionSummary.Instrument.Symbol;
            mFViewModelBase.DisplayView(_core, new MultipleLiquidationViewModel(_core, symbol, TradeSide.Sell));
        }

        /// <summary>
        /// Closes both sides of the selected instrument; TradeSide.All means no side filter.
        /// </summary>
        private void ExecuteCloseAll()
        {
            if (SelectedPositionSummary == null) return;
            var symbol = SelectedPositionSummary.Instrument.Symbol;
            mFViewModelBase.DisplayView(_core, new ContractLiquidationViewModel(_core, symbol, TradeSide.All));
        }

        /// <summary>
        /// A null symbol with TradeSide.All asks the liquidation view for every open position.
        /// </summary>
        private void ExecuteLiquidateAllPositions()
        {
            mFViewModelBase.DisplayView(_core, new ContractLiquidationViewModel(_core, null, TradeSide.All));
        }

        private bool CanCloseBuy()
        {
            // A selected row with TotalBoughtLots of 0 gives false, and one with 2 gives true; a
            // null selection gives false.
            return (SelectedPositionSummary != null && SelectedPositionSummary.TotalBoughtLots > 0);
        }

        private bool CanCloseSell()
        {
            return (SelectedPositionSummary != null && SelectedPositionSummary.TotalSoldLots > 0);
        }

        /// <summary>
        /// Releases the timer and detaches the broker and quote handlers.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                _core.DataProvider.NewQuote -= OnNewQuote;
                _core.Broker.OpenPositionsUpdated -= BrokerOnOpenPositionsUpdated;
                _core.Broker.AccountUpdate -= OnAccountUpdate;
                _core.Broker.PriceSettingUpdateEvent -= OnPriceSettingUpdateEvent;
                itc.Dispose();
            }
        }

        private void Action_ResetColor()
        {
            // Runs on the UI thread via itc_Elapsed; the null quote is the signal each row
            // receives to reset its color.
            foreach (PositionSummaryViewModel positionSummary in PositionSummarys)
                positionSummary.UpdateQuote(null);
        }

        private void SetPositions()
        {
            _core.ViewFactory.BeginInvokeInUI(Action_SetPositions);
        }

        private void Action_SetPositions()
        {
            // Every row is discarded and recreated, so row objects from an earlier rebuild are no
            // longer in the list.
            PositionSummarys.Clear();

            // For open positions EURUSD, GBPUSD, EURUSD this gives the symbols EURUSD and GBPUSD
            // in first-seen order, so two rows are built, the first from both EURUSD positions.
            // With no open positions the list stays empty.
            var symbols = _core.Broker.OpenPositionsNew.Select(p => p.Symbol).Distinct().ToList();

            foreach (var symbol in symbols)
            {
                // The broker's open positions are filtered once per symbol, so each row gets only
                // the positions of its own symbol.
                var positionOfSymbol =
                    _core.Broker.OpenPositionsNew.Where(pos => pos.Symbol == symbol).OrderBy(c => c.Symbol).ToList() ;

                PositionSummarys.Add(new PositionSummaryViewModel(_core, positionOfSymbol));
            }
        }

    }
}
