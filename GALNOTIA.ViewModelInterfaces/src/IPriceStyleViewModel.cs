/*
 * Describes a dialog for a chart price style with two nullable double parameters, so either
 * parameter can be left without a value.
 */
using GALNOTIA.Chart.Settings;

namespace GALNOTIA.ViewModelInterfaces
{
    public interface IPriceStyleViewModel : IDialogDecisionSupport
    {
        ChartPriceStyle ChartPriceStyle { get; set; }

        double? Parameter1 { get; set; }

        double? Parameter2 { get; set; }
    }
}
