/*
 * Describes the executed orders panel, combining ILayoutElementViewModel and ITradesViewModel. It
 * exposes order rows, a selected order, two query commands and a close-order command.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace GALNOTIA.ViewModelInterfaces
{
    public interface IExecutedOrdersViewModel : ILayoutElementViewModel, ITradesViewModel
    {
        ICommand QueryTodayCommand { get; }
        ICommand QueryFiveDaysCommand { get; }
        ObservableCollection<IOrderViewModel> Orders { get; }
        ICommand CloseOrderCommand { get; }
        IOrderViewModel SelectedOrder { get; set; }
    }
}
