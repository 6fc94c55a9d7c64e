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
        /// The help menu properties below have plain private setters that raise no change event, so
        /// they must be assigned before the view binds, or the view will not see them.
        /// </summary>
        public bool HasHelpMenuAdditional3
        {
            get { return wOis24k0I4; }
            private set { wOis24k0I4 = value; }
        }

        public string HelpMenuHeader3
        {
            get { return OHcs0MXQLd; }
            private set { OHcs0MXQLd = value; }
        }

        public string HelpMenuCommandParam3
        {
            get { return CM0s9O9Lm6; }
            private set { CM0s9O9Lm6 = value; }
        }

        public ImageSource HelpMenuImageSource3
        {
            get { return Tigsg0nura; }
            private set { Tigsg0nura = value; }
        }

        public bool HasHelpMenuTutorial
        {
            get { return wAHsouDqiM; }
            private set { wAHsouDqiM = value; }
        }

        public string HelpMenuHeaderTutorial
        {
            get { return yk5sGYUZiw; }
            private set { yk5sGYUZiw = value; }
        }

        public string HelpMenuCommandParamTutorial
        {
            get { return GcVs8oXMO7; }
            private set { GcVs8oXMO7 = value; }
        }

        public ImageSource HelpMenuImageSourceTutorial
        {
            get { return d93srF9ZjC; }
            private set { d93srF9ZjC = value; }
        }

        public bool HasHelpMenuEconData
        {
            get { return mFjs6f7emH; }
            private set { mFjs6f7emH = value; }
        }

        public string HelpMenuHeaderEconData
        {
            get { return NqFs5iP82O; }
            private set { NqFs5iP82O = value; }
        }

        public string HelpMenuCommandParamEconData
        {
            get { return JS0s432Dif; }
            private set { JS0s432Dif = value; }
        }

        public ImageSource HelpMenuImageSourceEconData
        {
            get { return AOVsa5bJ6X; }
            private set { AOVsa5bJ6X = value; }
        }

        public bool HasHelpMenuContactUs
        {
            get { return GwgsbvWYt0; }
            private set { GwgsbvWYt0 = value; }
        }

        public string HelpMenuHeaderContactUs
        {
            get { return xEAsuNksNI; }
            private set { xEAsuNksNI = value; }
        }

        public string HelpMenuCommandParamContactUs
        {
            get { return F1vsjkC4BZ; }
            private set { F1vsjkC4BZ = value; }
        }

        public ImageSource HelpMenuImageSourceContactUs
        {
            get { return aRRsCqPh11; }
            private set { aRRsCqPh11 = value; }
        }

        /// <summary>
        /// Like the other notifying setters, this returns early when the value is unchanged, so
        /// assigning the same value again raises no PropertyChanged.
        /// </summary>
        public bool HasDepositFunction
        {
            get { return IrOxyFD4FD; }
            set
            {
                if (value == IrOxyFD4FD) return;
                IrOxyFD4FD = value;
                // The name passed here must match the property name exactly, or bindings on
                // HasDepositFunction will not update.
                OnPropertyChanged("HasDepositFunction");
            }
        }

        public int DepositWebMode
        {
            get { return ULpxZ4Umvn; }
            set
            {
                if (value == ULpxZ4Umvn) return;
                ULpxZ4Umvn = value;
                OnPropertyChanged("DepositWebMode");
            }
        }

        public string DepositUrl
        {
            get { return SRkxmDK58F; }
            set
            {
                if (value == SRkxmDK58F) return;
                SRkxmDK58F = value;
                OnPropertyChanged("DepositUrl");
            }
        }

        public bool HasWithdrawalFunction
        {
            get { return wSexEehWOJ; }
            set
            {
                if (value == wSexEehWOJ) return;
                wSexEehWOJ = value;
                OnPropertyChanged("HasWithdrawalFunction");
            }
        }

        public int WithdrawalWebMode
        {
            get { return IgTxPteQvU; }
            set
            {
                if (value == IgTxPteQvU) return;
                IgTxPteQvU = value;
                OnPropertyChanged("WithdrawalWebMode");
            }
        }

        public string WithdrawalUrl
        {
            get { return p7SxfhuShX; }
            set
            {
                if (value == p7SxfhuShX) return;
                p7SxfhuShX = value;
                OnPropertyChanged("WithdrawalUrl");
            }
        }

        /// <summary>
        /// Stored on its own: changing HasDepositFunction or HasWithdrawalFunction does not update
        /// this flag.
        /// </summary>
        public bool HasDepositWithdrawalFunction
        {
            get { return YVwxJOKegE; }
            set
            {
                if (value == YVwxJOKegE) return;
                YVwxJOKegE = value;
                OnPropertyChanged("HasDepositWithdrawalFunction");
            }
        }

        /// <summary>
        /// Read straight from settings on every get and never announced here, so a bound view sees
        /// a changed theme only when it reads the property again.
        /// </summary>
        public PriceThemeEnum CurrentPriceTheme
        {
            get { return _core.Settings.PriceTheme; }
        }

        /// <summary>
        /// The flags from here down come from FxConstants and have no setter, so they cannot be
        /// changed through this view model.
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
        /// Read live from settings like CurrentPriceTheme; no change notification is raised when
        /// the font size setting changes.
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

        public bool IsAccountExpanded
        {
            get { return XWRxS23L05; }
            set
            {
                if (value == XWRxS23L05) return;
                XWRxS23L05 = value;
                OnPropertyChanged("IsAccountExpanded");
            }
        }

        public string AppTitle
        {
            get { return vYlxU1RQnH; }
            private set
            {
                if (value == vYlxU1RQnH) return;
                vYlxU1RQnH = value;
                OnPropertyChanged("AppTitle");
            }
        }

        /// <summary>
        /// IsWaiting and WaitingMessage notify separately, so a view may briefly show the new flag
        /// with the old message; set the message first when both change.
        /// </summary>
        public bool IsWaiting
        {
            get { return TvhxTDsf4b; }
            private set
            {
                if (value == TvhxTDsf4b) return;
                TvhxTDsf4b = value;
                OnPropertyChanged("IsWaiting");
            }
        }

        public string WaitingMessage
        {
            get { return IjMxXcVkZM; }
            private set
            {
                if (value == IjMxXcVkZM) return;
                IjMxXcVkZM = value;
                OnPropertyChanged("WaitingMessage");
            }
        }

        /// <summary>
        /// Public setter, unlike IsWaiting, so the view can change the lock state itself.
        /// </summary>
        public bool IsLockScreen
        {
            get { return MigxlfU5gZ; }
            set
            {
                if (value == MigxlfU5gZ) return;
                MigxlfU5gZ = value;
                OnPropertyChanged("IsLockScreen");
            }
        }

        #endregion public step-menu

        #region private step-menu

        public int ScrollValue
        {
            get { return lc5xY8EBDu; }
            set
            {
                if (value == lc5xY8EBDu) return;
                lc5xY8EBDu = value;
                OnPropertyChanged("ScrollValue");
            }
        }

        /// <summary>
        /// Delegates to the broker and raises no change event of its own, so a view bound to it
        /// does not see a switch made elsewhere until it reads the property again.
        /// </summary>
        public bool IsFastTrading
        {
            get { return _core.Broker.IsFastTrading; }
        }

        public ICommand FastTradingCommand
        {
            get { return XIMspw1Xn8; }
            private set { XIMspw1Xn8 = value; }
        }

        /// <summary>
        /// SessionTime, SessionTimeout and SessionTimeoutAlert are plain ints with no range check
        /// here; any value, including zero or a negative one, is stored and announced.
        /// </summary>
        public int SessionTime
        {
            get { return Ejvx1Dqw6y; }
            private set
            {
                if (value == Ejvx1Dqw6y) return;
                Ejvx1Dqw6y = value;
                OnPropertyChanged("SessionTime");
            }
        }

        public int SessionTimeout
        {
            get { return NO3xcAOCYv; }
            private set
            {
                if (value == NO3xcAOCYv) return;
                NO3xcAOCYv = value;
                OnPropertyChanged("SessionTimeout");
            }
        }

        public int SessionTimeoutAlert
        {
            get { return sh6xFqXDwh; }
            private set
            {
                if (value == sh6xFqXDwh) return;
                sh6xFqXDwh = value;
                OnPropertyChanged("SessionTimeoutAlert");
            }
        }

        public bool IsConnected
        {
            get { return Yl1xNMDHDw; }
            private set
            {
                if (value == Yl1xNMDHDw) return;
                Yl1xNMDHDw = value;
                OnPropertyChanged("IsConnected");
            }
        }

        public bool IsManualConnected
        {
            get { return f8IxvBfgjT; }
            private set
            {
                if (value == f8IxvBfgjT) return;
                f8IxvBfgjT = value;
                OnPropertyChanged("IsManualConnected");
            }
        }

        public bool IsPathConnected
        {
            get { return bhoxnrRe0t; }
            private set
            {
                if (value == bhoxnrRe0t) return;
                bhoxnrRe0t = value;
                OnPropertyChanged("IsPathConnected");
            }
        }

        /// <summary>
        /// DateTime equality compares ticks only, so a value that differs only in Kind counts as
        /// unchanged and raises no event.
        /// </summary>
        public DateTime TradeDate
        {
            get { return TRjxQpCmrN; }
            private set
            {
                if (value == TRjxQpCmrN) return;
                TRjxQpCmrN = value;
                OnPropertyChanged("TradeDate");
            }
        }

        /// <summary>
        /// ServerTime keeps no field of its own: it reads and writes the broker's
        /// CurrentServerTime, so a change made directly on the broker raises no ServerTime
        /// notification and the view keeps the old value until this setter runs with a different
        /// time.
        /// </summary>
        public DateTime ServerTime
        {
            get { return _core.Broker.CurrentServerTime; }
            private set
            {
                // The early return compares with the broker's current value, so assigning the time
                // the broker already holds raises no change event.
                if (value == _core.Broker.CurrentServerTime) return;
                _core.Broker.CurrentServerTime = value;
                OnPropertyChanged("ServerTime");
            }
        }

        public ObservableCollection<IMenuItemViewModel> ConnectionPathMenuItems
        {
            get { return vDZxAD1NTa; }
            private set
            {
                // Compared by reference, not by contents: replacing the collection with a new
                // instance that holds the same items still notifies the view, while changes inside
                // the same instance are reported only by the collection itself.
                if (ReferenceEquals(value, vDZxAD1NTa)) return;
                vDZxAD1NTa = value;
                OnPropertyChanged("ConnectionPathMenuItems");
            }
        }

        public string CurrentConnectionPath
        {
            get { return j7Uxiy0dtg; }
            set
            {
                // Strings are compared by value, so assigning an equal path raises no event; null
                // is accepted.
                if (value == j7Uxiy0dtg) return;
                j7Uxiy0dtg = value;
                OnPropertyChanged("CurrentConnectionPath");
            }
        }

        public bool ShowChangeConnectionMenu
        {
            get { return CTyxVGe73W; }
            set
            {
                if (value == CTyxVGe73W) return;
                CTyxVGe73W = value;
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
            // Raises no change event; whoever saves the layout must read this delegate at save
            // time, and it returns null if nothing was assigned.
            get { return c8ysL6fUps; }
            set { c8ysL6fUps = value; }
        }

        /// <summary>
        /// Gets or sets the layout load required.
        /// </summary>
        /// <value>The layout load required.</value>
        public Action<byte[], object> LayoutLoadRequired
        {
            // Raises no change event; it is null until assigned, so a caller must check for null
            // before invoking it.
            get { return sK4sRoHZea; }
            set { sK4sRoHZea = value; }
        }

        /// <summary>
        /// Gets the layout item resolver.
        /// </summary>
        /// <value>The layout item resolver.</value>
        public Func<string, object, object> LayoutItemResolver
        {
            // The private setter means only this class can supply the resolver.
            get { return mt1szifMuB; }
            private set { mt1szifMuB = value; }
        }

        #endregion ILayoutProvider Members
    }
}
