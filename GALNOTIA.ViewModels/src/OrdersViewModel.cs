/*
 * Keeps a UI-bound list of order view models that mirrors the broker's open orders, and offers
 * commands to modify, delete or batch-cancel them. The constructor builds the list from the
 * broker's order collection. After that, single order events add, replace or remove one row, while
 * an existing-orders event rebuilds the whole list. Every list change is posted through the view
 * factory's BeginInvokeInUI. Quote events push each quote into every row, and a repeating timer
 * pushes null into every row. Subscriptions and the timer are dropped on any IsVisible change and
 * restored only while visible, followed by a full reload; Dispose removes the subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Timers;
using System.Windows.Input;
using GALNOTIA.Common;
using GALNOTIA.Common.Classes;
using GALNOTIA.Common.Enums;
using GALNOTIA.Common.Log;
using GALNOTIA.IBroker;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.UserSettings;
using GALNOTIA.ViewModelInterfaces;
using GalaSoft.MvvmLight.CommandWpf;
using zaldeMex.Languages;
using zaldeMex.Settings;

namespace GALNOTIA.ViewModels
{
   /// <summary>
   /// Serves both IOrdersViewModel and ITradesViewModel from one set of state, so both interfaces
   /// share the same Orders list and commands.
   /// </summary>
   public class OrdersViewModel : LayoutElementViewModel, IOrdersViewModel, ITradesViewModel
    {
        /// <summary>
        /// Changed by event handlers only inside BeginInvokeInUI callbacks, so bound views see each
        /// change on the UI thread.
        /// </summary>
        private ObservableCollection<IOrderViewModel> orders;
        /// <summary>
        /// Repeats at the PRICE_COLOR_RESET_TIME interval; each tick hands a null quote to every
        /// row.
        /// </summary>
        private Timer colorTimer;
        private IOrderViewModel selectedOrder;

        public ObservableCollection<IOrderViewModel> Orders
        {
            get { return orders; }
            private set { orders = value; }
        }

       /// <summary>
       /// Gets or sets the selected order.
       /// </summary>
       /// <value>The selected order.</value>
       public IOrderViewModel SelectedOrder
       {
           get { return this.selectedOrder; }
           set
           {
               this.selectedOrder = value;
               // Goes through the overridden OnPropertyChanged, which does extra work only for
               // "IsVisible", so selection changes just notify.
               this.OnPropertyChanged("SelectedOrder");
           }
       }

       public System.Windows.Visibility OrderOCOVisibility
       {
           // Collapsed is returned unconditionally, whatever the settings.
           get { return System.Windows.Visibility.Collapsed; }
       }

       public System.Windows.Visibility OrderOCOMultipleContractVisibility
       {
           get
           {
               // Read on every get, and no change notification is raised for this property.
               if (!FxConstants.EnableOrderOCOMultipleContract)
               {
                   return System.Windows.Visibility.Collapsed;
               }
               return System.Windows.Visibility.Visible;
           }
       }

        public ICommand ModifyTradeLimitCommand { get; private set; }
        public ICommand ModifyTradeStopCommand { get; private set; }
        public ICommand ModifyTradeCommand { get; private set; }
        public ICommand DeleteTradeCommand { get; private set; }

        public ICommand BatchCancelCommand { get; private set; }

        public PriceThemeEnum CurrentPriceTheme
        {
            // Read directly from settings each time; the PriceThemeChanged subscription in the
            // constructor makes bindings read it again.
            get { return this.core.Settings.PriceTheme; }
        }

        private readonly ICore core;

        public OrdersViewModel(ICore core)
        {
            this.Name = ViewNamesTitles.POV_Title;
            this.Title = ViewNamesTitles.POV_Title;
            this.TabType = TabType.Orders;

            this.core = core;
            // Forwards any settings theme change as a CurrentPriceTheme notification.
            this.core.Settings.PriceThemeChanged += (sender, args) => OnPropertyChanged("CurrentPriceTheme");
            // Keeps an order when it has no liquidation reference, or when it is an active trade
            // not in Received status; OCO entry legs are always dropped. For example, an active
            // liquidation order in Received status is excluded. Rows are sorted by SortedOrderRef.
            this.Orders = new ObservableCollection<IOrderViewModel>(this.core.Broker.OrdersNew.Where(c => (c.LiquidationRef == "" || (c.IsActiveTrade() && c.Status != OrderStatus.Received)) &&(c.OrderType != TradeType.OrderOCOEntry)).OrderBy(c => c.SortedOrderRef).Select(order => new OrderViewModel(this.core, order)));


            // listen for price updates
            core.DataProvider.NewQuote += dataProvider_NewQuote;

            // listen for order updates
            core.Broker.OrderUpdate += broker_OrderUpdate;

            // This event leads to a full rebuild of Orders rather than a per-row update.
            core.Broker.ExistingOrdersUpdated += broker_ExistingOrdersUpdatedEvent;

            // Each canExecute only checks that an order is selected, so the handlers recheck the
            // order's status themselves.
            this.ModifyTradeCommand = new RelayCommand(
                () =>
                {
                   SelectedOrderModify();
                },
                () => this.SelectedOrder != null);
            this.ModifyTradeLimitCommand = new RelayCommand(
               () =>
               {
                     SelectedOrderModifyLimit();
               },
               () => this.SelectedOrder != null);

            this.ModifyTradeStopCommand = new RelayCommand(
               () =>
               {
                  SelectedOrderModifyStop();
               },
               () => this.SelectedOrder != null);

            this.DeleteTradeCommand = new RelayCommand(
               () =>
               {
                   SelectedOrderDelete();
               },
               () => this.SelectedOrder != null);

            // Has no canExecute, so it is always enabled; the handler does nothing when no checked
            // row qualifies.
            this.BatchCancelCommand = new RelayCommand(() =>

                {
                    CancelSelectedOrders();
                });

            // System.Timers raises Elapsed off the UI thread, which is why the handler posts its
            // work through BeginInvokeInUI.
            this.colorTimer = new Timer();
            colorTimer.AutoReset = true;
            colorTimer.Elapsed += colorTimer_Elapsed;
            colorTimer.Interval = FxConstants.PRICE_COLOR_RESET_TIME;
            colorTimer.Start();
        }

        private void dataProvider_NewQuote(Quote quote)
        {
            // Posted to the UI thread because Orders is bound. Every row gets every quote and
            // decides for itself whether it applies.
            core.ViewFactory.BeginInvokeInUI(() =>
            {
                foreach (var order in Orders)
                {
                    order.UpdateQuote(quote);
                }
            });
        }

        private void colorTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            core.ViewFactory.BeginInvokeInUI(() =>
            {
                
                foreach (var order in Orders)
                {
                    order.UpdateQuote(null);
                }
            });
        }

        private void broker_OrderUpdate(object sender, OrderUpdateEventArgs args)
        {
            core.ViewFactory.BeginInvokeInUI(() =>
            {
                // SingleOrDefault throws if two rows share a ServerOrderRef, so rows must stay
                // unique by that reference; the add branch below runs only when no row matches.
                var existentOrder = this.Orders.SingleOrDefault(vm => vm.Order.ServerOrderRef == args.Order.ServerOrderRef);
                // The same filter as the full listing: OCO entry legs and received liquidation
                // orders are not listed.
                var listed = args.Order.IsActiveTrade() && (args.Order.LiquidationRef == "" || args.Order.Status != OrderStatus.Received) && args.Order.OrderType != TradeType.OrderOCOEntry;
                if (existentOrder == null && listed)
                {
                    this.Orders.Add(new OrderViewModel(this.core, args.Order));
                }
                else
                    if (listed)
                    {
                        // The index is taken before removal so the new view model lands in the
                        // same place. For example, a row at index 3 is removed, disposed and
                        // replaced at index 3, which keeps the on-screen order.
                        var index = Orders.IndexOf(existentOrder);
                        Orders.Remove(existentOrder);
                        existentOrder.Dispose();
                        Orders.Insert(index, new OrderViewModel(this.core, args.Order));
                    }
                    else
                    {
                        // The order is no longer listed, so its row is removed and disposed when
                        // present. When absent, Remove just returns false.
                        Orders.Remove(existentOrder);
                        if (existentOrder != null)
                            existentOrder.Dispose();
                    }

            });
        }

        private void broker_ExistingOrdersUpdatedEvent(object sender, EventArgs args)
        {
            Logger.Debug(Messages.EXISTING_ORDERS_UPDATED);
            // Logs on the calling thread, then moves the rebuild onto the UI thread.
            core.ViewFactory.BeginInvokeInUI(() => { broker_ExistingOrdersUpdated(); });
        }

        private void broker_ExistingOrdersUpdated()
        {
            // broker_ExistingOrdersUpdated is also called directly from OnPropertyChanged, so it
            // posts its own work to the UI thread instead of relying on the caller.
            core.ViewFactory.BeginInvokeInUI(() =>
            {
                // Each row is disposed before Clear, because Clear only detaches the rows from the
                // collection.
                foreach (var o in Orders) o.Dispose();
                Orders.Clear();
                // Uses the same filter as the constructor, but sorts by ServerOrderRef.
                var orderList = core.Broker.OrdersNew
                    .Where(c => (c.LiquidationRef == "" || (c.IsActiveTrade() && c.Status != OrderStatus.Received)) &&(c.OrderType != TradeType.OrderOCOEntry))
                    .OrderBy(c => c.ServerOrderRef).ToList();

                foreach (var order in orderList)
                {
                    Orders.Add(new OrderViewModel(this.core, order));
                }
            });
        }

        private void SelectedOrderModify()
        {
            // Rechecked because the method runs after canExecute, and the selection can change in
            // between.
            if (SelectedOrder == null)
            { return; }

            // Only Received, LIMIT, STOP, PARTIALLY_CANCELLED, PartialDeal, FORCED_TRIGGER and
            // Pending may be modified; any other status returns silently.
            if (SelectedOrder.Order.Status != OrderStatus.Received &&
                SelectedOrder.Order.Status != OrderStatus.LIMIT &&
                SelectedOrder.Order.Status != OrderStatus.STOP &&
                SelectedOrder.Order.Status != OrderStatus.PARTIALLY_CANCELLED &&
                SelectedOrder.Order.Status != OrderStatus.PartialDeal &&
                SelectedOrder.Order.Status != OrderStatus.FORCED_TRIGGER &&
                SelectedOrder.Order.Status != OrderStatus.Pending)
            { return; }

            // Edited on a serialized deep copy, so the dialog cannot change the listed order; the
            // row changes only when a broker update replaces it.
            var order = GlobalHelper.DeepCloneBySerialization(SelectedOrder.Order);
            mFViewModelBase.DisplayView(core, new PlaceModifyTradeViewModel(core, order, closeSuspendedOrders:true));
        }


        private void SelectedOrderModifyLimit()
        {
            if (SelectedOrder == null)
            { return; }

            if (SelectedOrder.Order.Status != OrderStatus.Received &&
                SelectedOrder.Order.Status != OrderStatus.LIMIT &&
                SelectedOrder.Order.Status != OrderStatus.STOP &&
                SelectedOrder.Order.Status != OrderStatus.PARTIALLY_CANCELLED &&
                SelectedOrder.Order.Status != OrderStatus.PartialDeal &&
                SelectedOrder.Order.Status != OrderStatus.FORCED_TRIGGER &&
                SelectedOrder.Order.Status != OrderStatus.Pending)
            { return; }

            // Orders with a liquidation reference cannot get a limit modification, while the plain
            // modify command has no such check.
            if (SelectedOrder.Order.LiquidationRef != "")
            { return; }

            var order = GlobalHelper.DeepCloneBySerialization(SelectedOrder.Order);
            var vm = new PlaceModifyTradeViewModel(core, order, closeSuspendedOrders: true);
            // Set before DisplayView so the dialog opens with the limit part applied.
            vm.IsLimitOrderApplied = true;
            mFViewModelBase.DisplayView(core, vm);
        }

        private void SelectedOrderModifyStop()
        {
            if (SelectedOrder == null)
            { return; }

            if (SelectedOrder.Order.Status != OrderStatus.Received &&
                SelectedOrder.Order.Status != OrderStatus.LIMIT &&
                SelectedOrder.Order.Status != OrderStatus.STOP &&
                SelectedOrder.Order.Status != OrderStatus.PARTIALLY_CANCELLED &&
                SelectedOrder.Order.Status != OrderStatus.PartialDeal &&
                SelectedOrder.Order.Status != OrderStatus.FORCED_TRIGGER &&
                SelectedOrder.Order.Status != OrderStatus.Pending)
            { return; }

            // The same liquidation-reference rule as the limit command applies here.
            if (SelectedOrder.Order.LiquidationRef != "")
            { return; }

            var order = GlobalHelper.DeepCloneBySerialization(SelectedOrder.Order);
            var vm = new PlaceModifyTradeViewModel(core, order, closeSuspendedOrders: true);
            // Set before DisplayView so the dialog opens with the stop part applied.
            vm.IsStopOrderApplied = true;
            mFViewModelBase.DisplayView(core, vm);
        }

        private void SelectedOrderDelete()
        {
            string orderReference = string.Empty;

            if (SelectedOrder == null)
            { return; }

            // Deletion allows fewer statuses than modification, because LIMIT and STOP are not
            // accepted here.
            if (SelectedOrder.Order.Status != OrderStatus.Received &&
                SelectedOrder.Order.Status != OrderStatus.PARTIALLY_CANCELLED &&
                SelectedOrder.Order.Status != OrderStatus.PartialDeal &&
                SelectedOrder.Order.Status != OrderStatus.FORCED_TRIGGER &&
                SelectedOrder.Order.Status != OrderStatus.Pending)
            { return; }

            // Captured before the dialog opens, so a selection change during confirmation does not
            // change which order is deleted.
            orderReference = SelectedOrder.Order.ServerOrderRef;

            using (var confirmationVY = new ConfirmationDialogViewModel(Messages.CONFIRMATION_DIALOG_TITLE, string.Format(Messages.DELETE_ORDER_CONFIRMATION_MESSAGE_FORMAT, orderReference), true))
            {
                // Blocks until the dialog closes; only an explicit true deletes, so both false and
                // null cancel.
                var result = mFViewModelBase.DisplayViewAndWait(core, confirmationVY);
                if (result == true)
                {
                    core.Broker.DeleteOrder(orderReference);
                }
            }

        }

        private void CancelSelectedOrders()
        {
            // Takes only checked rows whose status is in the same deletable set as single delete.
            List<string> selectedOrderReferences = Orders.Where(item => item.IsChecked &&
                    (item.Order.Status == OrderStatus.Received ||
                    item.Order.Status == OrderStatus.PARTIALLY_CANCELLED ||
                    item.Order.Status == OrderStatus.PartialDeal ||
                    item.Order.Status == OrderStatus.FORCED_TRIGGER ||
                    item.Order.Status == OrderStatus.Pending))
                .Select(item => item.Order.ServerOrderRef).ToList();

            // Joined with commas for the confirmation text. An empty string means nothing
            // qualified, so no dialog is shown.
            string orderReferences = string.Join(",",selectedOrderReferences.ToArray());
            if (orderReferences != "")
            {
                using (var confirmationVY = new ConfirmationDialogViewModel(Messages.CONFIRMATION_DIALOG_TITLE, string.Format(Messages.DELETE_ORDER_CONFIRMATION_MESSAGE_FORMAT, orderReferences), true))
                {
                    var result = mFViewModelBase.DisplayViewAndWait(core, confirmationVY);
                    if (result == true)
                   {
                       // Sends one DeleteOrder per reference; the rows leave the list only when
                       // the later broker updates are handled.
                       foreach (var orderRef in selectedOrderReferences)
                       {
                           core.Broker.DeleteOrder(orderRef);
                       }
                   }
                }
            }
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);

            // Every IsVisible change first unsubscribes and stops the timer, so subscribing again
            // while visible never doubles the handlers. A hidden view receives no updates.
            if (propertyName == "IsVisible")
            {
                core.DataProvider.NewQuote -= dataProvider_NewQuote;
                core.Broker.OrderUpdate -= broker_OrderUpdate;
                core.Broker.ExistingOrdersUpdated -= broker_ExistingOrdersUpdatedEvent;


                colorTimer.Stop();
                if (IsVisible)
                {
                    core.DataProvider.NewQuote += dataProvider_NewQuote;
                    core.Broker.OrderUpdate += broker_OrderUpdate;
                    core.Broker.ExistingOrdersUpdated += broker_ExistingOrdersUpdatedEvent;
                    colorTimer.Start();
                    // Rebuilds the list so changes missed while hidden appear once the view is
                    // visible again.
                    broker_ExistingOrdersUpdated();
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                // Removes the provider and broker subscriptions, so those sources stop calling
                // this instance's handlers after disposal.
                core.DataProvider.NewQuote -= dataProvider_NewQuote;
                core.Broker.OrderUpdate -= broker_OrderUpdate;
                core.Broker.ExistingOrdersUpdated -= broker_ExistingOrdersUpdatedEvent;

            }
        }
    }
}
