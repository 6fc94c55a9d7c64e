/*
 * Describes the working orders panel: order rows with a selection, commands to change limit and
 * stop prices, the active price theme and the ITradesViewModel members.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using GALNOTIA.UserSettings;

namespace GALNOTIA.ViewModelInterfaces
{
    public interface IOrdersViewModel : ILayoutElementViewModel, ITradesViewModel
    { 
        ICommand ModifyTradeLimitCommand { get; }
        ICommand ModifyTradeStopCommand { get; }

        ObservableCollection<IOrderViewModel> Orders { get; }

        IOrderViewModel SelectedOrder { get; set; }

        PriceThemeEnum CurrentPriceTheme { get; }
    }
}
