/*
 * Describes a dialog that collects a symbol from a read-only list, a TimeFrame and a bar count for
 * a chart.
 */
using System.Collections.Generic;

using GALNOTIA.Common.Enums;

namespace GALNOTIA.ViewModelInterfaces
{
    public interface IChartSelectionViewModel : IDialogDecisionSupport
    {
        List<string> Symbols { get; }

        string SelectedSymbol { get; set; }

        TimeFrame SelectedTimeFrame { get; set; }

        int BarsCount { get; set; }
    }
}
