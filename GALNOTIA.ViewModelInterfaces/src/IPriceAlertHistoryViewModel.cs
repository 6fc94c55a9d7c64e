/*
 * Describes the price alert history panel: a read-only observable collection of
 * PriceAlertHistoryRecord entries.
 */
using System.Collections.ObjectModel;
using GALNOTIA.Common.Classes;

namespace GALNOTIA.ViewModelInterfaces
{
    public interface IPriceAlertHistoryViewModel : ILayoutElementViewModel
    {
        ObservableCollection<PriceAlertHistoryRecord> Records { get; }
    }
}
