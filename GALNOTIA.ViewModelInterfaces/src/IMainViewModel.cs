/*
 * Describes the main window, which is also an ILayoutProvider. It exposes the menu and toolbar
 * commands, the open documents and the active element, dynamic menu collections, account and
 * connection status, and the theme and font size. Chart commands such as ZoomIn and
 * SaveChartTemplate sit here beside those on IChartViewModel. The help menu comes as three fixed
 * slots, each with a flag, header, command parameter and image.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Windows.Media;
using GALNOTIA.Common.Classes;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.UserSettings;

namespace GALNOTIA.ViewModelInterfaces
{
    public interface IMainViewModel : ILayoutProvider
    {
        ICommand LoadedCommand { get; }
        ICommand ClosingCommand { get; }
        ICommand LoginCommand { get; }
        ICommand ActivateChartCommand { get; }
        ICommand NewChart { get; }
        ICommand WatchList { get; }
        ICommand Journal { get; }
        ICommand WithdrawHistory { get; }
        ICommand PriceAlertHistory { get; }
        ICommand NewsCommand { get; }
        ICommand AnnouncementCommand { get; }
        ICommand ChartSettingsCommand { get; }
        ICommand SaveWorkspaceCommand { get; }
        ICommand LoadWorkspaceCommand { get; }
        ICommand LoadDefaultWorkspaceCommand { get; }
        ICommand PlaceTrade { get; }
        ICommand Orders { get; }
        ICommand ExecutedOrders { get; }
        ICommand CancelledOrders { get; }
        ICommand LiquidatePositions { get; }
        ICommand OpenPositions { get; }
        ICommand OpenPositionsSummary { get; }
        ICommand Liquidations { get; }
        /// <summary>
        /// This is the only command in this contract with a setter, so it can be replaced after
        /// construction.
        /// </summary>
        ICommand ShowCodeEditor { get; set; }
        ICommand NewScript { get; }
        ICommand EditScript { get; }

        ICommand NewIndicator { get; }
        ICommand EditIndicator { get; }
        ICommand NewAdvisor { get; }
        ICommand EditAdvisor { get; }
        ICommand ExitCommand { get; }
        ICommand GlobalVariables { get; }

        //chart commands
        ICommand ZoomIn { get; }
        ICommand ZoomOut { get; }
        ICommand IndicatorList { get; }
        ICommand SaveChartTemplate { get; }
        ICommand LoadChartTemplate { get; }
        ICommand ChangeDatafeed { get; }
        ICommand ConfigContractLotSizeCommand { get; }
        ICommand ChangePasswordCommand { get; }
        ICommand LogoutCommand { get; }
        ICommand ChangePriceThemeCommand { get; }
        ICommand ChangeWatchListCommand { get; }
        ICommand RefreshCommand { get; }
        ICommand ChartResetCommand { get; }
        ICommand AboutCommand { get; }
        ICommand InvokeCalculatorCommand { get; }
        ICommand ShowDisclaimersCommand { get; }
        ICommand InvokeBrowserActionCommand { get; }

        bool ShowDisclaimers { get; }
        bool Activated { get; set; }
        bool IsWaiting { get; }
        bool AllowInvokeCalculator { get; }
        /// <summary>
        /// Settable, like Activated, while the other flags in this group are read-only.
        /// </summary>
        bool ShowChangeConnectionMenu { get; set; }

        string WaitingMessage { get; }

        /// <summary>
        /// ActiveElement is settable and accepts any layout element, while ActiveChart below is
        /// read-only and typed to IChartViewModel.
        /// </summary>
        ILayoutElementViewModel ActiveElement { get; set; }

        IChartViewModel ActiveChart { get; }

        PriceThemeEnum CurrentPriceTheme { get; }

        int WindowFontSize { get; }

        /// <summary>
        /// Holds every layout element shown as a document.
        /// </summary>
        ObservableCollection<ILayoutElementViewModel> Documents { get; }

        /// <summary>
        /// Each menu collection holds IMenuItemViewModel nodes, which can nest through their own
        /// MenuItems.
        /// </summary>
        ObservableCollection<IMenuItemViewModel> IndicatorsMenuItems { get; }

        ObservableCollection<IMenuItemViewModel> ScriptsMenuItems { get; }

        ObservableCollection<IMenuItemViewModel> EAsMenuItems { get; }

        ObservableCollection<IMenuItemViewModel> LanguageMenuItems { get; }

        ObservableCollection<IMenuItemViewModel> FontSizeMenuItems { get; }

        ObservableCollection<IMenuItemViewModel> ColorThemeMenuItems { get; }

        ObservableCollection<IMenuItemViewModel> ConnectionPathMenuItems { get; }

        /// <summary>
        /// Settable string, separate from ConnectionPathMenuItems above.
        /// </summary>
        string CurrentConnectionPath { get; set; }

        GALNOTIA.IBroker.AccountInfo AccountInfo { get; }

        decimal Risk { get; }
        /// <summary>
        /// Read-only open-state flags, one per tool panel, named after the panels.
        /// </summary>
        bool IsJournalOpen { get; }
        bool IsMarketWatchOpen { get; }

        bool IsOrderOpen { get; }

        bool IsExecutedOrderOpen { get; }

        bool IsCancelledOrderOpen { get; }

        bool IsOpenPositionsOpen { get; }

        bool IsOpenPositionsSummaryOpen { get; }

        bool IsLiquidationsOpen { get; }

        bool IsTradingHistoryOpen { get; }

        ICommand ChartObjectsList { get; }

        ICommand ExpertAdvisorList { get; }

        ICommand Output { get; }

        /// <summary>
        /// Works alongside the settable ShowChangeConnectionMenu flag and the
        /// ConnectionPathMenuItems collection above.
        /// </summary>
        ICommand DisplayChangeConnectionMenuCommand { get; }

        #region Help Menu
        string AppTitle { get; }

        /// <summary>
        /// Each of the three help slots repeats the same four members, so adding a slot means
        /// adding all four here and in every implementation.
        /// </summary>
        bool HasHelpMenuAdditional1 { get; }
        string HelpMenuHeader1 { get; }
        string HelpMenuCommandParam1 { get; }
        ImageSource HelpMenuImageSource1 { get; }

        bool HasHelpMenuAdditional2 { get; }
        string HelpMenuHeader2 { get; }
        string HelpMenuCommandParam2 { get; }
        ImageSource HelpMenuImageSource2 { get; }

        bool HasHelpMenuAdditional3 { get; }
        string HelpMenuHeader3 { get; }
        string HelpMenuCommandParam3 { get; }
        ImageSource HelpMenuImageSource3 { get; }
        #endregion

        #region Deposit/withdraw
        /// <summary>
        /// Deposit and withdrawal each pair a flag with a URL string.
        /// </summary>
        bool HasDepositFunction { get; }

        string DepositUrl { get; }

        bool HasWithdrawalFunction { get; }

        string WithdrawalUrl { get; }

        /// <summary>
        /// A separate flag that this contract does not derive from the two flags above.
        /// </summary>
        bool HasDepositWithdrawalFunction { get; }
        #endregion

        #region News and Announcement
        /// <summary>
        /// The news and announcement features each have their own read-only flag.
        /// </summary>
        bool HasNewsFunction { get; }

        bool HasAnnouncementFunction { get; }
        #endregion

        #region Connection status
        /// <summary>
        /// Three separate read-only connection flags; this contract does not define how they
        /// relate.
        /// </summary>
        bool IsConnected { get; }

        bool IsManualConnected { get; }

        bool IsPathConnected { get; }

        /// <summary>
        /// The only settable member in the connection status region.
        /// </summary>
        bool IsAccountExpanded { get; set; }

        /// <summary>
        /// Written as System.DateTime because this file has no using directive for System.
        /// </summary>
        System.DateTime TradeDate { get; }

        System.DateTime ServerTime { get; }

        #endregion

        /// <summary>
        /// Sits outside the regions above, next to the fast trading commands on IChartViewModel.
        /// </summary>
        ICommand FastTradingCommand { get; }
    }
}
