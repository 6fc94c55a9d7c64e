/*
 * Keeps one view model per broker history order and can export them to a report file. The list is
 * filled in the constructor and rebuilt from scratch whenever the broker reports an update for an
 * order that is not an active trade, with the rebuild queued through the view factory's UI
 * dispatch. Export asks for a save path, then writes the report on a background task from the
 * orders held at that moment. Dispose removes the broker subscription made in the constructor.
 */
namespace GALNOTIA.ViewModels
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Input;
    using System.Threading.Tasks;

    using GalaSoft.MvvmLight.Command;

    using GALNOTIA.Interfaces.UserCode;
    using GALNOTIA.Common.Classes;
    using GALNOTIA.ViewModelInterfaces;
    using GALNOTIA.ViewModels.Helpers;

    using NLog;

    #endregion

    /// <summary>
    /// View model for the history panel: lists finished orders from the broker and exports them to
    /// an Excel (.xlsx) report chosen by the user.
    /// </summary>
    internal class OrdersHistoryViewModel : LayoutElementViewModel, IOrdersHistoryViewModel, ITradesHistoryViewModel
    {
        #region Static and Constant Fields

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #endregion

        #region Fields

        /// <summary>
        /// Supplies the broker, the view factory and the folder manager used throughout.
        /// </summary>
        private readonly ICore core;

        private IList<IOrderViewModel> orders;

        private ICommand exportHistoryCommand;

        #endregion

        #region Constructors and Destructors

        public OrdersHistoryViewModel(ICore c)
        {
            this.core = c;
            // Must exist before RefreshOrders, which disposes and clears it before refilling.
            this.Orders = new ObservableCollection<IOrderViewModel>();
            this.RefreshOrders();

            // Removed again in Dispose(true).
            c.Broker.OrderUpdate += this.OnOrderUpdate;
            this.Name = this.Title = "lang: HistoricalOperations";
            this.ExportHistoryCommand = new RelayCommand(this.ExportHistory);
        }

        #endregion

        #region Public Properties

        public IList<IOrderViewModel> Orders { 
		get
		{
			return orders;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private set
		{
			orders = value;
		}
	}

        public ICommand ExportHistoryCommand { 
		get
		{
			return exportHistoryCommand;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private set
		{
			exportHistoryCommand = value;
		}
	}

        #endregion

        #region Event Handling

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnOrderUpdate(object c, GALNOTIA.IBroker.OrderUpdateEventArgs d)
        {
            // Updates for active trades are ignored; any other update triggers a full rebuild.
            if (!d.Order.IsActiveTrade())
            {
                // Queued through BeginInvokeInUI rather than run inline, so the rebuild runs there
                // and not on the thread raising the broker event.
                this.core.ViewFactory.BeginInvokeInUI(this.RefreshOrders);
            }
        }

        #endregion

        #region Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshOrders()
        {
            // Every old view model is disposed before removal, so a refresh with 50 history orders
            // disposes the 50 old ones and creates 50 new ones.
            foreach (var o in this.Orders) o.Dispose();
            this.Orders.Clear();
            // ToList snapshots HistoryOrders; the query itself is lazy, so view models are created
            // one by one as the loop adds them.
            var c = from orders in this.core.Broker.HistoryOrders.ToList() select this.CreateOrderViewModel(orders);
            foreach (var order in c)
            {
                this.Orders.Add(order);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ExportHistory()
        {
            var c = this.core.ViewFactory.ShowSaveFileDialog("lang: Report files (*.xlsx)|*.xlsx", this.core.FolderManager.ReportsDirectory);
            // A null or empty path means no file was chosen, so nothing is exported.
            if (string.IsNullOrEmpty(c))
            {
                return;
            }

            Task.Factory.StartNew(
                () =>
                {
                    try
                    {
                        // Orders is read when the task runs, not when the command fires.
                        Helpers.ReportsManager.GenerateOrdersReport(c, 
                            this.Orders.Select(model => model.Order).ToList());
                    }
                    catch (Exception e)
                    {
                        // Caught inside the task, so the failure is logged and shown instead of
                        // being lost with the task.
                        Logger.Log(LogLevel.Error, e, "Error in ExportHistoryCommand");
                        this.core.ViewFactory.ShowMessageBoxX("Error in ExportHistoryCommand\n" + e.Message, "lang: Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool c)
        {
            base.Dispose(c);
            if (c)
            {
                // Only on managed disposal; the base class is disposed first.
                this.core.Broker.OrderUpdate -= this.OnOrderUpdate;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private OrderViewModel CreateOrderViewModel(Order order)
        {
            return new OrderViewModel(this.core, order);
        }
        #endregion
    }
}
