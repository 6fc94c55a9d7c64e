/*
 * Handlers that keep the main view model in step with its open documents, app messages and broker
 * events. Document collection changes recompute the open-panel flags and drop the active chart
 * once no chart is open. Server time is overwritten by each heartbeat and advanced one second per
 * timer tick in between. TradeDate is reset on login user change, set by trade-date events, and
 * used to filter the startup announcement popup.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using System.Timers;
using FxServerAdapter;
using GALNOTIA.Common;
using GALNOTIA.Common.Classes;
using GALNOTIA.MVVM;
using GALNOTIA.ViewModelInterfaces;
using GALNOTIA.ViewModelInterfaces.Classes;
using zaldeMex.Settings;

namespace GALNOTIA.ViewModels
{
    public partial class MainViewModel : ViewModelBase, IMainViewModel, ILayoutProvider
    {
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Every flag is recomputed from the whole collection on each change, so the kind of
            // change in e does not matter.
            IsJournalOpen = Documents.Any(c => c is IJournalViewModel);
            IsOutputOpen = Documents.Any(c => c is IOutputViewModel);

            IsExecutedOrderOpen = Documents.Any(c => c is IExecutedOrdersViewModel);
            IsCancelledOrderOpen = Documents.Any(c => c is ICancelledOrdersViewModel);
            IsOrderOpen = Documents.Any(c => c is IOrdersViewModel);
            IsTradingHistoryOpen = Documents.Any(c => c is IOrdersHistoryViewModel);

            IsOpenPositionsOpen = Documents.Any(c => c is IOpenPositionsViewModel);

            IsOpenPositionsSummaryOpen = Documents.Any(c => c is IOpenPositionsSummaryViewModel);
            IsLiquidationsOpen = Documents.Any(c => c is ILiquidationsViewModel);

            IsMarketWatchOpen = Documents.Any(c => c is IMarketWatchViewModel);
            IsNewsOpen = Documents.Any(c => c is INewsViewModel);
            IsAnnouncementOpen = Documents.Any(c => c is IAnnouncementViewModel);
            IsWithdrawHistoryOpen = Documents.Any(c => c is IWithdrawHistoryViewModel);
            IsPriceAlertHistoryOpen = Documents.Any(c => c is IPriceAlertHistoryViewModel);

            // Keeps ActiveChart from pointing at a chart that has been closed.
            if (Documents.Any(c => c is IChartViewModel) == false) ActiveChart = null;
        }

        private bool IsActiveChartExist()
        {
            return ActiveChart != null;
        }

        private void OnLoginUserChanged(LoginUserChangedMessage c)
        {
            // MinValue lets any announcement pass the NewsTime check in OnServerDateChanged until
            // a trade-date event sets a real date.
            TradeDate = DateTime.MinValue;
        }

        private void OnChangeFontSize(ChangeFontSizeMessage c)
        {
            OnPropertyChanged("WindowFontSize");
        }

        private void OnActivateChart(ActivateChartMessage c)
        {
            // A chart sends itself to be made the active one; other senders re-activate the current chart.
            var chart = c.Sender as IChartViewModel ?? ActiveChart;
            // Nothing to activate when no chart was sent and none is active.
            if (chart == null) return;
            // ActiveElement is assigned first; ActiveChart is then taken from GetActiveChart
            // rather than from the chart variable.
            ActiveElement = chart;
            ActiveChart = GetActiveChart();
        }

        private void OnResetSession(ResetSessionMessage c)
        {
            SessionTime = SessionTimeout;
        }

        private void OnSystemEvent(object sender, EventArgs<List<SystemMessage>> e)
        {
            // Locking on _core keeps this dialog from running alongside other code that locks on
            // _core.
            lock (_core)
            {
                Trace.WriteLine(string.Format("Received {1} system messages at {0}", DateTime.Now, e.Value));
                var messages = e.Value;

                // The using block disposes the dialog once DisplayView returns.
                using (var dialog = new SystemMessagesDialogViewModel(messages, false, true))
                {
                    mFViewModelBase.DisplayView(_core, dialog);
                }
            }
        }

        private static void OnLogMessage(object sender, EventArgs<string> e)
        {
            LogReceiver.AddLogMessage(new LogMessageViewModel
            {
                Time = new DateTime(DateTime.Now.Ticks, DateTimeKind.Unspecified),
                Level = "INFO",
                Message = e.Value
            });
        }

        private void OnTradeDateChanged(object sender, EventArgs<DateTime> e)
        {
            TradeDate = e.Value;
        }

        private void OnHeartBeat(object sender, EventArgs<HeartBeatResponse> e)
        {
            ServerTime = e.Value.ServerTime;
        }

        private void OnReconnect(object sender, EventArgs e)
        {
            // Login is queued onto the UI thread rather than run on the thread that raised the
            // event.
            _core.ViewFactory.BeginInvokeInUI(() => Login());
        }

        private void OnServerDateChanged(object sender, EventArgs<int> e)
        {
            if (FxConstants.DisplayAnnouncement && !m_isAnnouncementShown)
            {
                // The flag is set before fetching, so later server-date changes skip this block
                // even if the fetch or popup fails.
                m_isAnnouncementShown = true;

                // The event value minus one is passed, e.g. a value of 5 requests messages for 4.
                var messages = _core.Broker.GetAnnouncementMessages(e.Value - 1);
                var first = messages.FirstOrDefault();

                // Only the first returned message is considered, and only if it is not older than
                // TradeDate.
                if (FxConstants.PopupAnnouncement && first != null && first.NewsTime >= TradeDate)
                {
                    AnnouncementDetailsViewModel.DisplayView(_core, first.NewsID);
                }
            }
        }

        private void OnServerTimeChanged(object sender, ElapsedEventArgs e)
        {
            // Each Elapsed event adds one second to the held time; the next heartbeat replaces it
            // with the server's value.
            ServerTime = ServerTime.AddSeconds(1);
        }
    }
}
