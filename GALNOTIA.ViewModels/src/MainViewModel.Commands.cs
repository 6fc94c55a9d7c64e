/*
 * Declares the commands and optional help-menu slots that the main view model exposes, as one
 * piece of a partial class. Each command is typed as ICommand, so a WPF view can bind a menu item
 * or button to it and call Execute and CanExecute through it. These are auto-properties, so
 * assigning one raises no property-change notification by itself, and a bound view sees a new
 * value only if the class raises that notification.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using GALNOTIA.Common;
using GALNOTIA.ViewModelInterfaces;

namespace GALNOTIA.ViewModels {
    public partial class MainViewModel {
        /// <summary>
        /// Every command except ShowCodeEditor has a private setter, so only code inside
        /// MainViewModel, in any of its partial files, can assign it. Outside code can only read
        /// and invoke it.
        /// </summary>
        public ICommand Orders { get; private set; }
        public ICommand ExecutedOrders { get; private set; }
        public ICommand CancelledOrders { get; private set; }
        public ICommand OrdersHistory { get; private set; }

        public ICommand LiquidatePositions { get; private set; }
        public ICommand OpenPositions { get; private set; }
        public ICommand OpenPositionsSummary { get; private set; }
        public ICommand Liquidations { get; private set; }

        /// <summary>
        /// Unlike its neighbours, this setter is public, so code outside the class can replace the
        /// command object itself, not just invoke it.
        /// </summary>
        public ICommand ShowCodeEditor { get; set; }
        public ICommand NewScript { get; private set; }
        public ICommand EditScript { get; private set; }
        public ICommand NewIndicator { get; private set; }
        public ICommand EditIndicator { get; private set; }
        public ICommand NewAdvisor { get; private set; }
        public ICommand EditAdvisor { get; private set; }

        public ICommand ExitCommand { get; private set; }
        public ICommand GlobalVariables { get; private set; }
        public ICommand ZoomIn { get; private set; }
        public ICommand ZoomOut { get; private set; }
        public ICommand IndicatorList { get; private set; }
        public ICommand ExpertAdvisorList { get; private set; }
        public ICommand ChartObjectsList { get; private set; }
        public ICommand SaveChartTemplate { get; private set; }
        public ICommand LoadChartTemplate { get; private set; }
        public ICommand ChangeDatafeed { get; private set; }
        public ICommand ConfigContractLotSizeCommand { get; private set; }
        public ICommand EditPriceAlertCommand { get; private set; }

        public ICommand ChangePasswordCommand { get; private set; }
        public ICommand LogoutCommand { get; private set; }
        public ICommand ChangePriceThemeCommand { get; private set; }

        public ICommand PlaceMarketOrder { get; private set; }
        public ICommand PlaceEntryOrder { get; private set; }
        public ICommand PlaceSingleLiquidation { get; private set; }
        public ICommand PlaceLiquidationOrders { get; private set; }
        public ICommand PlaceLiquidationAll { get; private set; }

        public ICommand ViewCalculator { get; private set; }
        public ICommand ViewStatement { get; private set; }

        public ICommand RefreshCommand { get; private set; }
        public ICommand ChartResetCommand { get; private set; }
        public ICommand ChangeWatchListCommand { get; private set; }
        public ICommand DisplayChangeConnectionMenuCommand { get; private set; }

        public ICommand AboutCommand { get; private set; }

        public ICommand InvokeCalculatorCommand { get; private set; }
        public ICommand ShowDisclaimersCommand { get; private set; }
        public ICommand InvokeBrowserActionCommand { get; private set; }
        public ICommand InvokeWebViewActionCommand { get; private set; }

        public ICommand ShowDepositCommand { get; private set; }
        public ICommand ShowWithdrawCommand { get; private set; }

        public ICommand LockScreenCommand { get; private set; }

        public ICommand EventSoundSettingCommand { get; private set; }

        /// <summary>
        /// Two numbered help-menu slots follow, each made of a flag, a header text, a command
        /// parameter string and an image. Nothing in these declarations ties a slot's four values
        /// together or checks them for null.
        /// </summary>
        public bool HasHelpMenuAdditional1 { get; private set; }

        public string HelpMenuHeader1 { get; private set; }

        public string HelpMenuCommandParam1 { get; private set; }

        public ImageSource HelpMenuImageSource1 { get; private set; }

        /// <summary>
        /// The second slot mirrors the first, with the same four kinds of value and the same
        /// private setters.
        /// </summary>
        public bool HasHelpMenuAdditional2 { get; private set; }

        public string HelpMenuHeader2 { get; private set; }

        public string HelpMenuCommandParam2 { get; private set; }

        public ImageSource HelpMenuImageSource2 { get; private set; }
    }
}
