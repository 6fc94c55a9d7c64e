/*
 * Describes the liquidations panel: today and five-day query commands, liquidation rows, a loading
 * flag and the price theme. Read-only flags control whether the app-ID and trigger columns are
 * shown.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using GALNOTIA.UserSettings;

namespace GALNOTIA.ViewModelInterfaces
{
    public interface ILiquidationsViewModel : ILayoutElementViewModel
    {
        ICommand QueryTodayCommand { get; }
        ICommand QueryFiveDaysCommand { get; }
        ObservableCollection<ILiquidationViewModel> Liquidations { get; }
        bool IsDataLoading { get; }
        PriceThemeEnum CurrentPriceTheme { get; }
        bool DisplayAppIdColumn { get; }
        bool DisplayTriggerColumn { get; }
    }
}
