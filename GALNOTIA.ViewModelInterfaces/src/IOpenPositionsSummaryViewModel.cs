/*
 * Describes the open positions summary panel: per-instrument summaries with a selection, and
 * commands to close or liquidate the buy and sell sides. It also gives read-only totals, the price
 * theme and a display multiplier.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using GALNOTIA.Chart;
using GALNOTIA.Common.Classes;
using GALNOTIA.UserSettings;

namespace GALNOTIA.ViewModelInterfaces
{
    public interface IOpenPositionsSummaryViewModel : ILayoutElementViewModel
    {
        ICommand MultipleLiquidateBuyPositionsCommand { get; }
        ICommand MultipleLiquidateSellPositionsCommand { get; }
        ICommand CloseBuyCmd { get; }
        ICommand CloseSellCmd { get; }

        ObservableCollection<IPositionSummaryViewModel> PositionSummarys { get; }
        IPositionSummaryViewModel SelectedPositionSummary { get; set; }

        PriceThemeEnum CurrentPriceTheme { get; }

        decimal TotalProfit { get; }
        /// <summary>
        /// Read-only here, while ILiquidationViewModel lets its multiplier be set.
        /// </summary>
        decimal DisplayMultiplier { get; }
    }
}
