/*
 * Exposes commands to modify and delete a trade plus the current price theme; every member is
 * read-only.
 */
using System.Windows.Input;
using GALNOTIA.UserSettings;

namespace GALNOTIA.ViewModelInterfaces
{
    public interface ITradesViewModel
    {
        // Commands
        ICommand ModifyTradeCommand { get; }
        ICommand DeleteTradeCommand { get; }

        PriceThemeEnum CurrentPriceTheme { get; }
    }
}
