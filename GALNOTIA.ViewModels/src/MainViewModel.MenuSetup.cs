/*
 * Part of the main window's view model that fills its menus and menu-bound properties and reacts
 * to broker and layout events. The Fill methods read static menu configuration, the current color
 * theme, account flags and the user-code manager, then set the properties that the menus bind to.
 * Connection, account and user-code handlers mostly marshal their work onto the UI thread through
 * the view factory. The Show methods open a dockable panel, or bring forward the one already in
 * Documents. Filling the deposit and withdrawal settings ends by restarting the once-per-second
 * session countdown timer.
 */
namespace GALNOTIA.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Threading;
    using System.Timers;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using GalaSoft.MvvmLight.Command;
    using GALNOTIA.Common;
    using GALNOTIA.Common.Classes;
    using GALNOTIA.Common.Enums;
    using GALNOTIA.Common.Log;
    using GALNOTIA.Interfaces;
    using GALNOTIA.Interfaces.UserCode;
    using GALNOTIA.MVVM;
    using GALNOTIA.Views;
    using GALNOTIA.ViewModelInterfaces;
    using zaldeMex.Languages;
    using zaldeMex.Settings;
    using NLog;
    using GALNOTIA.ViewModels.Properties;
    using GALNOTIA.UserSettings;


    public partial class MainViewModel: ViewModelBase, IMainViewModel, ILayoutProvider
    { 
        /// <summary>
        /// Picks a menu icon by item name and theme: the NewAge theme gets the Black variant and
        /// every other theme gets the White one. Tutorial and EconData share the expert-commentary
        /// pair, and Deposit shares the online-CS pair. Any name not listed, ContactUs for example,
        /// returns null, so that menu entry shows no icon.
        /// </summary>
        ImageSource GetImageSource(MenuItemNames url)
        {
            if (url == MenuItemNames.OnlineCS) return (_core.Settings.ColorTheme == ColorThemeEnum.NewAge) ? ConvertToImageSource(Properties.Resources.Online_CS_Black) : ConvertToImageSource(Properties.Resources.Online_CS_White);
            if (url == MenuItemNames.QQ) return (_core.Settings.ColorTheme == ColorThemeEnum.NewAge) ? ConvertToImageSource(Properties.Resources.QQ_Black) : ConvertToImageSource(Properties.Resources.QQ_White);
            if (url == MenuItemNames.ExpertCommentary) return (_core.Settings.ColorTheme == ColorThemeEnum.NewAge) ? ConvertToImageSource(Properties.Resources.Expert_Commentary_Black) : ConvertToImageSource(Properties.Resources.Expert_Commentary_White);
            if (url == MenuItemNames.Tutorial) return (_core.Settings.ColorTheme == ColorThemeEnum.NewAge) ? ConvertToImageSource(Properties.Resources.Expert_Commentary_Black) : ConvertToImageSource(Properties.Resources.Expert_Commentary_White);
            if (url == MenuItemNames.EconData) return (_core.Settings.ColorTheme == ColorThemeEnum.NewAge) ? ConvertToImageSource(Properties.Resources.Expert_Commentary_Black) : ConvertToImageSource(Properties.Resources.Expert_Commentary_White);
            if (url == MenuItemNames.Deposit) return (_core.Settings.ColorTheme == ColorThemeEnum.NewAge) ? ConvertToImageSource(Properties.Resources.Online_CS_Black) : ConvertToImageSource(Properties.Resources.Online_CS_White);

            return null;
        }
        
        /// <summary>
        /// Fills up to three generic help-menu slots from the configured additional items. Items
        /// that are not provided, and the names filtered out below, are dropped. The rest are
        /// ordered by Sequence.
        /// </summary>
        void FillHelpMenuItems()
        {
            var additionalItems = FxConstants.HelpMenuAdditionalItems.Where(
                x => x.IsProvided &&
                !(x.Name == MenuItemNames.Tutorial || 
                x.Name == MenuItemNames.EconData ||
                x.Name == MenuItemNames.ContactUs ||
                x.Name == MenuItemNames.Deposit ||
                x.Name == MenuItemNames.Deposit ||
                x.Name == MenuItemNames.Withdrawal ||
                x.Name == MenuItemNames.Withdrawal)
                ).OrderBy(x => x.Sequence).ToArray();

            // Holds only the items whose URL resolved to a non-empty string. Each copy stores that
            // resolved URL in UrlEN, whatever language was used to pick it.
            List<MenuItemConfig> listMenus = new List<MenuItemConfig>();
            string url;

            foreach( MenuItemConfig c in additionalItems )
            {
                // The URL is chosen for the current language and then passed through the app
                // launcher. An empty result removes the item, so later items move up a slot.
                url = Util.GetURLFromAppLauncher(GetURLMenuAccodingToLanguage(c));

                if( !string.IsNullOrEmpty(url) )
                {
                    listMenus.Add(new MenuItemConfig
                    {
                        Name = c.Name,
                        UrlEN = url,
                        IsProvided = c.IsProvided,
                        Sequence = c.Sequence,
                    });
                }
            }

            // Slots are filled by position in the filtered list. With five candidates of which one
            // has no URL, four remain, slots 1 to 3 take the first three, and the fourth is not
            // shown. The Has flags are only ever set to true here, so an unused slot keeps its
            // earlier value.
            if( listMenus.Count > 0 )
            {
                MenuItemConfig HelpMenuAdditionalItem1 = listMenus[0];

                HasHelpMenuAdditional1 = true;

                HelpMenuHeader1 = GetHelpMenuResource(HelpMenuAdditionalItem1.Name);
                HelpMenuCommandParam1 = HelpMenuAdditionalItem1.UrlEN;
                HelpMenuImageSource1 = GetImageSource(HelpMenuAdditionalItem1.Name);
            }

            if( listMenus.Count > 1 )
            {
                MenuItemConfig HelpMenuAdditionalItem2 = listMenus[1];

                HasHelpMenuAdditional2 = true;

                HelpMenuHeader2 = GetHelpMenuResource(HelpMenuAdditionalItem2.Name);
                HelpMenuCommandParam2 = HelpMenuAdditionalItem2.UrlEN;
                HelpMenuImageSource2 = GetImageSource(HelpMenuAdditionalItem2.Name);
            }

            if( listMenus.Count > 2 )
            {
                MenuItemConfig HelpMenuAdditionalItem3 = listMenus[2];

                HasHelpMenuAdditional3 = true;

                HelpMenuHeader3 = GetHelpMenuResource(HelpMenuAdditionalItem3.Name);
                HelpMenuCommandParam3 = HelpMenuAdditionalItem3.UrlEN;
                HelpMenuImageSource3 = GetImageSource(HelpMenuAdditionalItem3.Name);
            }

            // Change notification for the header properties is raised explicitly here, once all
            // three slots have been assigned.
            OnPropertyChanged("HelpMenuHeader1");
            OnPropertyChanged("HelpMenuHeader2");
            OnPropertyChanged("HelpMenuHeader3");
        }

        /// <summary>
        /// Sets the dedicated Tutorial, EconData and ContactUs entries straight from their own
        /// configuration items. Visibility follows IsProvided alone. The URL is still resolved even
        /// when the item is hidden and may come out empty.
        /// </summary>
        void FillHelpMenuItemsSetting()
        {
            HasHelpMenuTutorial = FxConstants.TutorialMenuItem.IsProvided;
            HelpMenuHeaderTutorial = GetHelpMenuResource( FxConstants.TutorialMenuItem.Name );
            HelpMenuCommandParamTutorial = Util.GetURLFromAppLauncher(GetURLMenuAccodingToLanguage(FxConstants.TutorialMenuItem));
            HelpMenuImageSourceTutorial = GetImageSource( FxConstants.TutorialMenuItem.Name );

            HasHelpMenuEconData = FxConstants.EconDataMenuItem.IsProvided;
            HelpMenuHeaderEconData = GetHelpMenuResource( FxConstants.EconDataMenuItem.Name );
            HelpMenuCommandParamEconData = Util.GetURLFromAppLauncher(GetURLMenuAccodingToLanguage(FxConstants.EconDataMenuItem));
            HelpMenuImageSourceEconData = GetImageSource( FxConstants.EconDataMenuItem.Name );

            HasHelpMenuContactUs = FxConstants.ContactUsMenuItem.IsProvided;
            HelpMenuHeaderContactUs = GetHelpMenuResource(FxConstants.ContactUsMenuItem.Name);
            HelpMenuCommandParamContactUs = Util.GetURLFromAppLauncher(GetURLMenuAccodingToLanguage(FxConstants.ContactUsMenuItem));
            HelpMenuImageSourceContactUs = GetImageSource(FxConstants.ContactUsMenuItem.Name);
        }


        /// <summary>
        /// Decides whether deposit and withdrawal are offered and which URL and web mode each one
        /// opens. The account's EnableOnline values act as three states: -1 falls back to the
        /// configured IsProvided, 0 forces the entry off and 1 forces it on. Any other value leaves
        /// the flag as it was.
        /// </summary>
        void FillDepositWithdrawalSetting()
        {
            try
            {
                Log.Log(LogLevel.Info, "Func [FillDepositWithdrawalSetting] starts");
                // On a Live environment the web mode and URL come from the live menu items. On any
                // other environment they come from the Demo items. In both branches the
                // availability fallback reads the non-demo items' IsProvided.
                if (_core.Broker.Environment.EnvironmentType == EnvironmentEnum.Live)
                {
                    if (AccountInfo.EnableOnlineDeposit == -1)
                    {
                        HasDepositFunction = FxConstants.DepositMenuItem.IsProvided;
                    }
                    else if (AccountInfo.EnableOnlineDeposit == 0)
                    {
                        HasDepositFunction = false;
                    }
                    else if (AccountInfo.EnableOnlineDeposit == 1)
                    {
                        HasDepositFunction = true;
                    }

                    DepositWebMode = FxConstants.DepositMenuItem.WebMode;
                    DepositUrl = Util.GetURLFromAppLauncher(GetURLMenuAccodingToLanguage(FxConstants.DepositMenuItem));

                    if (AccountInfo.EnableOnlineWithdrawal == -1)
                    {

                        HasWithdrawalFunction = FxConstants.WithdrawalMenuItem.IsProvided;
                    }
                    else if (AccountInfo.EnableOnlineWithdrawal == 0)
                    {
                        HasWithdrawalFunction = false;
                    }
                    else if (AccountInfo.EnableOnlineWithdrawal == 1)
                    {
                        HasWithdrawalFunction = true;
                    }

                    WithdrawalWebMode = FxConstants.WithdrawalMenuItem.WebMode;
                    WithdrawalUrl = Util.GetURLFromAppLauncher(GetURLMenuAccodingToLanguage(FxConstants.WithdrawalMenuItem));
                }
                else
                {
                    if (AccountInfo.EnableOnlineDeposit == -1)
                    {
                        HasDepositFunction = FxConstants.DepositMenuItem.IsProvided;
                    }
                    else if (AccountInfo.EnableOnlineDeposit == 0)
                    {
                        HasDepositFunction = false;
                    }
                    else if (AccountInfo.EnableOnlineDeposit == 1)
                    {
                        HasDepositFunction = true;
                    }


                    DepositWebMode = FxConstants.DepositDemoMenuItem.WebMode;
                    DepositUrl = Util.GetURLFromAppLauncher(GetURLMenuAccodingToLanguage(FxConstants.DepositDemoMenuItem));

                    if (AccountInfo.EnableOnlineWithdrawal == -1)
                    {

                        HasWithdrawalFunction = FxConstants.WithdrawalMenuItem.IsProvided;
                    }
                    else if (AccountInfo.EnableOnlineWithdrawal == 0)
                    {
                        HasWithdrawalFunction = false;
                    }
                    else if (AccountInfo.EnableOnlineWithdrawal == 1)
                    {
                        HasWithdrawalFunction = true;
                    }

                    WithdrawalWebMode = FxConstants.WithdrawalDemoMenuItem.WebMode;
                    WithdrawalUrl = Util.GetURLFromAppLauncher(GetURLMenuAccodingToLanguage(FxConstants.WithdrawalDemoMenuItem));

                }

                // Combined flag for a shared deposit/withdrawal menu: true when either one is
                // available.
                HasDepositWithdrawalFunction = HasDepositFunction || HasWithdrawalFunction;
            }
            catch (Exception e)
            {
                // Errors are logged rather than rethrown, so the steps after the catch still run
                // with whatever flags were already set.
                Log.Log(LogLevel.Error, e, "Exception error in FillDepositWithdrawalSetting.");
            }

            // Recomputed outside the try so the combined flag stays consistent with the individual
            // flags even when the block above threw part-way.
            HasDepositWithdrawalFunction = HasDepositFunction || HasWithdrawalFunction;

            // The session countdown is restarted every time these settings are refilled.
            CheckSessionTimeout();
        }

        /// <summary>
        /// Starts a countdown of alert plus disconnect seconds from the broker account. For
        /// example, an alert of 60 and a disconnect of 30 give SessionTimeout 90, and SessionTime
        /// then counts 90, 89 and so on, one step per second. A non-positive alert value returns
        /// before any timer is touched.
        /// </summary>
        void CheckSessionTimeout()
        {
            FirstClosed = false;
            SessionTimeoutAlert = _core.Broker.Account.sesstimeoutalert;
            if (SessionTimeoutAlert <= 0) return;

            SessionTimeout = SessionTimeoutAlert + _core.Broker.Account.sesstimeoutdisconn;

            // The countdown starts from the full timeout on every call.
            SessionTime = SessionTimeout;
            // A new timer is created on every call; the previous one is stopped and
            // unsubscribed first, so repeated calls leave only one timer ticking.
            if (checkSessionTimeout != null)
            {
                checkSessionTimeout.Enabled = false;
                checkSessionTimeout.Elapsed -= onTimedCheckSessionTimeout;
                checkSessionTimeout.Dispose();
            }
            // AutoReset with a 1000 ms interval raises Elapsed every second until the timer is
            // disabled. Without a SynchronizingObject it is raised on a thread-pool thread.
            checkSessionTimeout = new System.Timers.Timer();
            checkSessionTimeout.AutoReset = true;
            checkSessionTimeout.Interval = 1000;
            checkSessionTimeout.Elapsed += onTimedCheckSessionTimeout;
            checkSessionTimeout.Enabled = true;
        }

        /// <summary>
        /// Ticks SessionTime down by one per elapsed second. No lower bound is applied here, so it
        /// can go below zero.
        /// </summary>
        void onTimedCheckSessionTimeout(object sender, ElapsedEventArgs e)
        {
            SessionTime = SessionTime - 1;
        }


        /// <summary>
        /// Builds a new collection of the two theme entries rather than clearing the old one. That
        /// is why the property change for ColorThemeMenuItems is raised at the end. An entry is
        /// checked only if it equals the current setting, so no entry is checked for any other
        /// theme.
        /// </summary>
        void FillThemeMenuItems()
        {
            ColorThemeMenuItems = new ObservableCollection<IMenuItemViewModel>();

            ColorThemeMenuItems.Add(new MenuItemViewModel<ColorThemeEnum>(
                ColorThemeEnum.NewAge,
                Messages.COLOR_THEME1,
                _ => ChangeColorTheme( _ ) )
                {
                    IsChecked = ( ColorThemeEnum.NewAge == _core.Settings.ColorTheme )
                });

            ColorThemeMenuItems.Add(new MenuItemViewModel<ColorThemeEnum>(
                ColorThemeEnum.Dark,
                Messages.COLOR_THEME2,
                _ => ChangeColorTheme( _ ) )
                {
                    IsChecked = ( ColorThemeEnum.Dark == _core.Settings.ColorTheme )
                });

            OnPropertyChanged("ColorThemeMenuItems");
        }

        /// <summary>
        /// Rebuilds the indicator, script and expert-adviser menus from the code manager.
        /// Indicators sort by DisplayName and the other two by Name. Each entry's action adds that
        /// object to the chart. The existing collections are cleared and refilled, so bindings keep
        /// the same instances.
        /// </summary>
        void FillScriptMenuItems()
        {
            IndicatorsMenuItems.Clear();
            foreach (var indicator in _core.CodeManager.Indicators.OrderBy(ind => ind.DisplayName))
            {
                IndicatorsMenuItems.Add(new MenuItemViewModel<IIndicator>(indicator, indicator.DisplayName, _ => AddIndicatorOnChart(_)));
            }

            ScriptsMenuItems.Clear();
            foreach (var script in _core.CodeManager.Scripts.OrderBy(script => script.Name))
            {
                ScriptsMenuItems.Add(new MenuItemViewModel<IScript>(script, script.Name, _ => AddScriptOnChart(_)));
            }

            EAsMenuItems.Clear();
            foreach (var ea in _core.CodeManager.ExpertAdvisers.OrderBy(ea => ea.Name))
            {
                EAsMenuItems.Add(new MenuItemViewModel<IExpertAdvisor>(ea, ea.Name, _ => AddExpertOnChart(_)));
            }
        }

        /// <summary>
        /// Creates the relay commands for the script, indicator and adviser editors and for global
        /// variables. None is given a CanExecute, so they are always enabled.
        /// </summary>
        void FillCommands()
        {
            NewScript = new RelayCommand(() => CreateScript());
            EditScript = new RelayCommand(() => EditSelectedScript());

            NewIndicator = new RelayCommand(() => CreateIndicator());
            EditIndicator = new RelayCommand(() => EditSelectedIndicator());

            NewAdvisor = new RelayCommand(() => CreateExpert());
            EditAdvisor = new RelayCommand(() => EditExpert());

            GlobalVariables = new RelayCommand(() => OnGlobalVariables());
        }

        /// <summary>
        /// Lists the environment's route names, using each one's array index as its menu value. The
        /// entry whose index equals the broker's current path index is checked. If that index is
        /// outside the array, none is checked.
        /// </summary>
        void FillConnectionPathsMenu()
        {
            ConnectionPathMenuItems.Clear();
            var names = _core.Broker.Environment.GetRouteNames();
            var currentPathIdx = _core.Broker.CurrentConnectionPathIndex;
            CurrentConnectionPath = _core.Broker.CurrentConnectionDescription;
            for (var i = 0; i < names.Length; ++i)
            {
                ConnectionPathMenuItems.Add(new MenuItemViewModel<int>(i,
                    names[i],
                    val => ChangePath(val))
                    {
                        IsChecked = (i == currentPathIdx),
                    });
            } 
        }

        /// <summary>
        /// Shows the global-variables editor as a modal dialog. The view model is disposed when the
        /// dialog returns.
        /// </summary>
        void OnGlobalVariables()
        {
            using (EditGlobalVariablesViewModel model = new EditGlobalVariablesViewModel(_core))
            {
                _core.ViewFactory.ShowDialogView<EditGlobalVariablesViewModel>(model);
            }
        }

        /// <summary>
        /// The closing element is disposed before it leaves Documents. ActiveChart is then
        /// recomputed from what remains.
        /// </summary>
        void ActiveChart_OnClosing(CloseLayoutElementMessage msg)
        {
            msg.ModelToClose.Dispose();
            Documents.Remove(msg.ModelToClose);
            ActiveChart = GetActiveChart();
        }

        /// <summary>
        /// The culture is copied onto whichever thread raised the event, so the Messages texts and
        /// formatting match the user's chosen language.
        /// </summary>
        void OnConnectionChanged(ConnectionStatus status, string error)
        {
            Thread.CurrentThread.CurrentUICulture = _core.CurrentCluture;
            Thread.CurrentThread.CurrentCulture = _core.CurrentCluture;

            switch (status)
            {
                // Reconnecting and Disconnected only log a message and clear IsConnected. Neither
                // one opens a dialog.
                case ConnectionStatus.Reconnecting:
                case ConnectionStatus.Disconnected:
                    LogReceiver.AddLogMessage(new LogMessageViewModel
                    {
                        Time = new DateTime(DateTime.Now.Ticks, DateTimeKind.Unspecified),
                        Level = "NOR",
                        Message = Messages.Disconnected,
                    });

                    Trace.WriteLine("MainViewModel OnConnectionChanged - NOT_CONNECTED ");

                    IsConnected = false;
                    break;

                // An error is logged like a disconnect, and it also shows the connection-lost
                // view, queued on the UI thread rather than opened from this thread.
                case ConnectionStatus.Error:
                    {
                        LogReceiver.AddLogMessage(new LogMessageViewModel
                        {
                            Time = new DateTime(DateTime.Now.Ticks, DateTimeKind.Unspecified),
                            Level = "NOR",
                            Message = Messages.Disconnected,
                        });

                        Trace.WriteLine("MainViewModel OnConnectionChanged - ERROR ");
                        IsConnected = false;
                        _core.ViewFactory.BeginInvokeInUI(() =>
                        {
                            mFViewModelBase.DisplayViewAndWait(_core, new ConnectionLostViewModel(_core));
                        });
                    }
                    break;

                // On connect, AccountInfo is refreshed and WPF is asked to re-evaluate command
                // CanExecute states, so connection-dependent commands update.
                case ConnectionStatus.Connected:
                    {
                        Trace.WriteLine("MainViewModel OnConnectionChanged - SUCCESS ");
                        IsConnected = true;

                        AccountInfo = _core.Broker.AccountInfo;
                        CommandManager.InvalidateRequerySuggested();

                        // The first logon after a logout, or after the start-up login was
                        // cancelled, restores the saved workspace.
                        _core.ViewFactory.BeginInvokeInUI(() =>
                        {
                            // The flag is cleared before the load, so a later reconnect does not
                            // reload the workspace again.
                            if (_isSavingForLogout)
                            {
                                _isSavingForLogout = false;
                                LoadWorkspace();
                            }
                        });
                    }
                    break;
            }
        }

        /// <summary>
        /// The account snapshot is reassigned on the UI thread, since AccountInfo feeds bound
        /// views.
        /// </summary>
        void OnAccountChanged()
        {
            Trace.WriteLine("MainViewModel OnAccountChanged ");

            _core.ViewFactory.BeginInvokeInUI(() =>
            {
                AccountInfo = _core.Broker.AccountInfo;
            });
        }

        void OnHistoryUpdated()
        {
            _core.ViewFactory.BeginInvokeInUI(() =>
            {

            });
        }

        void OnTradesUpdated()
        {
            _core.ViewFactory.BeginInvokeInUI(() =>
            {

            });
        }

        /// <summary>
        /// Keeps one instance of each panel type: an existing one is activated, otherwise the
        /// factory's result is added. SingleOrDefault requires at most one element of type T in
        /// Documents and throws if there are two. A factory that returns null throws
        /// InvalidOperationException.
        /// </summary>
        void ShowLayoutElement<T>(Func<T> createElement) where T : ILayoutElementViewModel
        {
            var existingElement = Documents.SingleOrDefault(_ => _ is T);
            if (existingElement == null)
            {
                var view = createElement();
                if (view == null) throw new InvalidOperationException();

                AddElement(view);
            }
            else
            {
                ActiveElement = existingElement;
            }
        }

        /// <summary>
        /// The rebuild is dispatched to the UI thread because it changes collections bound to the
        /// menus.
        /// </summary>
        void OnUserCodeChanged()
        {
            _core.ViewFactory.BeginInvokeInUI(() => FillScriptMenuItems());
        }

        /// <summary>
        /// Only checks its argument: a null or empty code throws ArgumentNullException with this
        /// text as the parameter name. Otherwise it does nothing.
        /// </summary>
        void OnChangeUserFontCode(string code)
        {
            if (string.IsNullOrEmpty(code)) throw new ArgumentNullException(
                "change font on broker requires not empty font code name");
        }

        /// <summary>
        /// Disposes and removes every element in Documents, charts and other panels alike, always
        /// taking index 0 until the collection is empty.
        /// </summary>
        void OnCloseAllCharts()
        {
            while (Documents.Count > 0)
            {
                Documents[0].Dispose();
                Documents.RemoveAt(0);
            }
        }

        /// <summary>
        /// The handler unsubscribes itself first, so further NewAlert events do not open more alert
        /// views from this subscription.
        /// </summary>
        void ShowAlertViewOnNewAlert(string ticket)
        {
            _core.AlertManager.NewAlert -= ShowAlertViewOnNewAlert;

            AlertViewModel alertView = new AlertViewModel(_core);
            _core.ViewFactory.ShowView<AlertViewModel>(alertView, OnAlertClosing);
        }

        /// <summary>
        /// Refuses with a warning when no chart instruments exist. Otherwise it asks for symbol,
        /// time frame and bar count in a modal selector.
        /// </summary>
        void CreateNewMdiChart()
        {
            UpdateChartsAndGraphsTimeZone();
            var instruments = _core.DataProvider.ChartInstruments;
            var symbols = instruments.Select(instr => instr.Symbol).ToList();

            if (symbols.Count == 0)
            {
                MessageDialogViewModel.DisplayMessage(_core, ViewNamesTitles.MSGBOX_WarningMsg, Messages.CHART_IS_NOT_AVAILABLE);
                return;
            }

            ChartSelectionViewModel selector = new ChartSelectionViewModel(_core, _core.DataProvider.ChartInstruments);
            var dialogResult = _core.ViewFactory.ShowDialogView<ChartSelectionViewModel>(selector);

            // ShowDialogView returns a nullable result, and both false and null count as
            // cancelled.
            if (dialogResult != true) return;

            ILayoutElementViewModel existingOrder=null;
            // An existing new-chart element is brought to the front if it is not already active. A
            // new chart is added afterwards in every case.
            existingOrder = Documents.Where(_ => _.ContentId == AddChartType.LAYOUTTAG_NEW_CHART).FirstOrDefault();

            if (existingOrder!=null)
            {
                if (!existingOrder.IsActive)
                {
                    ActiveElement = existingOrder;
                }
            }

            AddElement(new ChartViewModel(_core, selector.SelectedSymbol, selector.SelectedTimeFrame, selector.BarsCount));
        }

        /// <summary>
        /// Each Show method refreshes the chart and graph time zone first, then opens or activates
        /// its single panel through ShowLayoutElement.
        /// </summary>
        void ShowMarketWatch()
        {
            UpdateChartsAndGraphsTimeZone();
            ShowLayoutElement(() => new MarketWatchViewModel(_core));
        }

        void ShowJournal()
        {
            UpdateChartsAndGraphsTimeZone();
            ShowLayoutElement(() => new JournalViewModel(_core));
        }

        void ShowWithdrawHistory()
        {
            UpdateChartsAndGraphsTimeZone();
            ShowLayoutElement(() => new WithdrawHistoryViewModel(_core));
        }

        void ShowPriceAlertHistory()
        {
            UpdateChartsAndGraphsTimeZone();
            ShowLayoutElement(() => new PriceAlertHistoryViewModel(_core));
        }

        void ShowNewsWindow()
        {
            UpdateChartsAndGraphsTimeZone();
            ShowLayoutElement(() => new NewsViewModel(_core));
        }

        void ShowAnalyticsSchedule()
        {
            UpdateChartsAndGraphsTimeZone();
            ShowLayoutElement(() => new AnnouncementViewModel(_core));
        }
    }
}
