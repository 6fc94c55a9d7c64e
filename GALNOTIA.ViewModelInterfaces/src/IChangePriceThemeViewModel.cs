/*
 * Describes a dialog that picks a price theme from enum/label pairs. CurrentPriceTheme is
 * read-only and SelectedTheme is settable, so the two are separate values that can differ.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace GALNOTIA.ViewModelInterfaces
{
    public interface IChangePriceThemeViewModel : IDialogDecisionSupport
    {
        ObservableCollection<KeyValuePair<UserSettings.PriceThemeEnum, string>> PriceThemes { get; }
        KeyValuePair<UserSettings.PriceThemeEnum, string> SelectedTheme { get; set; }
        UserSettings.PriceThemeEnum CurrentPriceTheme { get; }
        int PositiveCounter { get; }
        int NegativeCounter { get; }
    }
}
