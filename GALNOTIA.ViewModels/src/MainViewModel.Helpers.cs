/*
 * Helpers for the main view model: type tests and actions over layout elements, factories for the
 * positions and liquidations views, and closure classes that carry state into callbacks and
 * background tasks. The fast-trading closure shows an enable or a cancel dialog depending on the
 * broker's current flag, and copies account info into the owner's properties. A connection change
 * sets the waiting state, runs ChangeConnection on one background task and hands that task to
 * WaitPathUpdate on a second task. The result closure then reports the outcome and rebuilds the
 * connection paths menu.
 */
using System;
using System.Threading.Tasks;
using GALNOTIA.Common.Enums;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.MVVM;
using GALNOTIA.ViewModelInterfaces;
using NLog;
using zaldeMex.Languages;

namespace GALNOTIA.ViewModels
{
    public partial class MainViewModel : ViewModelBase, IMainViewModel, ILayoutProvider
    {
        /// <summary>
        /// Log is assigned once, when the type is first used, before any member can log.
        /// </summary>
        static MainViewModel()
        {
            Log = LogManager.GetCurrentClassLogger();
        }

        /// <summary>
        /// The core's saved settings.
        /// </summary>
        private ISettings Settings
        {
            // Read through on every access, so it returns whatever Settings object the core holds
            // at that moment.
            get { return _core.Settings; }
        }

        private OpenPositionsViewModel CreatePositionsViewModel()
        {
            return new OpenPositionsViewModel(_core);
        }

        private static bool IsPositionsOrLiquidations(ILayoutElementViewModel c)
        {
            return c is IOpenPositionsViewModel || c is ILiquidationsViewModel;
        }

        private OpenPositionsSummaryViewModel CreatePositionsSummaryViewModel()
        {
            return new OpenPositionsSummaryViewModel(_core);
        }

        private static bool IsPositionsOrSummary(ILayoutElementViewModel c)
        {
            return c is IOpenPositionsViewModel || c is IOpenPositionsSummaryViewModel;
        }

        private LiquidationsViewModel CreateLiquidationsViewModel()
        {
            return new LiquidationsViewModel(_core);
        }

        private static bool IsMarketWatch(ILayoutElementViewModel c)
        {
            return c is IMarketWatchViewModel;
        }

        private static bool IsChartForLineStudy(ILayoutElementViewModel c)
        {
            return c is IChartViewModel;
        }

        /// <summary>
        /// Casts without a check, so it must only get elements that passed IsChartForLineStudy; any
        /// other element throws InvalidCastException.
        /// </summary>
        private static void ClearChartLineStudy(ILayoutElementViewModel c)
        {
            ((IChartViewModel)c).ClearLineStudy();
        }

        private static bool IsChartForDeactivation(ILayoutElementViewModel c)
        {
            return c is IChartViewModel;
        }

        /// <summary>
        /// Same unchecked cast; pair it with IsChartForDeactivation.
        /// </summary>
        private static void DeactivateChart(ILayoutElementViewModel c)
        {
            ((IChartViewModel)c).IsActiveChart = false;
        }

        private static bool IsChartForActivation(ILayoutElementViewModel c)
        {
            return c is IChartViewModel;
        }

        private static DateTime GetLastActiveDateTime(ILayoutElementViewModel c)
        {
            return c.LastActiveDateTime;
        }

        private static DateTime GetElementLastActiveDateTime(ILayoutElementViewModel c)
        {
            return c.LastActiveDateTime;
        }

        /// <summary>
        /// Throws InvalidCastException for an element that does not implement IDisposable.
        /// </summary>
        private static void DisposeElement(ILayoutElementViewModel c)
        {
            ((IDisposable)c).Dispose();
        }

        /// <summary>
        /// Owner and core must both be set before any method runs, or the methods throw
        /// NullReferenceException.
        /// </summary>
        private sealed class FastTradingClosure
        {
            public MainViewModel Owner;
            public ICore core;

            public void ShowFastTradingDialog()
            {
                // Raises the same notification as EnableFastTrading and DisableFastTrading, before
                // any dialog is shown.
                Owner.OnPropertyChanged(IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(22324));
                // The flag is read through Owner._core, while the dialogs get the core field; when
                // fast trading is off the enable dialog is shown, otherwise the cancel dialog.
                if (!Owner._core.Broker.IsFastTrading)
                {
                    var dialog = new FastTradingDialogViewModel(core, EnableFastTrading);
                    mFViewModelBase.DisplayViewAndWait(core, dialog);
                    return;
                }
                var cancelDialog = new FastTradingCancelDialogViewModel(core, DisableFastTrading);
                mFViewModelBase.DisplayViewAndWait(core, cancelDialog);
            }

            public void OnAccountInfoChanged(object sender, EventArgs args)
            {
                Owner.AccountInfo = core.Broker.AccountInfo;
                Owner.Risk = core.Broker.AccountInfo.Risk;
                // Only the values 0 and 1 change the flag, and only when it differs; for example,
                // an EnableOnlineDeposit of 2 leaves HasDepositFunction as it was.
                if (Owner.AccountInfo.EnableOnlineDeposit == 0 && Owner.HasDepositFunction)
                {
                    Owner.HasDepositFunction = false;
                }
                else if (Owner.AccountInfo.EnableOnlineDeposit == 1 && !Owner.HasDepositFunction)
                {
                    Owner.HasDepositFunction = true;
                }
                // Withdrawal follows the same rule as deposit.
                if (Owner.AccountInfo.EnableOnlineWithdrawal == 0 && Owner.HasWithdrawalFunction)
                {
                    Owner.HasWithdrawalFunction = false;
                }
                else if (Owner.AccountInfo.EnableOnlineWithdrawal == 1 && !Owner.HasWithdrawalFunction)
                {
                    Owner.HasWithdrawalFunction = true;
                }
                // The eight notifications come after all the values are updated, so bindings read
                // the new state.
                Owner.OnPropertyChanged(IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(15714));
                Owner.OnPropertyChanged(IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(15740));
                Owner.OnPropertyChanged(IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(15780));
                Owner.OnPropertyChanged(IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(15830));
                Owner.OnPropertyChanged(IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(15874));
                Owner.OnPropertyChanged(IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(15916));
                Owner.OnPropertyChanged(IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(15964));
                Owner.OnPropertyChanged(IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(16010));
            }

            /// <summary>
            /// Sets the broker flag before raising its change event, so handlers see the new value;
            /// the owner's notification comes last.
            /// </summary>
            private void EnableFastTrading()
            {
                Owner._core.Broker.IsFastTrading = true;
                Owner._core.Broker.RaiseIsFastTradingChanged();
                Owner.OnPropertyChanged(IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(22324));
            }

            private void DisableFastTrading()
            {
                Owner._core.Broker.IsFastTrading = false;
                Owner._core.Broker.RaiseIsFastTradingChanged();
                Owner.OnPropertyChanged(IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(22324));
            }
        }

        /// <summary>
        /// Connects through the chosen path with the data provider, then waits for the result as
        /// UpdatePath does.
        /// </summary>
        private void ChangeConnectionPath(int pathIndex, string waitingMessage)
        {
            // The waiting state is set on the calling thread before any background work starts.
            IsWaiting = true;
            IsConnected = false;
            WaitingMessage = waitingMessage;
            var closure = new ConnectionClosure { Owner = this, pathIndex = pathIndex };
            // task is assigned before the second task starts, so ContinueConnection never reads a
            // null task.
            closure.task = Task.Factory.StartNew<string>(closure.ChangeConnection);
            // This is a separate task and not a continuation, so it gets the first task while that
            // task may still be running.
            Task.Factory.StartNew(closure.ContinueConnection);
        }

        private sealed class ConnectionClosure
        {
            public Task<string> task;
            public MainViewModel Owner;
            public int pathIndex;

            public string ChangeConnection()
            {
                return Owner._core.DataProvider.ChangeConnection(pathIndex);
            }

            public void ContinueConnection()
            {
                Owner.WaitPathUpdate(task);
            }
        }

        /// <summary>
        /// Sorts a connection result string three ways: one specific value is an error, any other
        /// non-empty value is a warning, and an empty string is success.
        /// </summary>
        private sealed class ConnectionResultClosure
        {
            public string result;
            public MainViewModel Owner;

            public void HandleConnectionResult()
            {
                // result must not be null, because Equals is called on it; on this value an error
                // dialog is shown and the method returns at once.
                if (result.Equals(IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(22146)))
                {
                    MessageDialogViewModel.DisplayMessage(Owner._core, ViewNamesTitles.MSGBOX_ErrorMsg, MessageHelper.GetErrorMessage(result, Owner._core.CurrentCluture));
                    return;
                }
                Owner.IsWaiting = false;
                Owner.WaitingMessage = string.Empty;
                // A non-empty result is shown as a warning; both this branch and the success
                // branch refill the menu.
                if (!string.IsNullOrEmpty(result))
                {
                    MessageDialogViewModel.DisplayMessage(Owner._core, ViewNamesTitles.MSGBOX_WarningMsg, result, MessageBoxButtonEnum.Ok);
                    Owner.FillConnectionPathsMenu();
                    return;
                }
                Owner.FillConnectionPathsMenu();
                // Only on success is a log entry added, stamped with the current local ticks but
                // with Unspecified kind.
                LogReceiver.AddLogMessage(new LogMessageViewModel
                {
                    Time = new DateTime(DateTime.Now.Ticks, DateTimeKind.Unspecified),
                    Level = IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(14140),
                    Message = string.Format(zaldeMex.Languages.Messages.Connected, Owner._core.Broker.CurrentConnectionDescription)
                });
            }
        }
    }
}
