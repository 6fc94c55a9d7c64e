/*
 * Describes the open positions panel: position rows with a selection and commands to liquidate or
 * change a position's stop and limit orders. It also gives read-only profit, commission and
 * used-margin totals, the theme, the display multiplier, and column and day-end flags.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GALNOTIA.Chart;
using GALNOTIA.Common.Classes;
using GALNOTIA.UserSettings;

namespace GALNOTIA.ViewModelInterfaces
{
    public interface IOpenPositionsViewModel : ILayoutElementViewModel
    {
        ICommand LiquidatePositionCommand { get; }
        ICommand ModifyLiquidationStopOrderCommand { get; }
        ICommand ModifyLiquidationLimitOrderCommand { get; }
       
        ObservableCollection<IPositionViewModel> Positions { get; }

        IPositionViewModel SelectedPosition { get; set; }
        decimal TotalProfit { get; }
        decimal TotalCommission { get; }
        decimal TotalUsedMargin { get; }

        PriceThemeEnum CurrentPriceTheme { get; }

        decimal DisplayMultiplier { get; }
        bool DisplayAppIdColumn { get; }
        bool DisplayTriggerColumn { get; }
        bool DayendResetPL { get; }
        /// <summary>
        /// Exposes a WPF DataGridCellInfo, which ties this contract to System.Windows.Controls.
        /// </summary>
        System.Windows.Controls.DataGridCellInfo CellInfo { get; }
    }
}
