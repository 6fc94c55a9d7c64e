/*
 * Shows the broker's cancelled orders in a tab, for either the trade date alone or a
 * five-business-day window. The query commands store a day count and ask the broker for that date
 * range; the broker later raises CancelledOrdersResultReady, and the handler queues a rebuild of
 * Orders through the view factory's BeginInvokeInUI. The rebuild reads the broker's
 * CancelledOrdersNew list and filters it with the same stored day count, so the count must be set
 * before each request. The constructor subscribes to broker and settings events, and Dispose
 * removes those subscriptions.
 */
using System;
using System.Linq;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GALNOTIA.Common;
using GALNOTIA.Common.Classes;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.ViewModelInterfaces;
using zaldeMex.Languages;

namespace GALNOTIA.ViewModels
{
    public class CancelledOrdersViewModel : LayoutElementViewModel, ICancelledOrdersViewModel
    {
        private readonly ICore _core;
        /// <summary>
        /// Business-day lookback shared by the request range and the local filter: 0 for today, 4
        /// for the five-day view.
        /// </summary>
        private int _howManyDaysCanceledOrders;
        public System.Windows.Input.ICommand QueryTodayCommand { get; private set; }
        public System.Windows.Input.ICommand QueryFiveDaysCommand { get; private set; }

        public CancelledOrdersViewModel(ICore core)
        {
            
            Name = ViewNamesTitles.COV_Title;
            Title = ViewNamesTitles.COV_Title;
            TabType = TabType.CancelledOrders;
            _core = core;
            // Subscribed here and removed in Dispose, so the settings object stops calling back
            // after disposal.
            _core.Settings.PriceThemeChanged += OnPriceThemeChanged;
            _howManyDaysCanceledOrders = 0;
            // Orders must exist before UpdateOrdersCollection runs, because the rebuild first
            // iterates and clears it.
            Orders = new System.Collections.ObjectModel.ObservableCollection<IOrderViewModel>();
            core.Broker.CancelledOrdersResultReady += BrokerOnCancelledOrdersResultReady;
            // The initial fill uses a day count of 0, so it shows only what the broker already
            // holds from the trade date on.
            UpdateOrdersCollection();
            QueryTodayCommand = new RelayCommand(GetTodayOrders);
            QueryFiveDaysCommand = new RelayCommand(Get5DayOrders);
        }

        /// <summary>
        /// Only sends the request and never touches Orders. The list changes when the broker raises
        /// CancelledOrdersResultReady.
        /// </summary>
        private void QueryOrders(int days)
        {
            var tradeDate = _core.Broker.TradeDate;
            var fromDate = Util.AddBusinessDays(tradeDate, -1 * days);
            _core.Broker.RequestCancelledOrderHistory(fromDate, tradeDate);
        }

        private void UpdateOrdersCollection()
        {
            // Each OrderViewModel in the list was created by this rebuild, so it is disposed here
            // before the list drops it.
            foreach (var o in Orders) o.Dispose();
            Orders.Clear();
            var fromDate = Util.AddBusinessDays(_core.Broker.TradeDate, -1 * _howManyDaysCanceledOrders);
            // For example, with a day count of 4, fromDate is four business days before TradeDate.
            // Only entries cancelled on or after that date, with an empty LiquidationRef, are
            // kept, ordered by SortedOrderRef.
            var dataPresenter = _core.Broker.CancelledOrdersNew.Where(o => (o.CancellationDate >= fromDate) && (o.LiquidationRef == ""))
                .OrderBy(c => c.SortedOrderRef).Select(c => new OrderViewModel(_core, c));
            // The query is lazy, so this loop creates each OrderViewModel once, as it is added.
            foreach (var vm in dataPresenter)
            {
                Orders.Add(vm);
            }

        }

        private void BrokerOnCancelledOrdersResultReady(object sender, EventArgs eventArgs)
        {          
            // The rebuild is queued through BeginInvokeInUI rather than run on the thread that
            // raised the event.
            _core.ViewFactory.BeginInvokeInUI(UpdateOrdersCollection);
        }

        private void Get5DayOrders()
        {
            // Set before the request so the filter used when the result arrives matches the
            // requested range.
            _howManyDaysCanceledOrders = 4;
            QueryOrders(_howManyDaysCanceledOrders);
        }

        private void GetTodayOrders() 
        {
            _howManyDaysCanceledOrders = 0;
            QueryOrders(_howManyDaysCanceledOrders);
        }

        #region ICancelledOrdersViewModel Members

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
                _core.Broker.CancelledOrdersResultReady -= BrokerOnCancelledOrdersResultReady;
                _core.Settings.PriceThemeChanged -= OnPriceThemeChanged;
            }
            base.Dispose(disposing);
        }

        private void OnPriceThemeChanged(object sender, GALNOTIA.Common.EventArgs<GALNOTIA.UserSettings.PriceThemeEnum> e)
        {
            // CurrentPriceTheme reads straight from settings, so only a change notification is
            // needed.
            OnPropertyChanged("CurrentPriceTheme");
        }
    }
}
