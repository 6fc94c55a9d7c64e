/*
 * Presents the broker's open positions as a list of position view models, each carrying its stop
 * and limit liquidation orders, and keeps the account totals for profit, commission and used
 * margin in step with the broker. Broker events for positions, orders and account changes, and
 * quotes from the data provider, drive the refreshes. List rebuilds and quote pushes are queued
 * onto the UI thread through the view factory. A repeating timer separately pushes a null quote to
 * every row. The commands clone the selected position and open a single-liquidation view, passing
 * stop and limit references where they are known.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Timers;
using GALNOTIA.Common.Classes;
using GALNOTIA.Common.Enums;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.ViewModelInterfaces;
using GalaSoft.MvvmLight.CommandWpf;
using zaldeMex.Settings;
using GALNOTIA.UserSettings;
using GALNOTIA.Common;
using GALNOTIA.MVVM;
using zaldeMex.Languages;
using GALNOTIA.IBroker;
namespace GALNOTIA.ViewModels
{
    public class OpenPositionsViewModel : LayoutElementViewModel, IOpenPositionsViewModel
    {
        /// <summary>
        /// One stop and one limit liquidation order shown side by side for a position. Either side
        /// may be a placeholder made when its partner order is absent, so the stop list and the
        /// limit list built from these pairs line up by index.
        /// </summary>
        public class LiquidationPair
        {
            public PositionLiquidationOrder Limit;
            public PositionLiquidationOrder Stop;
        }

        private readonly ICore m_core;
        /// <summary>
        /// A System.Timers.Timer raises Elapsed on a thread-pool thread, which is why OnTimedEvent
        /// queues its loop onto the UI thread.
        /// </summary>
        private Timer priceDisplayColorTimer;

        public ObservableCollection<IPositionViewModel> Positions { get; private set;  }

        private IPositionViewModel m_selectedPosition;
        /// <summary>
        /// The setter raises no change notification. The command can-execute predicates read this
        /// property directly whenever they are evaluated.
        /// </summary>
        public IPositionViewModel SelectedPosition
        {
            get { return m_selectedPosition; }
            set
            {
                  m_selectedPosition = value;
            }
        }

        private decimal m_totalProfit;
        public decimal TotalProfit
        {
            get { return m_totalProfit; }
            private set
            {
                // Skipping equal values keeps repeated account updates that carry the same figures
                // from raising notifications.
                if (value.Equals(m_totalProfit)) return;
                m_totalProfit = value;
                OnPropertyChanged(Constants.TotalProfitPropertyName);
            }
        }

        private decimal m_totalCommission;
        public decimal TotalCommission
        {
            get { return m_totalCommission; }
            private set
            {
                if (value.Equals(m_totalCommission)) return;
                m_totalCommission = value;
                OnPropertyChanged(Constants.TotalCommissionPropertyName);
            }
        }

        private decimal m_totalUsedMargin;
        public decimal TotalUsedMargin
        {
            get { return m_totalUsedMargin; }
            private set
            {
                if (value.Equals(m_totalUsedMargin)) return;
                m_totalUsedMargin = value;
                OnPropertyChanged(Constants.TotalUsedMarginPropertyName);
            }
        }

        /// <summary>
        /// Read live from the broker account on every get, with no notification of its own.
        /// </summary>
        public decimal DisplayMultiplier 
        {
            get { return m_core.Broker.Account.DisplayMultiplier; }
        }

        public PriceThemeEnum CurrentPriceTheme
        {
            get { return m_core.Settings.PriceTheme; }
        }

        public bool DisplayAppIdColumn
        {
            get { return FxConstants.DisplayAppIdColumn; }
        }

         public bool DisplayTriggerColumn
        {
            get { return FxConstants.DisplayTriggerColumn; }
        }

         public bool DayendResetPL
         {
             get { return FxConstants.DayendResetPL; }
         }

         private DataGridCellInfo m_cellInfo;
	     /// <summary>
	     /// Holds the grid's current cell. LiquidatePosition reads its column to decide whether a
	     /// click should open liquidation.
	     /// </summary>
	     public DataGridCellInfo CellInfo
	     {
             get { return m_cellInfo; }
             set { m_cellInfo = value; }
	     }

        public ICommand LiquidatePositionCommand { get; private set; }
        public ICommand ModifyLiquidationStopOrderCommand { get; private set; }
        public ICommand ModifyLiquidationLimitOrderCommand { get; private set; }
        public ICommand ModifyLiquidationStopOrderWithRefCommand { get; private set; }
        public ICommand ModifyLiquidationLimitOrderWithRefCommand { get; private set; }
        public ICommand AddLiquidationStopOrderCommand { get; private set; }
        public ICommand AddLiquidationStopOrderWithLimitRefCommand { get; private set; }
        public ICommand AddLiquidationLimitOrderCommand { get; private set; }
        public ICommand AddLiquidationLimitOrderWithStopRefCommand { get; private set; }

        public OpenPositionsViewModel(ICore core)
        {
            Name = ViewNamesTitles.OPV_Title;
            Title = ViewNamesTitles.OPV_Title;
     		TabType = TabType.OpenPositions;
            
            m_core = core;
            // CurrentPriceTheme has no backing field and reads settings on each get, so a theme
            // change is forwarded as a property change to make bindings re-read it.
            m_core.Settings.PriceThemeChanged += (sender, e) => OnPropertyChanged("CurrentPriceTheme");

            Positions = new ObservableCollection<IPositionViewModel>();
            m_core.DataProvider.NewQuote += OnNewQuote;
            m_core.Broker.OpenPositionsUpdated += OnOpenPositionsUpdated;
            // Order updates go to the same handler as position updates because each row embeds its
            // liquidation orders, so any order change needs a full rebuild of the list.
            m_core.Broker.ExistingOrdersUpdated += OnOpenPositionsUpdated;
            m_core.Broker.AccountUpdate += ConfigureAccountDetails;

            // Queues the list rebuild on the UI thread and fills the account totals at once.
            ConfigureOpenPositions();

            TotalProfit = m_core.Broker.AccountInfo.Profit;

            // Both predicates ignore their argument and only require a selection. They are typed
            // separately to match the generic RelayCommand parameter types they are used with.
            Func<IPositionLiquidationOrder, bool> canExecuteEditOrderCommand = (o) => SelectedPosition != null;
            Func<string, bool> canExecuteEditOrderWithRefCommand = (o) => SelectedPosition != null;

            LiquidatePositionCommand = new RelayCommand(LiquidatePosition, () => SelectedPosition != null);
            ModifyLiquidationStopOrderCommand = new RelayCommand(ModifyLiquidationStopOrder, () => SelectedPosition != null);
            ModifyLiquidationLimitOrderCommand = new RelayCommand(ModifyLiquidationLimitOrder, () => SelectedPosition != null);

            // These commands receive the clicked liquidation order as their parameter.
            ModifyLiquidationStopOrderWithRefCommand = new RelayCommand<IPositionLiquidationOrder>(ModifyLiquidationStopOrderWithRef, canExecuteEditOrderCommand);
            ModifyLiquidationLimitOrderWithRefCommand = new RelayCommand<IPositionLiquidationOrder>(ModifyLiquidationLimitOrderWithRef, canExecuteEditOrderCommand);

            AddLiquidationStopOrderCommand = new RelayCommand(AddLiquidationStopOrder, () => SelectedPosition != null);
            // The string parameter is the reference of the partner order. An empty value is turned
            // into null by the handler.
            AddLiquidationStopOrderWithLimitRefCommand = new RelayCommand<string>(AddLiquidationStopOrderWithLimitRef, canExecuteEditOrderWithRefCommand);
            AddLiquidationLimitOrderCommand = new RelayCommand(AddLiquidationLimitOrder, () => SelectedPosition != null);
            AddLiquidationLimitOrderWithStopRefCommand = new RelayCommand<string>(AddLiquidationLimitOrderWithStopRef, canExecuteEditOrderWithRefCommand);

            // The timer fires repeatedly every PRICE_COLOR_RESET_TIME milliseconds for the life of
            // the view, while it is visible.
            priceDisplayColorTimer = new Timer();
            priceDisplayColorTimer.AutoReset = true;
            priceDisplayColorTimer.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            priceDisplayColorTimer.Interval = FxConstants.PRICE_COLOR_RESET_TIME;
            priceDisplayColorTimer.Start();

        }

        /// <summary>
        /// Every quote is handed to every row. The foreach cast relies on RefreshPositionsList
        /// filling Positions only with PositionViewModel instances.
        /// </summary>
        void OnNewQuote(Quote quote)
        {
            m_core.ViewFactory.BeginInvokeInUI(() =>
            {
                foreach (PositionViewModel p in Positions)
                {
                    p.UpdateQuote(quote);
                }
            });
        }

        /// <summary>
        /// Runs off the UI thread, so the loop is queued there, on the same thread that modifies
        /// Positions.
        /// </summary>
        void OnTimedEvent(object sender, ElapsedEventArgs e)
        {
            m_core.ViewFactory.BeginInvokeInUI(() =>
            {
                foreach (PositionViewModel p in Positions)
                {
                    p.UpdateQuote(null);
                }
            });
        }

        /// <summary>
        /// Base notification goes out first; the subscription handling below reacts only to
        /// IsVisible.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            // Any change to IsVisible unsubscribes every feed and stops the timer. When the view
            // becomes visible again, the feeds and timer are restored and the data refreshed.
            if (propertyName == "IsVisible")
            {
                m_core.DataProvider.NewQuote -= OnNewQuote;
                m_core.Broker.OpenPositionsUpdated -= OnOpenPositionsUpdated;
                m_core.Broker.ExistingOrdersUpdated -= OnOpenPositionsUpdated;
                m_core.Broker.AccountUpdate -= ConfigureAccountDetails;
                priceDisplayColorTimer.Stop();
                // Removing the handlers first and adding them again only when visible keeps
                // exactly one subscription each. For example, IsVisible set to true twice in a row
                // still leaves a single OnNewQuote handler and one running timer.
                if (IsVisible)
                {
                    m_core.DataProvider.NewQuote += OnNewQuote;
                    m_core.Broker.OpenPositionsUpdated += OnOpenPositionsUpdated;
                    m_core.Broker.ExistingOrdersUpdated += OnOpenPositionsUpdated;
                    m_core.Broker.AccountUpdate += ConfigureAccountDetails;
                    priceDisplayColorTimer.Start();
                    ConfigureOpenPositions();
                }
            }
        }

        /// <summary>
        /// Copies a snapshot of the broker's account figures into the three totals. The sender and
        /// args are unused, so it is also called directly with nulls. The call is not marshalled,
        /// so the notifications are raised on whatever thread invoked it.
        /// </summary>
        private void ConfigureAccountDetails(object sender, EventArgs e)
        {
            AccountInfo accountInfo = m_core.Broker.AccountInfo;
            TotalProfit = accountInfo.Profit;
            TotalCommission = accountInfo.Commission;
            TotalUsedMargin = accountInfo.UsedMargin;
        }

        private void OnOpenPositionsUpdated(object sender, EventArgs e)
        {
            // Queues ConfigureOpenPositions, which queues RefreshPositionsList again. The totals
            // are therefore updated in the first UI dispatch, and the rebuild follows in a second
            // one.
            m_core.ViewFactory.BeginInvokeInUI(ConfigureOpenPositions);
        }

        private void ConfigureOpenPositions()
        {
            m_core.ViewFactory.BeginInvokeInUI(RefreshPositionsList);
            ConfigureAccountDetails(null, null);
        }

        /// <summary>
        /// LiquidationRef is split on '|', and the first segment is the position reference only
        /// when there are at least two segments. For example, "A|B" gives "A", while "A" alone,
        /// null or empty gives "".
        /// </summary>
        private static string GetLiquidationPositionRef(Order order)
        {
            string positionRef = "";
            if (!string.IsNullOrEmpty(order.LiquidationRef))
            {
                string[] parts = order.LiquidationRef.Split('|');
                if (parts.Length > 1)
                    positionRef = parts[0];
            }
            return positionRef;
        }

        private void RefreshPositionsList()
        {
            // The list is rebuilt from scratch on every refresh, not patched in place.
            Positions.Clear();
            // A lazy query over the positions, sorted by SortedPositionRef. It runs only when the
            // foreach below enumerates it, building one PositionViewModel per position.
            IEnumerable<PositionViewModel> positions =
                           m_core.Broker.OpenPositionsNew.OrderBy(c => c.SortedPositionRef).
                           Select(c =>
                               {
                                   Instrument instrument = m_core.DataProvider.GetInstrumentBySymbol(c.Symbol);
                                   // Format strings for string.Format: the price pattern comes
                                   // from the instrument's digits and the lot pattern from its
                                   // incremental trade lot.
                                   string priceFormatString = "{0:" + GlobalHelper.GetQuoteFormat(instrument.Digits) + "}";
                                   string lotFormatString = "{0:" + Util.GetUpDownStringFormatForValue(instrument.IncrementalTradeLot) + "}";
                                   // Active, uncancelled, positive-priced stop orders that use the
                                   // stop-limit liquidation method and belong to this position.
                                   // Each is paired with the limit order whose ServerOrderRef
                                   // equals the stop's OCORef. When none matches, a placeholder
                                   // limit is made whose OCORef holds the stop's own reference, so
                                   // a new limit can be linked to that stop.
                                   var orders1 = m_core.Broker.OrdersNew.Where(c1 => c1.Price > 0).
                                           Where(o => (o.IsActiveTrade() && o.Status != OrderStatus.Cancelled && o.OrderType == TradeType.Stop
                                               && o.LiquidationMethod == Constants.FX_LIQUIDATION_METHOD_STOP_LIMIT
                                               && GetLiquidationPositionRef(o) == c.ServerPositionRef)).
                                               Select(o =>
                                               {
                                                   Order order = m_core.Broker.OrdersNew.Where(c1 => c1.Price > 0).FirstOrDefault(o1 => o1.ServerOrderRef == o.OCORef && o1.IsActiveTrade() && o1.Status != OrderStatus.Cancelled && o1.OrderType == TradeType.Limit && o1.LiquidationMethod == Constants.FX_LIQUIDATION_METHOD_STOP_LIMIT);
                                                   return new LiquidationPair { Limit = new PositionLiquidationOrder { Price = order != null ? string.Format(priceFormatString, order.Price) : "", LotSize = order != null ? string.Format(lotFormatString, order.RequestedLot) : "", OrderRef = order != null ? order.ServerOrderRef : "", OCORef = order != null ? order.OCORef : o.ServerOrderRef, IsPlaceHolder = order == null, PlaceHolderVisibility = (order == null) ? Visibility.Visible : Visibility.Collapsed, OrderVisibility = order != null ? Visibility.Visible : Visibility.Collapsed }, Stop = new PositionLiquidationOrder { Price = string.Format(priceFormatString, o.Price), LotSize = string.Format(lotFormatString, o.RequestedLot), OrderRef = o.ServerOrderRef, OCORef = o.OCORef, IsPlaceHolder = false, PlaceHolderVisibility = Visibility.Collapsed, OrderVisibility = Visibility.Visible } };
                                               }
                                           );
                                   // Limit orders of the same position that were not already
                                   // paired above. Each gets a placeholder stop whose OCORef is
                                   // the limit's reference. Because orders1 is lazy, the Any check
                                   // re-runs that query, inner lookup included, for each candidate
                                   // limit.
                                   var orders2 = m_core.Broker.OrdersNew.Where(c1 => c1.Price > 0).Where(o => (o.IsActiveTrade()
                                       && o.Status != OrderStatus.Cancelled
                                       && o.OrderType == TradeType.Limit
                                       && o.LiquidationMethod == Constants.FX_LIQUIDATION_METHOD_STOP_LIMIT
                                       && GetLiquidationPositionRef(o) == c.ServerPositionRef
                                       && !orders1.Any(c1=> c1.Limit.OrderRef == o.ServerOrderRef)))
                                                   .Select(o =>
                                                   {
                                                       return new LiquidationPair { Limit = new PositionLiquidationOrder { Price = string.Format(priceFormatString, o.Price), LotSize = string.Format(lotFormatString, o.RequestedLot), OrderRef = o.ServerOrderRef, IsPlaceHolder = false, PlaceHolderVisibility = Visibility.Collapsed, OrderVisibility = Visibility.Visible }, Stop = new PositionLiquidationOrder { Price = "", LotSize = "", OrderRef = "", OCORef = o.ServerOrderRef, IsPlaceHolder = true, PlaceHolderVisibility = Visibility.Visible, OrderVisibility = Visibility.Collapsed } };
                                                   }
                                               );
                                   // Stops and limits are collected in the same order, orders1
                                   // first and then orders2, so index i in both lists refers to
                                   // one pair. The WithRef modify methods rely on this alignment.
                                   // Each enumeration builds new objects, so only order and
                                   // references carry over, not object identity.
                                   List<PositionLiquidationOrder> orders = new List<PositionLiquidationOrder>(orders1.Select(c1 => c1.Stop));
                                   orders.AddRange(orders2.Select(c1 => c1.Stop));
                                   List<PositionLiquidationOrder> orders11 = new List<PositionLiquidationOrder>(orders1.Select(c1 => c1.Limit));
                                   orders11.AddRange(orders2.Select(c1 => c1.Limit));
                                   return new PositionViewModel(m_core, c, orders, orders11);
                               }
                           );

           
            foreach (PositionViewModel p in positions)
            {
                Positions.Add(p);

                // Seeds each new row with the latest cached quote so it does not wait for the next
                // tick. The quote is null when none has arrived yet.
                Quote latestQuote = m_core.DataProvider.GetQuote(p.Instrument.Symbol);
                if (latestQuote != null)
                {
                    p.UpdateQuote(latestQuote);
                }
            }
            
        }

        private void LiquidatePosition()
        {
            if (SelectedPosition == null || CellInfo.Column == null)
                return;

            // Clicks on columns whose display index is above 10 open nothing. Which columns those
            // are is decided by the view's layout.
            if (CellInfo.Column.DisplayIndex > 10)
                return;
            
            // A deep clone by serialization lets the dialog edit the position without changing the
            // object shown in the row.
            Position clonedPosition = GlobalHelper.DeepCloneBySerialization(SelectedPosition.Position);
            // True is passed here only. Across the callers below, the fourth argument carries a
            // stop order reference and the fifth a limit order reference.
            mFViewModelBase.DisplayView(m_core, new SingleLiquidationViewModel(m_core, clonedPosition, true, null,null));
        }

        private void AddLiquidationStopOrder()
        {
            // Has no null check of its own and relies on the command's can-execute predicate for a
            // selection.
            Position clonedPosition = GlobalHelper.DeepCloneBySerialization(SelectedPosition.Position);
            var vm = new SingleLiquidationViewModel(m_core, clonedPosition, false, null, null);
            vm.IsStopOrderApplied = true;
            // The close lot defaults to the whole position's lot.
            vm.CloseLotStop = clonedPosition.Lot;
            mFViewModelBase.DisplayView(m_core, vm);
        }

        private void AddLiquidationStopOrderWithLimitRef(string params1)
        {
            if (SelectedPosition == null)
                return;

            Position clonedPosition = GlobalHelper.DeepCloneBySerialization(SelectedPosition.Position);
            // The parameter goes in as the limit reference, so the new stop is tied to that limit.
            // An empty value becomes null, meaning no link.
            var vm = new SingleLiquidationViewModel(m_core, clonedPosition, false, null, !string.IsNullOrEmpty(params1) ? params1 : null);
            vm.IsStopOrderApplied = true;
            vm.CloseLotStop = clonedPosition.Lot;
            mFViewModelBase.DisplayView(m_core, vm);
        }

        private void AddLiquidationLimitOrder()
        {
            Position clonedPosition = GlobalHelper.DeepCloneBySerialization(SelectedPosition.Position);
            var vm = new SingleLiquidationViewModel(m_core, clonedPosition, false, null, null);
            vm.IsLimitOrderApplied = true;
            vm.CloseLotLimit = clonedPosition.Lot;
            mFViewModelBase.DisplayView(m_core, vm);
        }

        private void AddLiquidationLimitOrderWithStopRef(string params1)
        {
            Position clonedPosition = GlobalHelper.DeepCloneBySerialization(SelectedPosition.Position);
            // Here the parameter is the stop reference, linking the new limit to an existing stop.
            var vm = new SingleLiquidationViewModel(m_core, clonedPosition, false,  !string.IsNullOrEmpty(params1) ? params1 : null, null);
            vm.IsLimitOrderApplied = true;
            vm.CloseLotLimit = clonedPosition.Lot;
            mFViewModelBase.DisplayView(m_core, vm);
        }

        private void ModifyLiquidationStopOrder()
        {
            if (SelectedPosition == null)
                return;

            // Same as the add path for stops, apart from the explicit null check.
            Position clonedPosition = GlobalHelper.DeepCloneBySerialization(SelectedPosition.Position);
            var vm = new SingleLiquidationViewModel(m_core, clonedPosition, false, null, null);
            vm.IsStopOrderApplied = true;
            vm.CloseLotStop = clonedPosition.Lot;
            mFViewModelBase.DisplayView(m_core, vm);
        }

        private void ModifyLiquidationLimitOrder()
        {
            if (SelectedPosition == null)
                return;

            // Same as the add path for limits, apart from the explicit null check.
            Position clonedPosition = GlobalHelper.DeepCloneBySerialization(SelectedPosition.Position);
            var vm = new SingleLiquidationViewModel(m_core, clonedPosition, false, null, null);
            vm.IsLimitOrderApplied = true;
            vm.CloseLotLimit = clonedPosition.Lot;
            mFViewModelBase.DisplayView(m_core, vm);
        }

        private void ModifyLiquidationLimitOrderWithRef(IPositionLiquidationOrder takeProfitorder)
        {
            if (SelectedPosition == null)
                return;

            Position clonedPosition = GlobalHelper.DeepCloneBySerialization(SelectedPosition.Position);
            // The stop at the same index in StopLossOrders is the clicked limit's partner; for
            // example, the limit at index 2 pairs with the stop at index 2. If IndexOf returns -1
            // or the list is shorter, the indexer throws, the catch swallows it, and the stop
            // reference stays null.
            int order1Index = SelectedPosition.TakeProfitOrders.IndexOf(takeProfitorder);
            string stopLossOrderRef = null;
            try
            {
                stopLossOrderRef = SelectedPosition.StopLossOrders[order1Index].OrderRef;
            }
            catch (Exception)
            {
            }
            // Placeholder limits have an empty OrderRef, which is turned into null so the dialog
            // opens without an existing limit.
            var vm = new SingleLiquidationViewModel(m_core, clonedPosition, false,  stopLossOrderRef, !string.IsNullOrEmpty(takeProfitorder.OrderRef)?takeProfitorder.OrderRef:null);
            mFViewModelBase.DisplayView(m_core, vm);
        }

        private void ModifyLiquidationStopOrderWithRef(IPositionLiquidationOrder stopLossOrder)
        {
            if (SelectedPosition == null)
                return;

            Position clonedPosition = GlobalHelper.DeepCloneBySerialization(SelectedPosition.Position);
            // Mirror of the limit case: the partner limit is read at the clicked stop's index. A
            // miss leaves the reference null through the empty catch.
            int order2Index = SelectedPosition.StopLossOrders.IndexOf(stopLossOrder);
            string takeProfitOrderRef = null;
            try
            {
                takeProfitOrderRef = SelectedPosition.TakeProfitOrders[order2Index].OrderRef;
            }
            catch (Exception)
            {
            }
            var vm = new SingleLiquidationViewModel(m_core, clonedPosition, false, !string.IsNullOrEmpty(stopLossOrder.OrderRef) ? stopLossOrder.OrderRef : null, takeProfitOrderRef);
            mFViewModelBase.DisplayView(m_core, vm);
        }


        /// <summary>
        /// When disposing managed state, detaches the broker handlers so the broker no longer calls
        /// into this instance.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                m_core.Broker.OpenPositionsUpdated -= OnOpenPositionsUpdated;
                m_core.Broker.ExistingOrdersUpdated -= OnOpenPositionsUpdated;
                m_core.Broker.AccountUpdate -= ConfigureAccountDetails;
            }
        }
        
    }

    

}
