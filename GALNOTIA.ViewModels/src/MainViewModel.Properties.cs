/*
 * Exposes the main window's state as bindable properties: help menu entries, deposit and
 * withdrawal options, connection and session status, the waiting and lock screens, and the layout
 * delegates of ILayoutProvider. Most settable properties compare the new value with the stored one
 * and return early when they are equal. Only on a real change do they call OnPropertyChanged with
 * the property's own name, so each change refreshes bindings once. The help menu properties, the
 * fast trading command and the layout delegates have plain setters that raise no notification.
 * Several read-only properties read through to _core.Settings, _core.Broker or FxConstants on
 * every get.
 */
#region

using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Windows.Media;
using GALNOTIA.MVVM;
using GALNOTIA.UserSettings;
using GALNOTIA.ViewModelInterfaces;
using zaldeMex.Settings;

#endregion

namespace GALNOTIA.ViewModels
{
    /// <summary>
    /// The Class MainViewModel.
    /// </summary>
    public partial class MainViewModel : ViewModelBase, IMainViewModel, ILayoutProvider
    {
        #region public step-menu

        /// <summary>
        /// Help menu entry 3 is made of a flag, header text, command parameter and image. These
        /// setters raise no PropertyChanged, so a value assigned after the view has read it stays
        /// unseen unless a notification for that name is raised some other way.
        /// </summary>
        public bool HasHelpMenuAdditional3
        {
            get { return _hasHelpMenuAdditional3; }
            private set { _hasHelpMenuAdditional3 = value; }
        }

        public string HelpMenuHeader3
        {
            get { return _helpMenuHeader3; }
            private set { _helpMenuHeader3 = value; }
        }

        public string HelpMenuCommandParam3
        {
            get { return _helpMenuCommandParam3; }
            private set { _helpMenuCommandParam3 = value; }
        }

        public ImageSource HelpMenuImageSource3
        {
            get { return _helpMenuImageSource3; }
            private set { _helpMenuImageSource3 = value; }
        }

        /// <summary>
        /// The tutorial help entry uses the same four-part shape as entry 3, again with private
        /// setters that raise no notification.
        /// </summary>
        public bool HasHelpMenuTutorial
        {
            get { return _hasHelpMenuTutorial; }
            private set { _hasHelpMenuTutorial = value; }
        }

        public string HelpMenuHeaderTutorial
        {
            get { return _helpMenuHeaderTutorial; }
            private set { _helpMenuHeaderTutorial = value; }
        }

        public string HelpMenuCommandParamTutorial
        {
            get { return _helpMenuCommandParamTutorial; }
            private set { _helpMenuCommandParamTutorial = value; }
        }

        public ImageSource HelpMenuImageSourceTutorial
        {
            get { return _helpMenuImageSourceTutorial; }
            private set { _helpMenuImageSourceTutorial = value; }
        }

        /// <summary>
        /// The economic data help entry follows the same four-part pattern: flag, header, command
        /// parameter and image.
        /// </summary>
        public bool HasHelpMenuEconData
        {
            get { return _hasHelpMenuEconData; }
            private set { _hasHelpMenuEconData = value; }
        }

        public string HelpMenuHeaderEconData
        {
            get { return _helpMenuHeaderEconData; }
            private set { _helpMenuHeaderEconData = value; }
        }

        public string HelpMenuCommandParamEconData
        {
            get { return _helpMenuCommandParamEconData; }
            private set { _helpMenuCommandParamEconData = value; }
        }

        public ImageSource HelpMenuImageSourceEconData
        {
            get { return _helpMenuImageSourceEconData; }
            private set { _helpMenuImageSourceEconData = value; }
        }

        /// <summary>
        /// The contact help entry follows the same four-part pattern, with no change notification.
        /// </summary>
        public bool HasHelpMenuContactUs
        {
            get { return _hasHelpMenuContactUs; }
            private set { _hasHelpMenuContactUs = value; }
        }

        public string HelpMenuHeaderContactUs
        {
            get { return _helpMenuHeaderContactUs; }
            private set { _helpMenuHeaderContactUs = value; }
        }

        public string HelpMenuCommandParamContactUs
        {
            get { return _helpMenuCommandParamContactUs; }
            private set { _helpMenuCommandParamContactUs = value; }
        }

        public ImageSource HelpMenuImageSourceContactUs
        {
            get { return _helpMenuImageSourceContactUs; }
            private set { _helpMenuImageSourceContactUs = value; }
        }

        /// <summary>
        /// Assigning the current value returns early, so no event fires. The name string passed to
        /// OnPropertyChanged must match the property name exactly, or bindings on it will not
        /// refresh.
        /// </summary>
        public bool HasDepositFunction
        {
            get { return _hasDepositFunction; }
            set
            {
                if (value == _hasDepositFunction) return;
                _hasDepositFunction = value;
                OnPropertyChanged("HasDepositFunction");
            }
        }

        /// <summary>
        /// Any int is stored and announced here, because this setter checks no range.
        /// </summary>
        public int DepositWebMode
        {
            get { return _depositWebMode; }
            set
            {
                if (value == _depositWebMode) return;
                _depositWebMode = value;
                OnPropertyChanged("DepositWebMode");
            }
        }

        /// <summary>
        /// String == compares by value, so assigning an equal but separate string, or null over
        /// null, raises no event.
        /// </summary>
        public string DepositUrl
        {
            get { return _depositUrl; }
            set
            {
                if (value == _depositUrl) return;
                _depositUrl = value;
                OnPropertyChanged("DepositUrl");
            }
        }

        /// <summary>
        /// The withdrawal properties mirror the deposit ones: a flag, an int mode and a URL, each
        /// with its own early return and notification.
        /// </summary>
        public bool HasWithdrawalFunction
        {
            get { return _hasWithdrawalFunction; }
            set
            {
                if (value == _hasWithdrawalFunction) return;
                _hasWithdrawalFunction = value;
                OnPropertyChanged("HasWithdrawalFunction");
            }
        }

        public int WithdrawalWebMode
        {
            get { return _withdrawalWebMode; }
            set
            {
                if (value == _withdrawalWebMode) return;
                _withdrawalWebMode = value;
                OnPropertyChanged("WithdrawalWebMode");
            }
        }

        public string WithdrawalUrl
        {
            get { return _withdrawalUrl; }
            set
            {
                if (value == _withdrawalUrl) return;
                _withdrawalUrl = value;
                OnPropertyChanged("WithdrawalUrl");
            }
        }

        /// <summary>
        /// This combined flag is stored on its own. Setting HasDepositFunction or
        /// HasWithdrawalFunction does not change it.
        /// </summary>
        public bool HasDepositWithdrawalFunction
        {
            get { return _hasDepositWithdrawalFunction; }
            set
            {
                if (value == _hasDepositWithdrawalFunction) return;
                _hasDepositWithdrawalFunction = value;
                OnPropertyChanged("HasDepositWithdrawalFunction");
            }
        }

        /// <summary>
        /// Read from _core.Settings on every get, with no setter to notify. A settings change
        /// reaches the view only when PropertyChanged is raised for this name.
        /// </summary>
        public PriceThemeEnum CurrentPriceTheme
        {
            get { return _core.Settings.PriceTheme; }
        }

        /// <summary>
        /// Each of these flags returns an FxConstants value directly, so it has no backing field
        /// and raises no notification.
        /// </summary>
        public bool ShowDisclaimers
        {
            get { return FxConstants.SHOW_DISCLAIMER_DIALOG; }
        }

        public bool AllowInvokeCalculator
        {
            get { return FxConstants.AllowInvokeCalculator; }
        }

        public bool HasNewsFunction
        {
            get { return FxConstants.HasNewsFunction; }
        }

        public bool HasAnnouncementFunction
        {
            get { return FxConstants.HasAnnouncementFunction; }
        }

        /// <summary>
        /// The font size is read live from _core.Settings.ScreenFontSize. Like CurrentPriceTheme,
        /// it refreshes in the view only on a PropertyChanged for this name.
        /// </summary>
        public int WindowFontSize
        {
            get { return _core.Settings.ScreenFontSize; }
        }

        public bool ShowCalculator
        {
            get { return FxConstants.DisplayCalculator; }
        }

        public bool DisplayPriceBoxOrderSettings
        {
            get { return FxConstants.DisplayPriceBoxOrderSettings; }
        }

        /// <summary>
        /// The public setter lets the view write the expanded state back. Repeated equal writes
        /// raise nothing.
        /// </summary>
        public bool IsAccountExpanded
        {
            get { return _isAccountExpanded; }
            set
            {
                if (value == _isAccountExpanded) return;
                _isAccountExpanded = value;
                OnPropertyChanged("IsAccountExpanded");
            }
        }

        /// <summary>
        /// The private setter means only this class changes the title. A change still notifies the
        /// view.
        /// </summary>
        public string AppTitle
        {
            get { return _appTitle; }
            private set
            {
                if (value == _appTitle) return;
                _appTitle = value;
                OnPropertyChanged("AppTitle");
            }
        }

        /// <summary>
        /// IsWaiting and WaitingMessage are independent properties. Setting one does not touch the
        /// other, and each raises its own event.
        /// </summary>
        public bool IsWaiting
        {
            get { return _isWaiting; }
            private set
            {
                if (value == _isWaiting) return;
                _isWaiting = value;
                OnPropertyChanged("IsWaiting");
            }
        }

        public string WaitingMessage
        {
            get { return _waitingMessage; }
            private set
            {
                if (value == _waitingMessage) return;
                _waitingMessage = value;
                OnPropertyChanged("WaitingMessage");
            }
        }

        /// <summary>
        /// The public setter lets callers outside this class lock or unlock the screen. An
        /// unchanged value is ignored.
        /// </summary>
        public bool IsLockScreen
        {
            get { return _isLockScreen; }
            set
            {
                if (value == _isLockScreen) return;
                _isLockScreen = value;
                OnPropertyChanged("IsLockScreen");
            }
        }

        #endregion public step-menu

        #region private step-menu

        /// <summary>
        /// The public setter with a notification lets the scroll position flow both ways between
        /// view and view model.
        /// </summary>
        public int ScrollValue
        {
            get { return _scrollValue; }
            set
            {
                if (value == _scrollValue) return;
                _scrollValue = value;
                OnPropertyChanged("ScrollValue");
            }
        }

        /// <summary>
        /// Read live from _core.Broker with no setter. The view sees a new value only when
        /// PropertyChanged is raised for this name.
        /// </summary>
        public bool IsFastTrading
        {
            get { return _core.Broker.IsFastTrading; }
        }

        /// <summary>
        /// The command is assigned through a private setter with no notification.
        /// </summary>
        public ICommand FastTradingCommand
        {
            get { return _fastTradingCommand; }
            private set { _fastTradingCommand = value; }
        }

        /// <summary>
        /// SessionTime, SessionTimeout and SessionTimeoutAlert are separate ints. No relation
        /// between them is checked here.
        /// </summary>
        public int SessionTime
        {
            get { return _sessionTime; }
            private set
            {
                if (value == _sessionTime) return;
                _sessionTime = value;
                OnPropertyChanged("SessionTime");
            }
        }

        public int SessionTimeout
        {
            get { return _sessionTimeout; }
            private set
            {
                if (value == _sessionTimeout) return;
                _sessionTimeout = value;
                OnPropertyChanged("SessionTimeout");
            }
        }

        public int SessionTimeoutAlert
        {
            get { return _sessionTimeoutAlert; }
            private set
            {
                if (value == _sessionTimeoutAlert) return;
                _sessionTimeoutAlert = value;
                OnPropertyChanged("SessionTimeoutAlert");
            }
        }

        /// <summary>
        /// IsConnected, IsManualConnected and IsPathConnected are stored independently. Setting one
        /// leaves the others as they are.
        /// </summary>
        public bool IsConnected
        {
            get { return _isConnected; }
            private set
            {
                if (value == _isConnected) return;
                _isConnected = value;
                OnPropertyChanged("IsConnected");
            }
        }

        public bool IsManualConnected
        {
            get { return _isManualConnected; }
            private set
            {
                if (value == _isManualConnected) return;
                _isManualConnected = value;
                OnPropertyChanged("IsManualConnected");
            }
        }

        public bool IsPathConnected
        {
            get { return _isPathConnected; }
            private set
            {
                if (value == _isPathConnected) return;
                _isPathConnected = value;
                OnPropertyChanged("IsPathConnected");
            }
        }

        /// <summary>
        /// DateTime == compares ticks only and ignores Kind. For example, a UTC and a local value
        /// with the same ticks count as equal, so no event is raised.
        /// </summary>
        public DateTime TradeDate
        {
            get { return _tradeDate; }
            private set
            {
                if (value == _tradeDate) return;
                _tradeDate = value;
                OnPropertyChanged("TradeDate");
            }
        }

        /// <summary>
        /// There is no local field. The value is read from and written to
        /// _core.Broker.CurrentServerTime, and the compare uses the broker's current value. If the
        /// broker's value is changed directly, no ServerTime event fires.
        /// </summary>
        public DateTime ServerTime
        {
            get { return _core.Broker.CurrentServerTime; }
            private set
            {
                if (value == _core.Broker.CurrentServerTime) return;
                _core.Broker.CurrentServerTime = value;
                OnPropertyChanged("ServerTime");
            }
        }

        /// <summary>
        /// ReferenceEquals means only a different collection instance raises an event, even when
        /// its items match. Adding or removing items in the same instance is reported through
        /// ObservableCollection's own CollectionChanged instead.
        /// </summary>
        public ObservableCollection<IMenuItemViewModel> ConnectionPathMenuItems
        {
            get { return _connectionPathMenuItems; }
            private set
            {
                if (ReferenceEquals(value, _connectionPathMenuItems)) return;
                _connectionPathMenuItems = value;
                OnPropertyChanged("ConnectionPathMenuItems");
            }
        }

        /// <summary>
        /// The public setter with an equality check lets the current path be changed from outside
        /// and announced once per real change.
        /// </summary>
        public string CurrentConnectionPath
        {
            get { return _currentConnectionPath; }
            set
            {
                if (value == _currentConnectionPath) return;
                _currentConnectionPath = value;
                OnPropertyChanged("CurrentConnectionPath");
            }
        }

        /// <summary>
        /// The public setter lets the menu's visibility be toggled from outside, with a
        /// notification on each real change.
        /// </summary>
        public bool ShowChangeConnectionMenu
        {
            get { return _showChangeConnectionMenu; }
            set
            {
                if (value == _showChangeConnectionMenu) return;
                _showChangeConnectionMenu = value;
                OnPropertyChanged("ShowChangeConnectionMenu");
            }
        }

        #endregion private step-menu

        #region ILayoutProvider Members

        /// <summary>
        /// Gets or sets the layout save required.
        /// </summary>
        /// <value>The layout save required.</value>
        public Func<byte[]> LayoutSaveRequired
        {
            // The delegate is stored as given, null included, with no notification. Invoking it
            // when unset gets null.
            get { return _layoutSaveRequired; }
            set { _layoutSaveRequired = value; }
        }

        /// <summary>
        /// Gets or sets the layout load required.
        /// </summary>
        /// <value>The layout load required.</value>
        public Action<byte[], object> LayoutLoadRequired
        {
            // The delegate receives the saved layout bytes and an extra object. It is stored
            // without checks or notification.
            get { return _layoutLoadRequired; }
            set { _layoutLoadRequired = value; }
        }

        /// <summary>
        /// Gets the layout item resolver.
        /// </summary>
        /// <value>The layout item resolver.</value>
        public Func<string, object, object> LayoutItemResolver
        {
            // The private setter means only this class supplies the resolver. It maps a string and
            // an object to an object.
            get { return _layoutItemResolver; }
            private set { _layoutItemResolver = value; }
        }

        #endregion ILayoutProvider Members
    }
}
