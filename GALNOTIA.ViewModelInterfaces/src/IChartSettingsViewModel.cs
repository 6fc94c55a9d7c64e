/*
 * Describes a dialog for editing ChartSettings. Settings and SelectedScheme are settable,
 * DefaultSchemes lists predefined ChartSettings, and PriceStyles pairs each ChartPriceStyle with a
 * display string. Chart exposes the ChartX control.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows.Input;
using GALNOTIA.Chart;
using GALNOTIA.Chart.Settings;

namespace GALNOTIA.ViewModelInterfaces
{
    public interface IChartSettingsViewModel : IDialogDecisionSupport
    {
        ObservableCollection<ChartSettings> DefaultSchemes { get; }
        ICommand ResetCommand { get; }
        ChartSettings Settings { get; set; }
        ObservableCollection<KeyValuePair<ChartPriceStyle, string>> PriceStyles { get; }
        ChartSettings SelectedScheme { get; set; }
        ChartX Chart { get; }
    }
}
