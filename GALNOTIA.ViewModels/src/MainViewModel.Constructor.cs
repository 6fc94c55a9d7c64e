/*
 * Builds the main window's view model: it wires every menu and toolbar command, the document and
 * menu collections, message subscriptions and core events, and starts a once-a-second server-time
 * timer. Later behaviour is driven by property-change notifications routed through the
 * OnPropertyChanged override, which updates the title and connection flags, logs trade-date
 * changes, refreshes the active chart and runs the session-expiry countdown logic. The private
 * helpers build the language and font-size menus and resolve help-menu text and per-language links
 * from the current culture in the core settings. Core services, settings and the broker all come
 * from the single ICore passed to the constructor.
 */
namespace GALNOTIA.ViewModels
{
    #region Using

    using System;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Diagnostics;
    using System.Globalization;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Xml.Serialization;

    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.CommandWpf;
    using GalaSoft.MvvmLight.Messaging;

    using NLog;

    using GALNOTIA.Common;
    using GALNOTIA.Common.Classes;
    using GALNOTIA.Common.Enums;
    using GALNOTIA.IBroker;
    using GALNOTIA.Interfaces;
    using GALNOTIA.Interfaces.UserCode;
    using GALNOTIA.MVVM;
    using GALNOTIA.UserSettings;
    using GALNOTIA.ViewModelInterfaces;
    using GALNOTIA.ViewModelInterfaces.Classes;
    using GALNOTIA.Views;

    using FxServerAdapter;

    using zaldeMex.Languages;
    using zaldeMex.Settings;

    using AvalonWizard;
    using AvalonWizard.Mvvm;

    using GALNOTIA.ViewModels.Helpers;

    #endregion

    public partial class MainViewModel : GALNOTIA.MVVM.ViewModelBase, IMainViewModel, ILayoutProvider
    {
        #region Constructor

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MainViewModel(ICore core)
        {
            Log.Log(NLog.LogLevel.Trace, "#1");
            // Any exception during setup is logged and swallowed, so the instance is still created
            // with only the members assigned before the failure.
            try
            {
                _core = core;
                this._isWaiting = false;
                this._showChangeConnectionMenu = false;

                // On a price theme change, the style path is chosen from the current theme and the
                // core reloads styles from it; if the theme is neither Theme1 nor Theme2, the path
                // stays empty and LoadStyle still receives it.
                _core.Settings.PriceThemeChanged += (sender, e) =>
                    {
                        _tempLayoutPath = string.Empty;

                        if (CurrentPriceTheme == PriceThemeEnum.Theme1)
                        {
                            _tempLayoutPath = __Res.AppTheme_Std;
                        }

                        if (CurrentPriceTheme == PriceThemeEnum.Theme2)
                        {
                            _tempLayoutPath = __Res.AppTheme_Rds;
                        }

                        _core.LoadStyle(_tempLayoutPath);
                    };

                // The title starts as the platform name alone; OnPropertyChanged appends " - " and
                // the account login once connected and restores this form on disconnect.
                this.AppTitle = FxConstants.GetPlatformName(_core.CurrentCluture);
                this._isConnected = false;
                this.yZ0t0dp7qq = false;
                this._isManualConnected = false;
                this._isPathConnected = false;

                _connectionPathMenuItems = new ObservableCollection<IMenuItemViewModel>();

                this._isAccountExpanded = false;

                LoadedCommand = new RelayCommand(this.Loaded);

                ClosingCommand = new RelayCommand(this.ApplicationClosing);

                DoubleClickCommand = new RelayCommand(this.ScrollValueUpdate);

                LoginCommand = new RelayCommand(this.CallLogin);

                this.ActivateChartCommand = new RelayCommand(this.CallRefreshChart);

                this.ShowCodeEditor = new RelayCommand(this.LoadCode);

                NewChart = new RelayCommand(this.CreateNewMdiChart);

                this.WatchList = new RelayCommand(this.ShowMarketWatch);
                this.Journal = new RelayCommand(this.ShowJournal);

                this.WithdrawHistory = new RelayCommand(this.ShowWithdrawHistory);
                this.PriceAlertHistory = new RelayCommand(this.ShowPriceAlertHistory);
                this.NewsCommand = new RelayCommand(this.ShowNewsWindow);
                this.AnnouncementCommand = new RelayCommand(this.ShowAnalyticsSchedule);
                this.Output = new RelayCommand(this.ActivateOutputWindow);
                this.DisplayChangeConnectionMenuCommand = new RelayCommand(this.CallChangeConnection);
                this.LockScreenCommand = new RelayCommand(this.ScreenLock);
                this.EventSoundSettingCommand = new RelayCommand(this.ShowEventSoundSettings);
                this.ExitCommand = new RelayCommand(this.Close);
                this.ChartSettingsCommand = new RelayCommand(this.ChartSettings);

                this.SaveWorkspaceCommand = new RelayCommand(this.SaveWorkspaceDialog);
                this.LoadWorkspaceCommand = new RelayCommand(this.LoadWorkspaceDialog);
                this.LoadDefaultWorkspaceCommand = new RelayCommand(this.LoadDefaultWorkspace);

                this.PlaceTrade = new RelayCommand(this.PlaceTradeCommandAction);
                this.Orders = new RelayCommand(this.ActivateOrdersWindow);
                this.ExecutedOrders = new RelayCommand(this.ActivateExecuteOrdersWindow);
                this.CancelledOrders = new RelayCommand(this.CancelledOrdersCommandAction);
                // A factory is handed over instead of an instance, so an OrdersHistoryViewModel is
                // built only when ShowLayoutElement invokes it, each time with the shared core.
                this.OrdersHistory = new RelayCommand(() => ShowLayoutElement(() => new OrdersHistoryViewModel(_core)));
                this.LiquidatePositions = new RelayCommand(this.LiquidatePositionCommand);
                this.OpenPositions = new RelayCommand(this.OpenPositionsCommand);
                this.OpenPositionsSummary = new RelayCommand(this.OpenPositionsSummaryCommand);
                this.Liquidations = new RelayCommand(this.LiquidationsCommand);

                this.ConfigContractLotSizeCommand = new RelayCommand(this.ContractDefaultsCommand);
                this.EditPriceAlertCommand = new RelayCommand(this.PriceAlert);
                this.ChangePasswordCommand = new RelayCommand(this.ChangePasswordExecute);
                this.LogoutCommand = new RelayCommand(this.DisconnectCommand);

                this.ChangePriceThemeCommand = new RelayCommand(this.ChangeTheme);
                //Place trade orders
                this.PlaceMarketOrder = new RelayCommand(this.PlaceMarketOrderAcion);
                this.PlaceEntryOrder = new RelayCommand(this.PlaceLimitOrderCommand);
                this.PlaceSingleLiquidation = new RelayCommand(this.QuickMarket);
                this.PlaceLiquidationOrders = new RelayCommand(this.QuickLimit);
                this.PlaceLiquidationAll = new RelayCommand(this.LiquidateCommand);
                this.ViewStatement = new RelayCommand(this.StatementCommand);
                this.ViewCalculator = new RelayCommand(this.CalculatorCommand);

                this.ChangeWatchListCommand = new RelayCommand(this.EditActiveMarketWatchListCommand);

                this.RefreshCommand = new RelayCommand(this.RefreshChartCommand);
                this.ChartResetCommand = new RelayCommand(this.ResetChartCommand);
                this.AboutCommand = new RelayCommand(this.AboutCommandAction);
                this.ShowDisclaimersCommand = new RelayCommand(this.ShowDisclaimersCommandAction);

                this.InvokeCalculatorCommand = new RelayCommand(this.ExternalCalculatorCommand);

                this.InvokeBrowserActionCommand = new RelayCommand<string>(this.LaunchLink);
                this.InvokeWebViewActionCommand = new RelayCommand<string>(this.LaunchLinkEmbedded);
                ShowDepositCommand = new RelayCommand<string>(this.DepositCommand);
                ShowWithdrawCommand = new RelayCommand<string>(this.WithdrawlCommand);
                FastTradingCommand = new Command(this.StartFastTrading);

                // The handler is attached right after creation so every later add or remove of a
                // layout document reaches OnCollectionChanged.
                Documents = new ObservableCollection<ILayoutElementViewModel>();
                Documents.CollectionChanged += new NotifyCollectionChangedEventHandler(OnCollectionChanged);

                IndicatorsMenuItems = new ObservableCollection<IMenuItemViewModel>();

                ScriptsMenuItems = new ObservableCollection<IMenuItemViewModel>();

                EAsMenuItems = new ObservableCollection<IMenuItemViewModel>();

                this.ZoomIn = new RelayCommand(this.ZoomInCommandAction);
                this.ZoomOut = new RelayCommand(this.ZoomOutCommandAction);

                this.IndicatorList = new RelayCommand(this.ShowIndicatorsList);
                this.ExpertAdvisorList = new RelayCommand(this.ShowExpertsAdvisorList);
                // The second delegate is the CanExecute check, so this command is disabled
                // whenever IsActiveChartExist returns false.
                this.ChartObjectsList = new RelayCommand(this.ShowChartObjectsList,
                                                         this.IsActiveChartExist);
                this.SaveChartTemplate = new RelayCommand(this.SaveChartTemplateAction);
                this.LoadChartTemplate = new RelayCommand(this.LoadChartTemplateAction);

                this.ChangeDatafeed = new RelayCommand(this.ChangeDatafeedCommandAction);
                // These initialisers read the current settings, so the language and font-size
                // menus start with the item matching the saved culture and font size already
                // checked.
                this.ChangeLanguageMenuInit();
                this.FontSizeMenuInit();
                this.HelpMenuInit();
                this.AccountMenuInit();
                this.FillCommands();
                this.FillThemeMenuItems();
                this.FillScriptMenuItems();
                this.LayoutItemResolver += this.CreateViewFromStorageParams;

                // Each subscription uses this instance as recipient; ResetSessionMessage is also
                // sent by this class itself when the user chooses to continue an expiring session.
                Messenger.Default.Register<LoginUserChangedMessage>(this, this.OnLoginUserChanged);
                Messenger.Default.Register<CloseLayoutElementMessage>(this, this.ActiveChart_OnClosing);
                Messenger.Default.Register<LoadWorkspaceMessage>(this, LoadWorkspaceMessageAction);
                Messenger.Default.Register<ChangeFontSizeMessage>(this, this.OnChangeFontSize);
                Messenger.Default.Register<ActivateChartMessage>(this, this.OnActivateChart);
                Messenger.Default.Register<ResetSessionMessage>(this, this.OnResetSession);
                // A selected-symbol message opens a chart from a SymbolInfo that carries only the
                // symbol name.
                Messenger.Default.Register<SelectedSymbolChangedMessage>(this, m => this.OpenChart(new GALNOTIA.DataServer.CommonObjects.SymbolInfo { Name = m.Symbol }));

                // Data-provider and broker events are subscribed here, so connection, heartbeat,
                // trade-date and logon notifications can arrive as soon as the constructor
                // returns.
                this._core.DataProvider.ConnectionStatusChanged += this.OnConnectionChanged;
                this._core.DataProvider.SystemMessageReceived += this.OnSystemEvent;
                this._core.DataProvider.ServerMessage += OnLogMessage;
                this._core.Broker.TradeDateChanged += this.OnTradeDateChanged;
                this._core.Broker.ServerTimeReceived += this.OnHeartBeat;
                this._core.Broker.LogonCompleted += this.Broker_LogonCompleted;
                // The account panel starts expanded only when the platform flag asks for it; a
                // later disconnect collapses it in OnPropertyChanged.
                if (FxConstants.DisplayAccountMenu)
                {
                    this.IsAccountExpanded = true;
                }

                this._core.CodeManager.CodeUpdated += this.OnUserCodeChanged;
                this._core.AlertManager.NewAlert += this.ShowAlertViewOnNewAlert;
                // Any account update from the broker clears UpdatingAccount, whatever the update
                // contains.
                this._core.Broker.AccountUpdate += (sender, args) => this.UpdatingAccount = false;
                this._core.Broker.AnnouncementMessagesEvent += this.OnServerDateChanged;

                // System.Timers.Timer with AutoReset true raises Elapsed repeatedly on a
                // thread-pool thread; an Interval of 1e3 milliseconds makes OnServerTimeChanged
                // run about once a second from this point on.
                this._serverTimeTimer = new System.Timers.Timer();
                this._serverTimeTimer.AutoReset = true;
                this._serverTimeTimer.Elapsed += this.OnServerTimeChanged;
                this._serverTimeTimer.Interval = 1e3;
                this._serverTimeTimer.Start();
            }
            catch (Exception ex)
            {
                Log.Log(NLog.LogLevel.Error, ex, "while ActivateChartAction()");
            }
        }

        #endregion // Constructor

        #region Protected methods

        /// <summary>
        /// The on property changed.
        /// </summary>
        /// <param name="propertyName">
        /// The property name.
        /// </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnPropertyChanged(string propertyName)
        {
            // The base notification goes out first, so bindings see the new value before the side
            // effects below run.
            base.OnPropertyChanged(propertyName);

            // The property name is matched against FxConstants names; at most one branch runs per
            // notification, and unmatched names only get the base notification.
            if (propertyName == FxConstants.IsConnectedPropertyChanged)
            {
                if (IsConnected)
                {
                    // For example, a platform name P and login L give the title "P - L".
                    this.AppTitle = FxConstants.GetPlatformName(_core.CurrentCluture) + " - "
                        + _core.Broker.Account.Login;
                    // Risk returns to 1 on both connect and disconnect.
                    Risk = 1;
                    // While connected, exactly one of IsManualConnected and IsPathConnected is
                    // true, depending on whether the broker environment is manual.
                    IsManualConnected = _core.Broker.Environment.IsManual;
                    this.IsPathConnected = (!_core.Broker.Environment.IsManual);
                }
                else
                {
                    // The session-timeout timer is stopped and disposed on disconnect so its
                    // countdown does not keep running with no session.
                    if (this.checkSessionTimeout != null)
                    {
                        this.checkSessionTimeout.Enabled = false;
                        this.checkSessionTimeout.Dispose();
                    }

                    // Disconnecting clears every connection flag and returns the title to the bare
                    // platform name.
                    this.IsAccountExpanded = false;
                    IsManualConnected = false;
                    this.IsPathConnected = false;
                    this.yZ0t0dp7qq = false;
                    Risk = 1;
                    this.AppTitle = FxConstants.GetPlatformName(_core.CurrentCluture);
                }
            }
            else if (propertyName == FxConstants.TradeDatePropertyChanged)
            {
                // DateTime.MinValue counts as an unset trade date, so nothing is logged for it.
                if (TradeDate != DateTime.MinValue)
                {
                    // The log time keeps the local clock reading but carries
                    // DateTimeKind.Unspecified instead of Local.
                    LogReceiver.AddLogMessage(
                        new LogMessageViewModel
                            {
                                Time =
                                    new DateTime(
                                    DateTime.Now.Ticks,
                                    DateTimeKind.Unspecified),
                                Level = "Info",
                                Message = string.Format(
                                Messages.TRADE_DATE_CHANGED_MESSAGE_FORMAT, 
                                TradeDate)
                            });
                }
            }
            else if (propertyName == FxConstants.ActivatedChanged)
            {
                if (this.Activated)
                {
                    mFViewModelBase.ActivateViews();
                }
            }
            else if (propertyName == FxConstants.ActiveChartChanged)
            {
                // The active chart is recomputed from GetActiveChart each time this notification
                // is raised.
                this.ActiveChart = this.GetActiveChart();
            }
            else if (propertyName == FxConstants.AccountBalancePropertyChanged)
            {
                // Each account balance notification triggers SessionTimeoutServer.
                this.SessionTimeoutServer();
            }
            else if (propertyName == FxConstants.SessionTimePropertyChanged)
            {
                // A negative remaining time ends the session: the countdown stops, any expiry
                // dialog is dismissed, and the logout is queued.
                if (this.SessionTime < 0)
                {
                    this.checkSessionTimeout.Enabled = false;
                    SessionDialogViewModel.DismissMessage();

                    // The countdown ticks on a timer thread; the logout closes the tabs on the UI
                    // thread.
                    _core.ViewFactory.BeginInvokeInUI(() => DisconnectCommand(true));
                }
                else if (((this.SessionTime < this.SessionTimeout - this.SessionTimeoutAlert))
                         && (this._isSessionExpiryWarningShown != true))
                {
                    this._isSessionExpiryWarningShown = true;
                    // DisplayMessage blocks until the user answers the Yes/No prompt; a true
                    // result is treated as a request to keep the session.
                    bool isContinue = SessionDialogViewModel.DisplayMessage(
                        this._core,
                        ViewNamesTitles.ResourceManager.GetString(
                        ViewNamesTitles.PopupSessionExpire, 
                        this._core.CurrentCluture), 
                        MessageHelper.GetErrorMessage(
                        Messages.SESSION_EXPIRING_MESSAGE, 
                        this._core.CurrentCluture), 
                        MessageBoxButtonEnum.YesNo);
                    // The flag stays set until the session time rises back above the threshold,
                    // so the warning can show again on a later drop below the threshold.

                    if (isContinue)
                    {
                        // background to reset session
                        Messenger.Default.Send(new ResetSessionMessage());
                    }
                }
                else if (this.SessionTime >= this.SessionTimeout - this.SessionTimeoutAlert)
                {
                    // Rising back to or above the threshold re-arms the warning for the next drop.
                    this._isSessionExpiryWarningShown = false;
                }
            }
        }

        #endregion // Protected methods

        #region Private Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ChangeLanguageMenuInit()
        {
            // The collection is replaced rather than cleared, so each call rebuilds the menu from
            // scratch.
            LanguageMenuItems = new ObservableCollection<IMenuItemViewModel>();
            var enGb = new CultureInfo(FxConstants.CULTURE_ENGLISH);
            var chsCn = new CultureInfo(FxConstants.CULTURE_CHINESE_SIMPLIFIED);
            var chtHk = new CultureInfo(FxConstants.CULTURE_CHINESE_TRADITIONAL);
            var jaJp = new CultureInfo(FxConstants.CULTURE_JAPANESE);

            // Each language appears only when its platform option is enabled, in the fixed order
            // English, Simplified Chinese, Traditional Chinese, Japanese; with every option off
            // the menu is empty.
            if (FxConstants.OptionEnglish)
            {
                // An item is checked when its culture name equals the culture string stored in
                // settings, and choosing it calls ChangeLanguage with that CultureInfo.
                LanguageMenuItems.Add(
                    new MenuItemViewModel<CultureInfo>(
                        enGb, 
                        enGb.EnglishName, 
                        this.ChangeLanguage)
                        {
                            IsChecked =
                                enGb.Name ==
                                this._core.Settings.CurrentCulture
                        });
            }

            if (FxConstants.OptionSimplifiedChinese)
            {
                // The Chinese entries take their labels from the Messages resources, while English
                // uses the culture's English name and Japanese its native name.
                LanguageMenuItems.Add(
                    new MenuItemViewModel<CultureInfo>(
                        chsCn, 
                        Messages.MNU_Country_Simp_Chinese, 
                        this.ChangeLanguage)
                        {
                            IsChecked =
                                chsCn.Name ==
                                this._core.Settings.CurrentCulture
                        });
            }

            if (FxConstants.OptionTraditionalChinese)
            {
                LanguageMenuItems.Add(
                    new MenuItemViewModel<CultureInfo>(
                        chtHk, 
                        Messages.MNU_Country_Trad_Chinese, 
                        this.ChangeLanguage)
                        {
                            IsChecked =
                                chtHk.Name ==
                                this._core.Settings.CurrentCulture
                        });
            }

            if (FxConstants.OptionJapanese)
            {
                LanguageMenuItems.Add(
                    new MenuItemViewModel<CultureInfo>(
                        jaJp, 
                        jaJp.NativeName, 
                        this.ChangeLanguage)
                        {
                            IsChecked =
                                jaJp.Name ==
                                this._core.Settings.CurrentCulture
                        });
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FontSizeMenuInit()
        {
            FontSizeMenuItems = new ObservableCollection<IMenuItemViewModel>();
            var enGb = new CultureInfo(FxConstants.CULTURE_ENGLISH);
            var chsCn = new CultureInfo(FxConstants.CULTURE_CHINESE_SIMPLIFIED);
            var chtHk = new CultureInfo(FxConstants.CULTURE_CHINESE_TRADITIONAL);
            var jaJp = new CultureInfo(FxConstants.CULTURE_JAPANESE);

            string[] fontNameList;
            // The font-size labels follow the current culture; any culture other than the three
            // checked falls back to the English names.
            if (this._core.Settings.CurrentCulture == chsCn.Name)
            {
                fontNameList = FxConstants.FontNamesHans;
            }
            else if (this._core.Settings.CurrentCulture == chtHk.Name)
            {
                fontNameList = FxConstants.FontNamesHant;
            }
            else if (this._core.Settings.CurrentCulture == jaJp.Name)
            {
                fontNameList = FxConstants.FontNamesJa;
            }
            else
            {
                fontNameList = FxConstants.FontNamesEn;
            }

            // The name list sets the item count, and FontSizes is read at the same index, so
            // FontSizes must hold at least as many entries as the chosen name list.
            for (int fontSizeValue = 0; fontSizeValue < fontNameList.Length; fontSizeValue++)
            {
                // Each item carries its numeric size for ChangeFontSize and is checked when that
                // size equals the saved ScreenFontSize.
                FontSizeMenuItems.Add(
                    new MenuItemViewModel<int>(
                        FxConstants.FontSizes[fontSizeValue], 
                        fontNameList[fontSizeValue], 
                        this.ChangeFontSize)
                        {
                            IsChecked =
                                FxConstants.FontSizes[fontSizeValue] ==
                                this._core.Settings.ScreenFontSize
                        });
            }
            // The notification is raised explicitly because FontSizeMenuItems was replaced with a
            // new collection, which bindings would not otherwise see.
            this.OnPropertyChanged(FxConstants.FontSizeMenuItemsPropertyChanged);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetHelpMenuResource(MenuItemNames name)
        {
            // Names without a case below leave the result as the empty string it starts with.
            string strResource = "";
            switch (name)
            {
                case MenuItemNames.OnlineCS:
                    strResource = Messages.MNU_HelpMenuOnlineCS;
                    break;
                case MenuItemNames.QQ:
                    strResource = Messages.MNU_HelpMenuQQ;
                    break;
                case MenuItemNames.ExpertCommentary:
                    strResource = Messages.MNU_HelpMenuExpertCommentary;
                    break;
                case MenuItemNames.Tutorial:
                    strResource = Messages.MNU_HelpMenuTutorial;
                    break;
                case MenuItemNames.EconData:
                    strResource = Messages.MNU_HelpMenuEconData;
                    break;
                case MenuItemNames.ContactUs:
                    strResource = Messages.MNU_HelpMenuContactUs;
                    break;
                default:
                    break;
            }

            return strResource;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetURLMenuAccodingToLanguage(MenuItemConfig menu)
        {
            var chsCn = new CultureInfo(FxConstants.CULTURE_CHINESE_SIMPLIFIED);
            var chtHk = new CultureInfo(FxConstants.CULTURE_CHINESE_TRADITIONAL);
            var jaJp = new CultureInfo(FxConstants.CULTURE_JAPANESE);

            // Cultures are checked in the order Simplified Chinese, Traditional Chinese, Japanese,
            // and the first match returns that language's URL.
            if (this._core.Settings.CurrentCulture == chsCn.Name)
            {
                return menu.UrlHans;
            }

            if (this._core.Settings.CurrentCulture == chtHk.Name)
            {
                return menu.UrlHant;
            }

            if (this._core.Settings.CurrentCulture == jaJp.Name)
            {
                return menu.UrlJa;
            }

            // English and every other culture fall back to the English URL.
            return menu.UrlEN;
        }

        #endregion Private Methods
    }
}
