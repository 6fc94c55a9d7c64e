/*
 * Handles the main window's menu commands, keeps the workspace layout in settings, and exposes the
 * document and menu collections that the menus and docking layout bind to. Most handlers first
 * call UpdateChartsAndGraphsTimeZone, then open a view through the core. A view opened with
 * DisplayViewAndWait can return a confirmation that decides whether a result view follows.
 * Handlers for docked panels first bring forward an existing, inactive instance found in Documents
 * by setting ActiveElement, then call ShowLayoutElement with a factory. Logout runs a fixed order:
 * broker, core save, data provider, then UI state. The workspace is saved only when _LastWorkspace
 * is empty and falls back to NewLayout when the stored string is missing, too short or fails to
 * deserialize.
 */
using ClosedXML.Excel;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using GalaSoft.MvvmLight.Command;
using GALNOTIA.Common.Classes;
using GALNOTIA.Common.Enums;
using GALNOTIA.MVVM;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.IBroker;
using GALNOTIA.ViewModelInterfaces;
using GALNOTIA.ViewModels.UserSettings;
using zaldeMex.Settings;
using System.Net.Sockets;
using GALNOTIA.ViewModels.Wizard;
using GalaSoft.MvvmLight.Messaging;
using GALNOTIA.Interfaces;
using GALNOTIA.ViewModelInterfaces.Classes;
using NLog;
using System.Windows.Threading;
using zaldeMex.Languages;

namespace GALNOTIA.ViewModels
{
    public partial class MainViewModel : ViewModelBase, IMainViewModel, ILayoutProvider
    {
        #region MenuItems Commands

        /// <summary>
        /// Opens the cancelled-orders panel. An existing instance that is not active is made the
        /// ActiveElement before ShowLayoutElement runs, and ShowLayoutElement gets a factory rather
        /// than a ready instance.
        /// </summary>
        private void CancelledOrdersCommandAction()
        {
            UpdateChartsAndGraphsTimeZone();


            // When no such document exists, FirstOrDefault yields null and the type pattern fails,
            // so only ShowLayoutElement runs; an instance that is already active also skips the
            // assignment.
            if (Documents.Where(m => m is CancelledOrdersViewModel).FirstOrDefault() is CancelledOrdersViewModel cancelledorders && !cancelledorders.IsActive)
            {
                this.ActiveElement = cancelledorders;
            }

            ShowLayoutElement<CancelledOrdersViewModel>(() => new CancelledOrdersViewModel(_core));
        }

        /// <summary>
        /// Opens a single-position liquidation dialog for a blank position, with the same final
        /// argument (true) that QuickMarket passes.
        /// </summary>
        private void LiquidatePositionCommand()
        {
            UpdateChartsAndGraphsTimeZone();
            Position position = SingleLiquidationViewModel.CreateEmptyPosition();
            // Defaults the blank position to one contract before the dialog sees it.
            position.ContractSize = 1;
            mFViewModelBase.DisplayView(_core, new SingleLiquidationViewModel(_core, position, true));
        }

        /// <summary>
        /// Same find-activate-show pattern as the cancelled-orders panel, for the open-positions
        /// panel.
        /// </summary>
        private void OpenPositionsCommand()
        {
            UpdateChartsAndGraphsTimeZone();

            if (Documents.Where(m => m is OpenPositionsViewModel).FirstOrDefault() is OpenPositionsViewModel openpositions && !openpositions.IsActive)
            {
                this.ActiveElement = openpositions;
            }

            ShowLayoutElement<OpenPositionsViewModel>(() => new OpenPositionsViewModel(_core));
        }

        /// <summary>
        /// Same pattern for the open-positions summary panel.
        /// </summary>
        private void OpenPositionsSummaryCommand()
        {
            UpdateChartsAndGraphsTimeZone();

            if (Documents.Where(m => m is OpenPositionsSummaryViewModel).FirstOrDefault() is OpenPositionsSummaryViewModel summary && !summary.IsActive)
            {
                this.ActiveElement = summary;
            }

            ShowLayoutElement<OpenPositionsSummaryViewModel>(() => new OpenPositionsSummaryViewModel(_core));
        }

        /// <summary>
        /// Same pattern for the liquidations panel.
        /// </summary>
        private void LiquidationsCommand()
        {
            UpdateChartsAndGraphsTimeZone();

            if (Documents.Where(m => m is LiquidationsViewModel).FirstOrDefault() is LiquidationsViewModel liquidationsviewmodel && !liquidationsviewmodel.IsActive)
            {
                this.ActiveElement = liquidationsviewmodel;
            }

            ShowLayoutElement<LiquidationsViewModel>(() => new LiquidationsViewModel(_core));
        }

        /// <summary>
        /// Builds an empty limit order with TradeSide.Unknown, so no side is preselected, and opens
        /// the place/modify dialog for it. OrderType is assigned again after creation, so the
        /// dialog always receives Limit.
        /// </summary>
        private void PlaceLimitOrderCommand()
        {
            UpdateChartsAndGraphsTimeZone();
            Order order = PlaceModifyTradeViewModel.CreateEmptyTrade(TradeType.Limit, TradeSide.Unknown);
            order.OrderType = TradeType.Limit;
            PlaceModifyTradeViewModel modifyLimitViewModel =
                new PlaceModifyTradeViewModel(_core, order, false, false);
            mFViewModelBase.DisplayView(_core, modifyLimitViewModel);

        }

        /// <summary>
        /// Stop-order counterpart of PlaceLimitOrderCommand, identical except that TradeType.Stop
        /// is used for both the empty trade and OrderType.
        /// </summary>
        private void PlaceStopOrderCommand()
        {
            UpdateChartsAndGraphsTimeZone();
            Order order = PlaceModifyTradeViewModel.CreateEmptyTrade(TradeType.Stop, TradeSide.Unknown);
            order.OrderType = TradeType.Stop;
            PlaceModifyTradeViewModel modifyStopViewModel =
                new PlaceModifyTradeViewModel(_core, order, false, false);
            mFViewModelBase.DisplayView(_core, modifyStopViewModel);
        }

        private void QuickLimit()
        {
            UpdateChartsAndGraphsTimeZone();
            // The last argument (isMarketOrder) selects the limit form here and the market form
            // in QuickMarket; both start from a blank position.
            mFViewModelBase.DisplayView(_core, new SingleLiquidationViewModel(_core, new Position(), false));
        }

        private void QuickMarket()
        {
            UpdateChartsAndGraphsTimeZone();
            mFViewModelBase.DisplayView(_core, new SingleLiquidationViewModel(_core, new Position(), true));
        }

        private void LiquidateCommand()
        {
            UpdateChartsAndGraphsTimeZone();
            // A null contract with TradeSide.All opens liquidation across both sides without a
            // preselected contract.
            mFViewModelBase.DisplayView(_core, new ContractLiquidationViewModel(_core, null, TradeSide.All));
        }

        /// <summary>
        /// Shows the calculator query dialog and, only on confirmation, opens the calculator view
        /// with the URL the query produced. The URL is read inside the using block, before the
        /// query view model is disposed.
        /// </summary>
        private void CalculatorCommand()
        {
            UpdateChartsAndGraphsTimeZone();
            using (CalculatorQueryViewModel calculatorQueryViewModel = new CalculatorQueryViewModel(_core))
            {
                bool confirm = mFViewModelBase.DisplayViewAndWait(_core, calculatorQueryViewModel);
                if (confirm)
                {
                    _core.ViewFactory.ShowView<CalculatorViewModel>(
                    new CalculatorViewModel(_core, calculatorQueryViewModel.CalculatorURL));
                }
            }
        }

        /// <summary>
        /// Shows the statement query dialog and, only on confirmation, opens a statement for the
        /// StartDate and EndDate picked there. Both values are read before the query view model is
        /// disposed.
        /// </summary>
        private void StatementCommand()
        {
            UpdateChartsAndGraphsTimeZone();
            using (StatementQueryViewModel statementQueryViewModel = new StatementQueryViewModel(_core))
            {
                bool confirm = mFViewModelBase.DisplayViewAndWait(_core, statementQueryViewModel);
                if (confirm)
                {
                    _core.ViewFactory.ShowView<StatementViewModel>(
                    new StatementViewModel(_core, statementQueryViewModel.StartDate, statementQueryViewModel.EndDate));
                }
            }
        }

        /// <summary>
        /// Unlike most handlers, this one does not reset time-zone offsets. The activation message
        /// is sent even when ActiveChart is null; the chart itself is updated only when one exists.
        /// </summary>
        private void RefreshChartCommand()
        {
            Messenger.Default.Send(new ActivateChartMessage(ActiveChart));
            if (ActiveChart != null)
            {
                this.ActiveChart.ChartX.Update();
            }
        }

        /// <summary>
        /// Resets the active chart after clearing zone offsets, and does nothing else when no chart
        /// is active.
        /// </summary>
        private void ResetChartCommand()
        {
            UpdateChartsAndGraphsTimeZone();
            if (ActiveChart != null)
            {
                ActiveChart.ResetChart();
            }
        }

        private void EditActiveMarketWatchListCommand()
        {
            UpdateChartsAndGraphsTimeZone();
            // SingleOrDefault throws InvalidOperationException if more than one market-watch
            // document is open. With exactly one, its list is edited in place; with none, the
            // add/drop list dialog is shown modally instead.
            ILayoutElementViewModel first = Documents.Where(m => m is IMarketWatchViewModel).SingleOrDefault();
            if (first != null)
            {
                (first as IMarketWatchViewModel).ChangeList();
            }
            else
            {
                mFViewModelBase.DisplayViewAndWait(_core, new AddDropListViewModel(_core));
            }
        }

        private void ContractDefaultsCommand()
        {
            UpdateChartsAndGraphsTimeZone();
            mFViewModelBase.DisplayView(_core, new ContractDefaultSettingsViewModel(_core));
        }

        private void ChangePasswordExecute()
        {
            UpdateChartsAndGraphsTimeZone();
            mFViewModelBase.DisplayView(_core, new ChangePasswordViewModel(_core));
        }

        private void PriceAlert()
        {
            UpdateChartsAndGraphsTimeZone();
            mFViewModelBase.DisplayView(_core, new PriceAlertViewModel(_core));
        }

        /// <summary>
        /// User-initiated disconnect; passes silent as false, so no session-timeout dialog is shown
        /// afterwards.
        /// </summary>
        private void DisconnectCommand()
        {
            UpdateChartsAndGraphsTimeZone();
            DisconnectCommand(false);
        }

        /// <summary>
        /// Logs out in a fixed order: PrepareLogout, raise _isSavingForLogout, send broker logout
        /// messages, save and log out the core, log out the data provider, and only then clear
        /// IsConnected. With silent true, a session-timeout error is shown after logout. The
        /// language menu is rebuilt last in both cases.
        /// </summary>
        private void DisconnectCommand(bool silent)
        {
            PrepareLogout();
            // The flag is raised before the core saves and logs out, so it is already set during
            // that save.
            _isSavingForLogout = true;

            // The login is read from the broker's account here, while the core and data provider
            // are still logged in.
            _core.Broker.SendLogoutMessages(silent, _core.Broker.Account.Login);
            _core.SaveAndLogout();
            _core.DataProvider.Logout();
            IsConnected = false;
            // A true value marks the timed-out path: besides being passed to SendLogoutMessages,
            // it brings up the localized SessionTimedOut message in the current culture.
            if (silent)
            {
                MessageDialogViewModel.DisplayMessage(_core, ViewNamesTitles.ResourceManager.GetString(nameof(ViewNamesTitles.MSGBOX_ErrorMsg), _core.CurrentCluture),
                    MessageHelper.GetErrorMessage(Messages.SessionTimedOut, _core.CurrentCluture), MessageBoxButtonEnum.Ok);
            }
            this.ChangeLanguageMenuInit();

        }

        private void ChangeTheme()
        {
            UpdateChartsAndGraphsTimeZone();
            mFViewModelBase.DisplayView(_core, new ChangePriceThemeViewModel(_core));
        }

        /// <summary>
        /// Builds the About dialog from localized company and platform names and a version string.
        /// For example, Messages.VERSION followed by FxConstants.space and the DisclaimerVersion
        /// from settings. The view model is disposed when DisplayView returns.
        /// </summary>
        private void AboutCommandAction()
        {
            UpdateChartsAndGraphsTimeZone();
            var company = FxConstants.GetCompanyName(_core.CurrentCluture);
            var platform = FxConstants.GetPlatformName(_core.CurrentCluture);
            var version = Messages.VERSION + FxConstants.space + _core.Settings.DisclaimerVersion;
            var copyRights = Messages.Copyright;
            var copyRightsNote = Messages.CopyrightNote;

            using (AboutViewModel about = new AboutViewModel(_core, company, platform, version, copyRights, copyRightsNote))
            {
                mFViewModelBase.DisplayView(_core, about);
            }
        }


        /// <summary>
        /// Shows the disclaimers dialog modally; the returned confirmation is not used.
        /// </summary>
        private void ShowDisclaimersCommandAction()
        {
            UpdateChartsAndGraphsTimeZone();
            DisclaimersDialogViewModel disclaimer = new DisclaimersDialogViewModel(_core, true);
            mFViewModelBase.DisplayViewAndWait(_core, disclaimer);
        }

        /// <summary>
        /// Starts the external calculator executable. Any exception from Process.Start, such as a
        /// missing file, is reported as CalculatorNotFound rather than rethrown.
        /// </summary>
        private void ExternalCalculatorCommand()
        {
            UpdateChartsAndGraphsTimeZone();
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo
                {
                    FileName = FxConstants.CalculatorExecutable
                };
                Process.Start(startInfo);
            }
            catch (Exception)
            {
                MessageDialogViewModel.DisplayMessage(_core, ViewNamesTitles.MSGBOX_ErrorMsg, Messages.CalculatorNotFound, MessageBoxButtonEnum.Ok);
            }
        }


        /// <summary>
        /// Hands the link to Process.Start. On failure, the exception's own message is shown in an
        /// error dialog, so no exception leaves this method.
        /// </summary>
        private void LaunchLink(string link)
        {
            UpdateChartsAndGraphsTimeZone();
            try
            {
                Process.Start(link);
            }
            catch (Exception ex)
            {
                MessageDialogViewModel.DisplayMessage(_core, ViewNamesTitles.MSGBOX_ErrorMsg, ex.Message, MessageBoxButtonEnum.Ok);
            }
        }

        /// <summary>
        /// Opens the link inside the application's web view instead of an outside process, with the
        /// same error handling as LaunchLink.
        /// </summary>
        private void LaunchLinkEmbedded(string link)
        {
            UpdateChartsAndGraphsTimeZone();
            try
            {
                _core.ViewFactory.ShowView<SystemWebViewModel>(new SystemWebViewModel(_core, link));
            }
            catch (Exception ex)
            {
                MessageDialogViewModel.DisplayMessage(_core, ViewNamesTitles.MSGBOX_ErrorMsg, ex.Message, MessageBoxButtonEnum.Ok);
            }
        }

        /// <summary>
        /// A DepositWebMode of exactly 1 opens the link through LaunchLink; any other value opens
        /// the in-app deposit view model modally with true, and the link is then unused. This
        /// method makes no time-zone reset of its own; only the LaunchLink branch gets one.
        /// </summary>
        private void DepositCommand(string link)
        {
            if (DepositWebMode == 1)
            {
                LaunchLink(link);
            }
            else
            {
                using (DepositViewModel depoViewModel = new DepositViewModel(_core, true))
                {
                    mFViewModelBase.DisplayViewAndWait(_core, depoViewModel);
                }
            }
        }

        /// <summary>
        /// Mirror of DepositCommand, driven by WithdrawalWebMode and creating the same view model
        /// with false instead of true.
        /// </summary>
        private void WithdrawlCommand(string link)
        {
            if (WithdrawalWebMode == 1)
            {
                LaunchLink(link);
            }
            else
            {
                using (DepositViewModel depoViewModel = new DepositViewModel(_core, false))
                {
                    mFViewModelBase.DisplayViewAndWait(_core, depoViewModel);
                }
            }
        }

        #endregion

        #region Workspaces
        private void SaveWorkspace()
        {
            // Writes a trace line each time a save is attempted, whether or not anything is
            // stored.
            System.Diagnostics.Trace.WriteLine("SaveWorkspace");
            try
            {
                // save only if there's no serialized workspace from previous session
                // or subsequent saves from the same session
                if (string.IsNullOrEmpty(_LastWorkspace))
                    _core.Settings.Workspace = _core.Serializer.Serialize(SaveCurrentLayout());
            }
            catch (Exception ex)
            {
                // Serialization failures are logged and swallowed, so a failed save leaves the
                // previous Settings.Workspace in place.
                Log.Log(LogLevel.Error, ex, "SaveWorkspace");
            }
        }

        private void LoadWorkspace()
        {
            // The stored string is used only if it has at least 5 characters. For example, an
            // empty string or a 3-character value goes straight to NewLayout; a longer string that
            // deserializes to null also falls back to NewLayout.
            UpdateChartsAndGraphsTimeZone();
            try
            {
                // if we don't have a previous session saved, create default workspace
                Workspace workspace = (_core.Settings.Workspace == null || _core.Settings.Workspace.Length < 5)
                                    ? NewLayout()
                                    : _core.Serializer.Deserialize<Workspace>(_core.Settings.Workspace) ?? NewLayout();

                // Guards against NewLayout itself returning null, in which case no layout is
                // loaded and the announcement step is skipped.
                if (workspace == null)
                    return;

                LoadLayout(workspace);

                // The analytics schedule opens only after the layout is loaded, and only when the
                // announcement function exists and is not already open.
                if (HasAnnouncementFunction && !IsAnnouncementOpen)
                    ShowAnalyticsSchedule();
            }
            catch (Exception ex)
            {
                // Any failure in loading is logged and swallowed, so startup continues without a
                // restored layout.
                Log.Log(LogLevel.Error, ex, "LoadWorkspace");
            }
        }

        /// <summary>
        /// Creates a chart for the symbol's name on TimeFrame.H1, marked active and selected before
        /// AddElement places it in the layout.
        /// </summary>
        private void OpenChart(GALNOTIA.DataServer.CommonObjects.SymbolInfo symbol)
        {
            ChartViewModel newChart = new ChartViewModel(_core, symbol.Name, TimeFrame.H1, 1000)
            {
                IsActive = true,
                IsSelected = true
            };
            AddElement(newChart);
             
        }

        #endregion

        #region Properties

        [DonotObfuscate]
        public bool IsOutputOpen
        {
            get
            {
                return _isOutputOpen;
            }

            // The equality check keeps PropertyChanged from firing when the value does not change.
            set
            {
                if (_isOutputOpen.Equals(value))
                    return;
                _isOutputOpen = value;
                this.OnPropertyChanged("IsOutputOpen");
            }
        }

        [DonotObfuscate]
        public ILayoutElementViewModel ActiveElement
        {
            get
            {
                return activeElement;
            }

            // Compares by reference, so assigning the element that is already active raises no
            // notification. The panel handlers above use this setter to bring an existing panel
            // forward.
            set
            {
                if (activeElement != value)
                {
                    activeElement = value;
                    this.OnPropertyChanged("ActiveElement");
                }
            }
        }

        /// <summary>
        /// Filters Documents to chart, mini-chart and graph view models and calls ZoneOffset.Reset
        /// on each. The null-conditional operators skip any document that is not an IChartViewModel
        /// or has no ChartX.
        /// </summary>
        private void UpdateChartsAndGraphsTimeZone()
        {
            foreach (var doc in Documents.Where(m => m is ChartViewModel || m is MiniChartViewModel || m is GraphViewModel))
                (doc as IChartViewModel)?.ChartX?.ZoneOffset.Reset();
        }


        /// <summary>
        /// Sets all charts to not active and marks the active chart (or the most recently active one) as active
        /// </summary>
        public IChartViewModel GetActiveChart()
        {
            // Set all charts to not active
            Documents.Where(w => w is IChartViewModel).ForEach(m => (m as IChartViewModel).IsActiveChart = false);

            // An active element that is a chart wins outright; otherwise the chart, graph or
            // mini-chart with the latest LastActiveDateTime is chosen. For example, charts last
            // active at 10:00 and 10:05 yield the 10:05 one.
            var chartOrOtherDocument = ActiveElement as IChartViewModel;

            // if the active panel is not a chart find the last chart which was active
            if( chartOrOtherDocument == null)
                chartOrOtherDocument = Documents
                    .Where(m => m is ChartViewModel || m is GraphViewModel || m is MiniChartViewModel)
                    .OrderByDescending(m => (m as IChartViewModel).LastActiveDateTime)
                    .FirstOrDefault() as IChartViewModel;

            // Set the chart to be active
            if (chartOrOtherDocument != null)
                chartOrOtherDocument.IsActiveChart = true;

            // Returns null when no chart-type document exists, after every chart's IsActiveChart
            // flag has already been cleared. The ActiveChart property is not assigned here.
            return chartOrOtherDocument;
        }


        // ReSharper disable once MemberCanBePrivate.Global
        [DonotObfuscate]
        public IChartViewModel ActiveChart
        {
            get
            {
                return _selectedChart;
            }

            // Only this class can assign ActiveChart, and PropertyChanged fires only when the
            // reference changes.
            private set
            {
                if (_selectedChart != value)
                {
                    _selectedChart = value;
                    this.OnPropertyChanged("ActiveChart");
                }
            }
        }

        [DonotObfuscate]
        public ObservableCollection<ILayoutElementViewModel> Documents
        {
            get
            {
                return _documents;
            }

            // The setter raises no PropertyChanged. Bindings follow additions and removals through
            // the ObservableCollection's own change events, not through replacement of the
            // collection.
            private set
            {
                this._documents = value;
            }
        }

        [DonotObfuscate]
        public ObservableCollection<IMenuItemViewModel> IndicatorsMenuItems
        {
            get
            {
                return this._indicatorsMenuItems;
            }

            // Like the other menu collections here, the private setter swaps the backing field
            // without raising PropertyChanged.
            private set
            {
                this._indicatorsMenuItems = value;
            }
        }

        [DonotObfuscate]
        public ObservableCollection<IMenuItemViewModel> ScriptsMenuItems
        {
            get
            {
                return this._scriptsMenuItems;
            }

            private set
            {
                this._scriptsMenuItems = value;
            }
        }

        [DonotObfuscate]
        public ObservableCollection<IMenuItemViewModel> EAsMenuItems
        {
            get
            {
                return this._eaMenuItems;
            }

            private set
            {
                this._eaMenuItems = value;
            }
        }

        [DonotObfuscate]
        public ObservableCollection<IMenuItemViewModel> LanguageMenuItems
        {
            get
            {
                return this._languageItems;
            }

            // The language menu is rebuilt by ChangeLanguageMenuInit, which DisconnectCommand
            // calls at the end of every logout.
            private set
            {
                this._languageItems = value;
            }
        }

        [DonotObfuscate]
        public ObservableCollection<IMenuItemViewModel> FontSizeMenuItems
        {
            get
            {
                return this._fontSizeMenuItems;
            }

            private set
            {
                this._fontSizeMenuItems = value;
            }
        }

        [DonotObfuscate]
        public ObservableCollection<IMenuItemViewModel> ColorThemeMenuItems
        {
            get
            {
                return this._colorThemeMenuItems;
            }

            // As with the other menu collections, consumers see changes through the collection's
            // contents, not through replacement of the collection.
            private set
            {
                this._colorThemeMenuItems = value;
            }
        }
        #endregion
    }
}
