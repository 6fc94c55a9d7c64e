/*
 * Shows the broker's executed orders in a tab, for either the trade date alone or a
 * five-business-day window. QueryToday and Query5Days store a day count and ask the broker for
 * that range. When ExecutedOrdersResultReady fires, a rebuild of Orders is queued through
 * BeginInvokeInUI. The rebuild filters ExecutedOrdersNew by deal time using the stored count,
 * which must be set before each request. Event subscriptions made in the constructor are removed
 * in Dispose.
 */
using System;
using System.Linq;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GALNOTIA.Common;
using GALNOTIA.Common.Classes;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.IBroker;
using GALNOTIA.ViewModelInterfaces;
using zaldeMex.Languages;

namespace GALNOTIA.ViewModels
{
    public class ExecutedOrdersViewModel : LayoutElementViewModel, IExecutedOrdersViewModel
    {
        private readonly ICore _core;
        /// <summary>
        /// Business-day lookback used both for the broker request and for filtering its cached
        /// results: 0 for today, 4 for five days.
        /// </summary>
        private int _howManyDaysExecutedOrders;
        public System.Windows.Input.ICommand QueryTodayCommand { get; private set; }
        public System.Windows.Input.ICommand QueryFiveDaysCommand { get; private set; }

        public ExecutedOrdersViewModel(ICore core)
        {

            
            Name = ViewNamesTitles.EOV_Title;
            Title = ViewNamesTitles.EOV_Title;
            TabType = TabType.ExecutedOrders;
            _core = core;
            _core.Settings.PriceThemeChanged += OnPriceThemeChanged;
            _howManyDaysExecutedOrders = 0;
            // Created before the first UpdateOrdersCollection call, which iterates this
            // collection.
            Orders = new System.Collections.ObjectModel.ObservableCollection<IOrderViewModel>();
            core.Broker.ExecutedOrdersResultReady += BrokerOnExecutedOrdersResultReady;
            // The first fill uses a day count of 0 and whatever executed orders the broker already
            // has.
            UpdateOrdersCollection();
            QueryTodayCommand = new RelayCommand(QueryToday);
            QueryFiveDaysCommand = new RelayCommand(Query5Days);
        }

        /// <summary>
        /// Returns immediately after the request, and Orders is rebuilt later from the result
        /// event. For example, with a day count of 4 the request spans four business days before
        /// TradeDate up to TradeDate.
        /// </summary>
        private void QueryOrders(int days)
        {
            var tradeDate = _core.Broker.TradeDate;
            var fromDate = Util.AddBusinessDays(tradeDate, -1 * days);
            _core.Broker.RequestExecutedOrderHistory(fromDate, tradeDate);
        }

        private void UpdateOrdersCollection()
        {
            // The old view models were created by the previous rebuild, so they are disposed here
            // before being cleared.
            foreach (var o in Orders) o.Dispose();
            Orders.Clear();
            
            var fromDate = Util.AddBusinessDays(_core.Broker.TradeDate, -1 * _howManyDaysExecutedOrders);
            // Keeps orders whose DealTime is on or after fromDate and whose LiquidationRef is
            // empty, sorted by SortedOrderRef. A new OrderViewModel wraps each one during
            // enumeration.
            var dataPresenter =  _core.Broker.ExecutedOrdersNew.Where(o => (o.DealTime >= fromDate) && (o.LiquidationRef == ""))
                .OrderBy(c => c.SortedOrderRef).Select(c => new OrderViewModel(_core, c));
            foreach (var vm in dataPresenter)
            {
                Orders.Add(vm);
            }
        }

        private void BrokerOnExecutedOrdersResultReady(object sender, EventArgs eventArgs)
        {            
            // The rebuild is marshalled via the view factory, not run on the raising thread.
            _core.ViewFactory.BeginInvokeInUI(UpdateOrdersCollection);
        }

        private void Query5Days()
        {
            // Assigned before QueryOrders so the rebuild triggered by this request filters with
            // the same window.
            _howManyDaysExecutedOrders = 4;
            QueryOrders(_howManyDaysExecutedOrders);
        }

        private void QueryToday() 
        {
            _howManyDaysExecutedOrders = 0;
            QueryOrders(_howManyDaysExecutedOrders);          
        }

        #region IExecutedOrdersViewModel Members

        public System.Collections.ObjectModel.ObservableCollection<IOrderViewModel> Orders
        {
            get;
            private set;
        }

        private IOrderViewModel _selectedOrder;
        public IOrderViewModel SelectedOrder
        {
            get
            {
                return _selectedOrder;
            }
            set
            {
                _selectedOrder = value;
            }
        }

        public GALNOTIA.UserSettings.PriceThemeEnum CurrentPriceTheme
        {
            get { return _core.Settings.PriceTheme; }
        }

        #endregion

        public System.Windows.Input.ICommand ModifyTradeCommand { get; private set; }
        public System.Windows.Input.ICommand DeleteTradeCommand { get; private set; }
        public System.Windows.Input.ICommand CloseOrderCommand { get; private set; }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Without these removals, the broker and settings would keep invoking handlers on
                // a disposed view model.
                _core.Broker.ExecutedOrdersResultReady -= BrokerOnExecutedOrdersResultReady;
                _core.Settings.PriceThemeChanged -= OnPriceThemeChanged;
            }
            base.Dispose(disposing);
        }

        private void OnPriceThemeChanged(object sender, GALNOTIA.Common.EventArgs<GALNOTIA.UserSettings.PriceThemeEnum> e)
        {
            // Tells bindings to re-read CurrentPriceTheme, which has no backing field.
            OnPropertyChanged("CurrentPriceTheme");
        }
    }
}
