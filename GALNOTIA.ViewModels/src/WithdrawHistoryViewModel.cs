/*
 * Shows the account's withdrawal history and lets the user cancel a selected request. Queries go
 * to the broker with a date range ending at TradeDate, and replies arrive through
 * WithdrawalRecordReplyEvent, whose records are rebuilt into Records on the UI thread. A cancel
 * runs on a worker task, and its broker callback blocks on an AutoResetEvent until
 * DepositWithdrawReplyEvent sets it. That handler may show a result dialog and then re-runs
 * today's query. Dispose removes both event handlers.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using FxServerAdapter;
using Util = GALNOTIA.Common.Util;
using GalaSoft.MvvmLight.Command;
using GALNOTIA.Common.Classes;
using GALNOTIA.Common.Enums;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.ViewModelInterfaces;
using zaldeMex.Languages;
using GALNOTIA.Common;
namespace GALNOTIA.ViewModels
{
    public class WithdrawHistoryViewModel : LayoutElementViewModel, IWithdrawHistoryViewModel
    {
        #region Variables

        readonly GALNOTIA.Interfaces.UserCode.ICore _core;

        private int _currentQueryDays;
        /// <summary>
        /// Each Set releases one waiting cancel callback and then resets itself.
        /// </summary>
        private EventWaitHandle _cancelResultResetEvent;
        private bool _isDataLoading;

        private ObservableCollection<WithdrawRecord> _records;
        private WithdrawRecord _selectedRecord;

        #endregion Variables

        #region Properties

        public ObservableCollection<WithdrawRecord> Records
        {
            get { return _records; }
            private set { _records = value;  }
        }

        public WithdrawRecord SelectedRecord
        {
            get { return _selectedRecord; }
            set { _selectedRecord = value; }
        }

        public bool IsDataLoading
        {
            get { return _isDataLoading; }
            private set 
            {
                if (value.Equals(_isDataLoading)) return;
                _isDataLoading = value;
                OnPropertyChanged(ViewModelPropertyNames.IsDataLoading);
            }
        }

        #endregion Properties

        #region Commands

        public ICommand QueryTodayCommand { get; private set; }
        public ICommand QueryFiveDaysCommand { get; private set; }
        public ICommand CancelRequestCommand { get; private set; }

        #endregion Commands

        #region Constructor 

        public WithdrawHistoryViewModel(GALNOTIA.Interfaces.UserCode.ICore core)
        {
            _cancelResultResetEvent = new AutoResetEvent(false);

            Name = ViewNamesTitles.WHV_Title;
            Title = ViewNamesTitles.WHV_Title;
            TabType = TabType.WithdrawHistory;
            
            _core = core;
            Records = new ObservableCollection<WithdrawRecord>();

            Query();

            core.Broker.WithdrawalRecordReplyEvent += BrokerOnWithdrawalRecordReplyEvent;
            _core.Broker.DepositWithdrawReplyEvent += BrokerOnDepositWithdrawReplyEvent;

            QueryTodayCommand = new RelayCommand(Query);
            QueryFiveDaysCommand = new RelayCommand(Query5Days);
            CancelRequestCommand = new RelayCommand(CancelWithdrawal);
        }

        #endregion Constructor

        #region Functions

        private void BrokerOnWithdrawalRecordReplyEvent(object o, ixroRo.mFEventArgs<IList<WithdrawalRecord>> records)
        {
            // Filling is posted to the UI thread through BeginInvokeInUI, and IsDataLoading is
            // cleared right after posting rather than after the fill.
            _core.ViewFactory.BeginInvokeInUI(() => FillRecords(records.Value));
            IsDataLoading = false;
        }

        private void FillRecords(IList<WithdrawalRecord> records)
        {
            // Each reply replaces the whole list.
            Records.Clear();

            for (int i = 0; i < records.Count; i++)
            {
                // Each entry is inserted at index 0, which reverses the order: records A, B, C
                // show as C, B, A.
                Records.Insert(0, new WithdrawRecord(
                    records[i].Ref,
                    records[i].Account, 
                    records[i].BankName, 
                    records[i].BankAccount, 
                    records[i].Status.Value, 
                    records[i].Amount, 
                    records[i].RequestDate.Value, 
                    records[i].UpdateDate.Value, 
                    records[i].LastUpdateBy
                    ));
            }
        }

        private void Query()
        {
            IsDataLoading = true;
            // Zero days: dateFrom is Util.AddBusinessDays(TradeDate, 0), and the range ends at
            // TradeDate.
            _currentQueryDays = 0;
            QueryWithdrawalRecord(_currentQueryDays);
        }

        private void Query5Days()
        {
            IsDataLoading = true;
            // Two business days back from TradeDate is the range this command requests.
            _currentQueryDays = 2;
            QueryWithdrawalRecord(_currentQueryDays);
        }

        private void CancelWithdrawal()
        {
            // Runs on a worker task so the send, and the callback that waits on the reset event,
            // stay off the calling thread.
            Task.Factory.StartNew(InvokeCancelWithdrawalRequest);
        }

        private void BrokerOnDepositWithdrawReplyEvent(object o, ixroRo.mFEventArgs<KeyValuePair<string, string>> mFEventArgs)
        {
            // Only these four reply keys show a dialog with the localized text. Every reply still
            // releases a waiting cancel callback and refreshes the list.
            if (mFEventArgs.Value.Key == IncomingClientMessages.CancelWithdrawRequestReject
                || mFEventArgs.Value.Key == IncomingClientMessages.CancelWithdrawRequestAccept
                || mFEventArgs.Value.Key == IncomingClientMessages.WithdrawRequestAccept
                || mFEventArgs.Value.Key == IncomingClientMessages.WithdrawRequestReject)
            {
                MessageDialogViewModel.DisplayMessage(_core, Messages.INFORMATION_DIALOG_TITLE, MessageHelper.GetErrorMessage(mFEventArgs.Value.Key, _core.CurrentCluture), MessageBoxButtonEnum.YesNo);
            }

            _cancelResultResetEvent.Set();

            // Query resets the range to zero days, so after a five-day query this refresh requests
            // today's range only.
            Query();
        }

        private void QueryWithdrawalRecord(int days)
        {
            DateTime tradeDate = _core.Broker.TradeDate;
            // days is negated so the start moves back. For example, days 2 calls
            // AddBusinessDays(TradeDate, -2).
            DateTime dateFrom = Util.AddBusinessDays(tradeDate, -1 * days);

            _core.Broker.RequestWithdrawalHistory(dateFrom, tradeDate);
        }

        protected override void Dispose(bool disposing)
        {
            // Base disposal runs first. When disposing is true, both broker handlers are removed
            // so the broker no longer calls into this instance.
            base.Dispose(disposing);
            if (disposing)
            {
                _core.Broker.WithdrawalRecordReplyEvent -= BrokerOnWithdrawalRecordReplyEvent;
                _core.Broker.DepositWithdrawReplyEvent -= BrokerOnDepositWithdrawReplyEvent;
            }
        }

        #region ThreadFunctions
        private void InvokeCancelWithdrawalRequest()
        {
            try
            {
                // Amount and Ref are strings parsed here. A null selection or unparsable text
                // throws, and the catch shows it as a warning dialog. The callback blocks this
                // worker thread until BrokerOnDepositWithdrawReplyEvent sets the reset event.
                _core.Broker.SendWithdrawalCancelRequest(double.Parse(SelectedRecord.Amount), LanguageHelper.WITHDRAW_TYPE, int.Parse(SelectedRecord.Ref), msg => { _cancelResultResetEvent.WaitOne(); });
            }
            catch (Exception e)
            {
                MessageDialogViewModel.DisplayMessage(_core, ViewNamesTitles.MSGBOX_WarningMsg, e.Message, MessageBoxButtonEnum.YesNo);
            }
        }
        #endregion ThreadFunctions

        #endregion Functions
    }
}
