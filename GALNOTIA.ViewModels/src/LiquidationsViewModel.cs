/*
 * Shows closed-position (liquidation) history for a tab and keeps commission and profit totals
 * over it. The constructor and the two commands set the day range, mark loading and ask the broker
 * for history. When the broker raises LiquidationsHistoryUpdated, the list and totals are rebuilt
 * on the UI thread from the broker's LiquidationsNew. That rebuild filters by the same
 * _balanceHistoryDays the request used, so the request and the rebuild depend on that shared
 * field.
 */
namespace GALNOTIA.ViewModels {
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Input;

    using GalaSoft.MvvmLight.Command;

    using zaldeMex.Languages;
    using zaldeMex.Settings;
    using GALNOTIA.Interfaces.UserCode;
    using GALNOTIA.ViewModelInterfaces;
    using GALNOTIA.Common;
    using GALNOTIA.UserSettings;
    using GALNOTIA.Common.Classes;

    public class LiquidationsViewModel : LayoutElementViewModel, ILiquidationsViewModel
    {
        #region fields

        private readonly ICore _core;
        /// <summary>
        /// Business days back from the broker trade date: 0 for today only, 4 for the five-day
        /// view. It is read again when the rebuild runs.
        /// </summary>
        private int _balanceHistoryDays;
        private bool _isDataLoading;
        private decimal _totalCloseCommission;
        private decimal _totalOpenCommission;
        private decimal _totalCloseOpenCommission;
        private decimal _totalRealisedProfit;
        private ObservableCollection<ILiquidationViewModel> _liquidations;


        private ICommand _queryTodayCommand;
        private ICommand _queryFiveDaysCommand;

        #endregion fields

        public LiquidationsViewModel(ICore core)
        {
            Name = ViewNamesTitles.LPV_Title;
            Title = ViewNamesTitles.LPV_Title;
            TabType = TabType.Liquidations;

            _core = core;
            // Tells bindings to reread CurrentPriceTheme, which has no field of its own and reads
            // the settings value.
            _core.Settings.PriceThemeChanged += (s, e) => OnPropertyChanged("CurrentPriceTheme");
            _liquidations = new ObservableCollection<ILiquidationViewModel>();
            // Asks for today's history at construction; the list stays empty until the broker
            // raises the update event.
            GetTodayLiquidationHistory();
            core.Broker.LiquidationsHistoryUpdated += LiquidationHistoryUpdated;
            QueryTodayCommand = new RelayCommand(GetTodayLiquidationHistory);
            QueryFiveDaysCommand = new RelayCommand(GetFiveDaysLiquidationHistory);
        }

        private void LiquidationHistoryUpdated(object sender, EventArgs e)
        {
            // GetLiquidations changes the bound collection, so it is queued for the UI thread.
            // IsDataLoading is cleared at once, which may be before that queued rebuild has run.
            _core.ViewFactory.BeginInvokeInUI(GetLiquidations);
            IsDataLoading = false;
        }

        #region public properties

        public ObservableCollection<ILiquidationViewModel> Liquidations
        {
            get { return _liquidations; }
            private set { _liquidations = value; }
        }

        public PriceThemeEnum CurrentPriceTheme
        {
            get { return _core.Settings.PriceTheme; }
        }

        public bool IsDataLoading
        {
            get { return _isDataLoading; }
            private set
            {
                // Skips the change notification when the value is unchanged; the total setters
                // below follow the same pattern.
                if (value.Equals(_isDataLoading)) return;
                _isDataLoading = value;
                OnPropertyChanged("IsDataLoading");
            }
        }

        public decimal TotalCloseCommission
        {
            get { return _totalCloseCommission; }
            private set
            {
                if (value.Equals(_totalCloseCommission)) return;
                _totalCloseCommission = value;
                OnPropertyChanged("TotalCloseCommission");
            }
        }

        public decimal TotalOpenCommission
        {
            get { return _totalOpenCommission; }
            private set
            {
                if (value.Equals(_totalOpenCommission)) return;
                _totalOpenCommission = value;
                OnPropertyChanged("TotalOpenCommission");
            }
        }

        public decimal TotalCloseOpenCommission
        {
            get { return _totalCloseOpenCommission; }
            private set
            {
                if (value.Equals(_totalCloseOpenCommission)) return;
                _totalCloseOpenCommission = value;
                OnPropertyChanged("TotalCloseOpenCommission");
            }
        }

        public decimal TotalRealisedProfit
        {
            get { return _totalRealisedProfit; }
            private set
            {
                if (value.Equals(_totalRealisedProfit)) return;
                _totalRealisedProfit = value;
                OnPropertyChanged("TotalRealisedProfit");
            }
        }

        public decimal DisplayMultiplier
        {
            get { return _core.Broker.Account.DisplayMultiplier; }
        }

        public bool DisplayAppIdColumn
        {
            get { return FxConstants.DisplayAppIdColumn; }
        }

        public bool DisplayTriggerColumn
        {
            get { return FxConstants.DisplayTriggerColumn; }
        }

        #endregion public properties

        #region commands

        public ICommand QueryTodayCommand
        {
            get { return _queryTodayCommand; }
            private set { _queryTodayCommand = value; }
        }

        public ICommand QueryFiveDaysCommand
        {
            get { return _queryFiveDaysCommand; }
            private set { _queryFiveDaysCommand = value; }
        }

        #endregion commands

        #region helpers

        /// <summary>
        /// Rebuilds Liquidations and all four totals from the broker's current LiquidationsNew. The
        /// items are wrapped in LiquidationViewModel and ordered by SortedClosePositionRef.
        /// </summary>
        private void GetLiquidations()
        {
            Liquidations.Clear();
            // With _balanceHistoryDays = 4, fromDate is four business days before TradeDate. The
            // filter below keeps only items with CloseTime strictly greater than fromDate.
            var fromDate = Util.AddBusinessDays(_core.Broker.TradeDate, -1 * _balanceHistoryDays);
            // Totals restart from zero so that repeated updates do not add to earlier sums; each
            // setter fires its own change notification.
            this.TotalCloseCommission = this.TotalOpenCommission = this.TotalCloseOpenCommission = this.TotalRealisedProfit = 0;
            // The query runs lazily during the foreach, so the filter and order apply to
            // LiquidationsNew as it is at that moment.
            var liqHistory = from liqArray in _core.Broker.LiquidationsNew.Where(liq => liq.CloseTime > fromDate).OrderBy(c => c.SortedClosePositionRef)
                             select new LiquidationViewModel(_core, liqArray);
            foreach (var liq in liqHistory)
            {
                Liquidations.Add(liq);
                TotalCloseCommission += liq.Liquidation.CloseCommission;
                TotalOpenCommission += liq.Liquidation.OpenCommission;
                TotalRealisedProfit += liq.Liquidation.Profit;
            }
            // Set once after the loop, so it equals the final close and open sums. For example,
            // close 1.5 plus open 2.0 gives 3.5.
            TotalCloseOpenCommission = TotalCloseCommission + TotalOpenCommission;
        }

        private void GetTodayLiquidationHistory()
        {
            IsDataLoading = true;
            _balanceHistoryDays = 0;
            RequestLiquidationHistory(_balanceHistoryDays);
        }

        private void GetFiveDaysLiquidationHistory()
        {
            IsDataLoading = true;
            // Four business days back plus the trade date itself gives the five-day range.
            _balanceHistoryDays = 4;
            RequestLiquidationHistory(_balanceHistoryDays);
        }

        /// <summary>
        /// Sends the broker a range ending at TradeDate. With days = 0, from and to are the same
        /// date.
        /// </summary>
        private void RequestLiquidationHistory(int days)
        {
            var to = _core.Broker.TradeDate;
            var from = Util.AddBusinessDays(to, -1 * days);
            _core.Broker.RequestLiquidationsHistory(from, to);
        }

        #endregion helpers

        #region protected

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                // Detaches the broker handler so that later history updates no longer rebuild this
                // view model after it is disposed.
                _core.Broker.LiquidationsHistoryUpdated -= LiquidationHistoryUpdated;
            }
        }

        #endregion protected
    }
}
