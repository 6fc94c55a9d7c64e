namespace GALNOTIA.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows;

    using ClosedXML.Excel;

    using GalaSoft.MvvmLight.Messaging;

    using GALNOTIA.Common;
    using GALNOTIA.Common.Classes;
    using GALNOTIA.IBroker;
    using GALNOTIA.Interfaces.UserCode;
    using GALNOTIA.MVVM;
    using GALNOTIA.UserSettings;
    using GALNOTIA.ViewModels.Helpers;
    using GALNOTIA.ViewModelInterfaces;
    using GALNOTIA.ViewModelInterfaces.Classes;

    using zaldeMex.Settings;
    using NLog;

    /// <summary>
    /// The main ViewModel
    /// </summary>
    public partial class MainViewModel : ViewModelBase, IMainViewModel, ILayoutProvider
    {
        #region Private methods

        /// <summary>
        /// The save current layout.
        /// </summary>
        /// <returns>
        /// The M4.ViewModels.Workspace
        /// </returns>
        private Workspace SaveCurrentLayout()
        {
            // Workspace starts from the docking layout, then records each open document by its
            // ContentId. A duplicate ContentId would make Add throw, so every document must have a
            // unique one.
            var ws = new Workspace { Layout = this.LayoutSaveRequired() };
            // Documents are stored with the most recently updated first. This order is what the
            // saved IdToType map is filled in.
            foreach (ILayoutElementViewModel viewModel in this.Documents.OrderByDescending(x => x.LastActiveDateTime))
            {
                var viewWorkspace = new ViewWorkspace { TabType = viewModel.TabType, TabWorkspace = viewModel.SaveWorkspace() };
                ws.IdToType.Add(viewModel.ContentId, viewWorkspace);
            }

            return ws;
        }

        /// <summary>
        /// The save current layout but create the workspace in a temporary file.
        /// It is useful for stores for example.
        /// </summary>
        /// <returns>
        /// The M4.ViewModels.Workspace
        /// </returns>
        private Workspace SaveCurrentLayoutInTemp()
        {
            // Save and load of the temp file share this lock, so a restore never reads a file that
            // is still being written, and the stored path is never replaced while the other side
            // is using it.
            lock (_tempLayoutLock)
            {
                try
                {
                    // The new temp path overwrites the stored one. If an earlier temp file was
                    // never loaded, that file is no longer tracked and is left on disk.
                    this._tempLayoutPath = Path.GetTempFileName();
                    var ws = this.SaveCurrentLayout();
                    // The workspace is serialized in full before the file is created, so a failure
                    // here leaves an empty temp file but never a half-written one.
                    var wsBinary = this._core.Serializer.Serialize(ws);
                    // The file is created with the exact byte count as its buffer size, so the
                    // write below goes out in a single buffered pass.
                    var stream = File.Create(this._tempLayoutPath, wsBinary.Length, FileOptions.None);
                    stream.Write(wsBinary, 0, wsBinary.Length);
                    // The stream is closed only on success. If Write throws, it stays open until
                    // finalization, and the path is still recorded for the load side.
                    stream.Close();
                }
                catch (Exception exception)
                {
                    // Every failure is only logged, and the caller always gets null whatever the
                    // outcome. The only result of this method is the file on disk and the stored
                    // path.
                    Log.Log(LogLevel.Error, exception, "The layout was not saved to tmep file");
                }
            }

            // The returned Workspace is always null, so callers must not use it.
            return null;
        }

        /// <summary>
        /// Loads the workspace from the temporary file and deletes the file.
        /// </summary>
        /// <returns>
        /// The M4.ViewModels.Workspace
        /// </returns>
        private Workspace LoadCurrentLayoutFromTemp()
        {
            lock (_tempLayoutLock)
            {
                try
                {
                    // If nothing was parked, the check fails and no layout is loaded. This
                    // includes the empty path left by an earlier load.
                    if (File.Exists(this._tempLayoutPath))
                    {
                        Workspace ws = this._core.Serializer.Deserialize<Workspace>(File.ReadAllBytes(this._tempLayoutPath));
                        // LoadLayout closes the open charts before applying the layout, so the
                        // current tabs are replaced, not merged with the saved ones.
                        this.LoadLayout(ws);
                    }
                }
                catch (Exception exception)
                {
                    Log.Log(LogLevel.Error, exception, "The layout was not saved to tmep file");
                }
                finally
                {
                    // The finally block deletes the file even when reading or deserializing fails,
                    // so a parked layout can be restored at most once.
                    if (File.Exists(this._tempLayoutPath))
                    {
                        File.Delete(this._tempLayoutPath);
                    }

                    // Clearing the path makes a second load do nothing. It relies on File.Exists
                    // returning false for an empty string.
                    this._tempLayoutPath = string.Empty;
                }
            }

            // The result is always null, the same as the save side. Only the call to LoadLayout
            // has any effect.
            return null;
        }

        /// <summary>
        /// New layout
        /// </summary>
        /// <returns>
        /// The M4.ViewModels.Workspace
        /// </returns>
        private Workspace NewLayout()
        {
            try
            {

                // The starter layout is looked up relative to the process's current working
                // directory, not the executable's folder. If the working directory changes, it
                // will not be found.
                var newLayoutXmlPath = Path.Combine(Directory.GetCurrentDirectory(), IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(16718));
                Log.Log(NLog.LogLevel.Trace, "TRACE ON NewLayout: " + newLayoutXmlPath);
                if (File.Exists(newLayoutXmlPath) == true)
                {
                    // The starter file holds serialized bytes read with the same serializer as the
                    // temp file. This holds despite the variable name mentioning XML.
                    return this._core.Serializer.Deserialize<Workspace>(File.ReadAllBytes(newLayoutXmlPath));
                }
            }
            catch (Exception e)
            {
                Log.Log(NLog.LogLevel.Error, e, "New layout error");
            }

            // A missing or unreadable starter file gives null, and callers must handle that case.
            return null;
        }

        private void LoadLayout(Workspace ws)
        {
            Log.Log(NLog.LogLevel.Trace, "WPFDOCKING   MainViewModel::LoadLayout ON Load");
            try
            {
                // The busy state is set before the charts are torn down, so the wait cursor covers
                // the whole reload.
                UIServices.SetBusyState();
                // The existing charts are closed first, so the layout's ContentIds do not clash
                // with tabs that are still open.
                this.OnCloseAllCharts();
                // Any failure is logged and swallowed. The charts may already be closed, which can
                // leave the screen with no documents.
                this.LayoutLoadRequired(ws.Layout, ws);
            }
            catch (Exception e)
            {
                Log.Log(LogLevel.Error, e, "WPFDOCKING  MainViewModel::LoadLayout Load error");
            }
        }


        /// <summary>
        /// The save to file.
        /// </summary>
        /// <param name="path">
        /// The path.
        /// </param>
        /// <param name="content">
        /// The content.
        /// </param>
        /// <returns>
        /// The M4.ViewModels.Bool
        /// </returns>
        private static bool SaveToFile(string path, string content)
        {
            try
            {
                // WriteAllText overwrites any existing file at the path.
                File.WriteAllText(path, content);
                return true;
            }
            catch (Exception e)
            {
                Log.Log(LogLevel.Error, e, IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(16908) + path);
                // The user is told about the failure with a modal box, so this must run on the UI
                // thread.
                MessageBox.Show(IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(16984) + e.Message, IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(7966), MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }
        }
        #endregion

        #region IMainViewModel Members
        /// <summary>
        /// The login
        /// </summary>
        /// <returns>
        /// The M4.ViewModels.Bool
        /// </returns>
        public bool Login()
        {
            // The login view model is disposed as soon as the dialog returns, whatever the result.
            using (LoginViewModel logvm = new LoginViewModel(this._core))
            {
                var result = this._core.ViewFactory.ShowDialogView(logvm, null);
                // A cancelled or closed dialog gives null or false, and both count as a failed
                // login.
                if (result.HasValue == true && result.Value == true)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The add element.
        /// </summary>
        /// <param name="element">The element.</param>
        public void AddElement(ILayoutElementViewModel element)
        {
            this.Documents.Add(element);
            // A new element becomes the active and selected tab as soon as it is added.
            element.IsActive = true;
            element.IsSelected = true;
            ActiveElement = element;
        }

        /// <summary>
        /// The remove element.
        /// </summary>
        /// <param name="element">The element.</param>
        public void RemoveElement(ILayoutElementViewModel element)
        {
            this.Documents.Remove(element);
        }

        #endregion

        #region  Methods

        /// <summary>
        /// The dispose.
        /// </summary>
        /// <param name="disposing">
        /// The disposing.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // The base class is disposed before this class's own cleanup, so the base teardown
            // must not rely on Documents or the services below.
            base.Dispose(disposing);
            if (disposing == true)
            {
                // The handler is unsubscribed so the data provider, which can outlive this view
                // model, does not keep it alive or call into it after disposal.
                if (this._core != null && this._core.DataProvider != null)
                {
                    this._core.DataProvider.ConnectionStatusChanged -=
                        this.OnConnectionChanged;
                }

                // Each open tab is disposed, but the Documents collection is not cleared.
                this.Documents.ForEach(x => x.Dispose());
                if (this._core != null && this._core.CodeManager != null)
                {
                    this._core.CodeManager.Cleanup();
                }
            }
        }

        #endregion

        /// <summary>
        /// Gets the account info.
        /// </summary>
        public AccountInfo AccountInfo
        {
            get
            {
                return this._accountInfo;
            }
            private set
            {
                // Equals on the same object, or on two equal objects, raises no notifications, so
                // the dependent grid rows are only re-evaluated on a real change.
                if (Equals(value, this._accountInfo))
                {
                    return;
                }

                this._accountInfo = value;

                // The account change is announced along with the derived row-height properties
                // below, because they have no setters of their own to raise change notifications.
                this.OnPropertyChanged(IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(15714));
                this.OnPropertyChanged(IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(15740));
                this.OnPropertyChanged(IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(15780));
                this.OnPropertyChanged(IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(15830));
                this.OnPropertyChanged(IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(15874));
                this.OnPropertyChanged(IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(15916));
                this.OnPropertyChanged(IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(15964));
                this.OnPropertyChanged(IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(16010));
            }
        }

        /// <summary>
        /// Gets the credit type grid line.
        /// </summary>
        public GridLength CreditTypeGridLine
        {
            get
            {
                // With no account yet, every row uses the same height as a row whose flag is off.
                if (this.AccountInfo == null)
                {
                    return this._collapsedRowHeight;
                }

                return this.AccountInfo.ShowCreditType ? this._autoRowHeight : this._collapsedRowHeight;
            }
        }

        /// <summary>
        /// Gets the show credit limit grid line.
        /// </summary>
        public GridLength ShowCreditLimitGridLine
        {
            get
            {
                if (this.AccountInfo == null)
                {
                    return this._collapsedRowHeight;
                }

                return this.AccountInfo.ShowCreditLimit ? this._autoRowHeight : this._collapsedRowHeight;
            }
        }

        /// <summary>
        /// Gets the is credit type grid line.
        /// </summary>
        public GridLength IsCreditTypeGridLine
        {
            get
            {
                if (this.AccountInfo == null)
                {
                    return this._collapsedRowHeight;
                }

                return this.AccountInfo.IsCreditLimitAcc ? this._autoRowHeight : this._collapsedRowHeight;
            }
        }

        /// <summary>
        /// Gets the free lot type grid line.
        /// </summary>
        public GridLength FreeLotTypeGridLine
        {
            get
            {
                if (this.AccountInfo == null)
                {
                    return this._collapsedRowHeight;
                }

                return this.AccountInfo.IsFreeLotAcc ? this._autoRowHeight : this._collapsedRowHeight;
            }
        }

        /// <summary>
        /// Gets the non free lot type grid line.
        /// </summary>
        public GridLength NonFreeLotTypeGridLine
        {
            get
            {
                if (this.AccountInfo == null)
                {
                    return this._collapsedRowHeight;
                }

                // This row is the inverse of FreeLotTypeGridLine. Exactly one of the two uses the
                // shown height once an account is known, and with no account both use the other
                // value.
                return this.AccountInfo.IsFreeLotAcc ? this._collapsedRowHeight : this._autoRowHeight;
            }
        }

        /// <summary>
        /// Gets the operate margin grid line.
        /// </summary>
        public GridLength OperateMarginGridLine
        {
            get
            {
                if (this.AccountInfo == null)
                {
                    return this._collapsedRowHeight;
                }

                return this.AccountInfo.ShowOperateMargin ? this._autoRowHeight : this._collapsedRowHeight;
            }
        }

        /// <summary>
        /// Gets the margin limit grid line.
        /// </summary>
        public GridLength MarginLimitGridLine
        {
            get
            {
                if (this.AccountInfo == null)
                {
                    return this._collapsedRowHeight;
                }

                return this.AccountInfo.ShowMarginLimit ? this._autoRowHeight : this._collapsedRowHeight;
            }
        }

        /// <summary>
        /// Gets the static y axis toggle button visibility.
        /// </summary>
        public Visibility StaticYAxisToggleButtonVisibility
        {
            get
            {
                // This is read from a static constant on each get, and no change notification is
                // raised, so the binding only reflects the value it had when it was first read.
                if (!FxConstants.ChartStaticYAxisToggleVisible)
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the view model is activated.
        /// </summary>
        bool IMainViewModel.Activated
        {
            get
            {
                // This explicit implementation just forwards to the base flag, so the interface
                // and the base class always agree.
                return base.Activated;
            }

            set
            {
                base.Activated = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is journal open.
        /// </summary>
        public bool IsJournalOpen
        {
            get
            {
                return this._isJournalOpen;
            }

            set
            {
                if (value.Equals(this._isJournalOpen))
                {
                    return;
                }

                this._isJournalOpen = value;

                this.OnPropertyChanged(IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(16052));
            }
        }

        /// <summary>
        /// Gets or sets risk.
        /// </summary>
        public decimal Risk
        {
            get
            {
                return this._risk;
            }

            private set
            {
                // object.Equals on the boxed decimals compares their values, so setting the same
                // risk again raises nothing.
                if (object.Equals(value, this._risk))
                {
                    return;
                }

                this._risk = value;

                this.OnPropertyChanged(IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(15150));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is withdraw history open.
        /// </summary>
        public bool IsWithdrawHistoryOpen
        {
            get
            {
                return this._isWithdrawHistoryOpen;
            }

            set
            {
                if (value.Equals(this._isWithdrawHistoryOpen))
                {
                    return;
                }

                this._isWithdrawHistoryOpen = value;

                this.OnPropertyChanged(IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(16082));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is price alert history open.
        /// </summary>
        public bool IsPriceAlertHistoryOpen
        {
            get
            {
                return this._isPriceAlertHistoryOpen;
            }

            set
            {
                if (value.Equals(this._isPriceAlertHistoryOpen))
                {
                    return;
                }

                this._isPriceAlertHistoryOpen = value;

                this.OnPropertyChanged(IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(16128));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is news open.
        /// </summary>
        public bool IsNewsOpen
        {
            get
            {
                return this._isNewsOpen;
            }

            set
            {
                if (value.Equals(this._isNewsOpen))
                {
                    return;
                }

                this._isNewsOpen = value;

                this.OnPropertyChanged(IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(16178));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is announcement open.
        /// </summary>
        public bool IsAnnouncementOpen
        {
            get
            {
                return this._isAnnouncementOpen;
            }

            set
            {
                if (value.Equals(this._isAnnouncementOpen))
                {
                    return;
                }

                this._isAnnouncementOpen = value;

                this.OnPropertyChanged(IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(16202));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is market watch open.
        /// </summary>
        public bool IsMarketWatchOpen
        {
            get
            {
                return this._isMarketWatchOpen;
            }

            set
            {
                if (value.Equals(this._isMarketWatchOpen))
                {
                    return;
                }

                this._isMarketWatchOpen = value;

                this.OnPropertyChanged(IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(16242));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is order open.
        /// </summary>
        public bool IsOrderOpen
        {
            get
            {
                return this._isOrderOpen;
            }

            set
            {
                if (value.Equals(this._isOrderOpen))
                {
                    return;
                }

                this._isOrderOpen = value;

                this.OnPropertyChanged(IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(16280));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is executed order open.
        /// </summary>
        public bool IsExecutedOrderOpen
        {
            get
            {
                return this._isExecutedOrderOpen;
            }

            set
            {
                if (value.Equals(this._isExecutedOrderOpen))
                {
                    return;
                }

                this._isExecutedOrderOpen = value;

                this.OnPropertyChanged(IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(16306));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is cancelled order open.
        /// </summary>
        public bool IsCancelledOrderOpen
        {
            get
            {
                return this._isCancelledOrderOpen;
            }

            set
            {
                if (value.Equals(this._isCancelledOrderOpen))
                {
                    return;
                }

                this._isCancelledOrderOpen = value;

                this.OnPropertyChanged(IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(16348));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is open positions open.
        /// </summary>
        public bool IsOpenPositionsOpen
        {
            get
            {
                return this._isOpenPositionsOpen;
            }

            set
            {
                if (value.Equals(this._isOpenPositionsOpen))
                {
                    return;
                }

                this._isOpenPositionsOpen = value;

                this.OnPropertyChanged(IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(16392));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is open positions summary open.
        /// </summary>
        public bool IsOpenPositionsSummaryOpen
        {
            get
            {
                return this._isOpenPositionsSummaryOpen;
            }

            set
            {
                if (value.Equals(this._isOpenPositionsSummaryOpen))
                {
                    return;
                }

                this._isOpenPositionsSummaryOpen = value;

                this.OnPropertyChanged(IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(16434));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is liquidations open.
        /// </summary>
        public bool IsLiquidationsOpen
        {
            get
            {
                return this._isLiquidationsOpen;
            }

            set
            {
                if (value.Equals(this._isLiquidationsOpen))
                {
                    return;
                }

                this._isLiquidationsOpen = value;

                this.OnPropertyChanged(IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(16490));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is trading history open.
        /// </summary>
        public bool IsTradingHistoryOpen
        {
            get
            {
                return this._isTradingHistoryOpen;
            }

            set
            {
                if (value.Equals(this._isTradingHistoryOpen))
                {
                    return;
                }

                this._isTradingHistoryOpen = value;

                this.OnPropertyChanged(IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(16530));
            }
        }


        /// <summary>
        /// The handle price theme change.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void HandlePriceThemeChange(object sender, EventArgs<PriceThemeEnum> e)
        {
            // Only a name is raised here. The theme value itself is not stored, and bindings
            // re-read it from wherever it is held.
            this.OnPropertyChanged(IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(17030));
        }

        /// <summary>
        /// The call login.
        /// </summary>
        private void CallLogin()
        {
            this.Login();
        }

        /// <summary>
        /// The call refresh chart.
        /// </summary>
        private void CallRefreshChart()
        {
            // The refresh is a message carrying the current ActiveChart. Whichever handler
            // receives it decides what to do, including when ActiveChart is null.
            Messenger.Default.Send(new ActivateChartMessage(this.ActiveChart));
        }

        /// <summary>
        /// The call change connection.
        /// </summary>
        private void CallChangeConnection()
        {
            // Each call flips the menu's visibility, so two calls in a row leave it as it was.
            this.ShowChangeConnectionMenu = !this.ShowChangeConnectionMenu;
        }
    }
}
