/*
 * Keeps a list of price alerts in step with a broker and a quote feed, and offers commands to add,
 * edit, update and delete alerts. The constructor wires the commands, subscribes to quote,
 * alert-update and alert-trigger events, and then loads the broker's current alerts through
 * RefreshList. Each broker record carries a Mode code that chooses insert, update, delete or an
 * error message. Changes to the shared PriceAlertRecords collection are posted to the UI thread
 * through BeginInvokeInUI. Update and delete commands only send a request to the broker, and the
 * list changes when the matching event comes back.
 */
using GALNOTIA.Common;
using GALNOTIA.Common.Classes;
using GALNOTIA.Common.Enums;
using GALNOTIA.Interfaces.UserCode;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using FxServerAdapter;
using Quote = GALNOTIA.Common.Classes.Quote;
using ixroRo;

namespace GALNOTIA.ViewModels
{
    public class PriceAlertViewModel : mFViewModelBase
    {
        private List<string> listOfSymbol = new List<string>();
        private readonly ICore Core;

        public PriceAlertViewModel(ICore core) : base(core, int.MaxValue)
        {
            Core = core;
            DisplayMultiplier = core.Broker.AccountInfo.DisplayMultiplier;

            // This sets the format and UI culture of the constructing thread only. Threads that
            // later raise the quote and broker events keep their own culture.
            Thread.CurrentThread.CurrentCulture = Core.CurrentCluture;
            Thread.CurrentThread.CurrentUICulture = Core.CurrentCluture;

            InsertCommand = new GalaSoft.MvvmLight.Command.RelayCommand(InsertRecord);
            DeleteCommand = new GalaSoft.MvvmLight.Command.RelayCommand(DeleteRecord);
            UpdateCommand = new GalaSoft.MvvmLight.Command.RelayCommand(UpdateRecord);
            EditPriceAlertCommand = new GalaSoft.MvvmLight.Command.RelayCommand(EditPriceAlert);
            OkCommand = new GalaSoft.MvvmLight.Command.RelayCommand(CloseView);
            CancelCommand = new GalaSoft.MvvmLight.Command.RelayCommand(CloseView);

            //基本幣對
            Instruments = new ReadOnlyCollection<Instrument>(core.DataProvider.GetAvailableInstruments());
            // With no instruments, SelectedInstrument stays null, and InsertRecord then passes
            // null to the edit view.
            if (Instruments.Count > 0)
            {
                SelectedInstrument = Instruments[0];
            }

            // Handlers are attached here and detached only when DisplayName changes, in
            // OnPropertyChanged.
            core.DataProvider.NewQuote += Testing;
            core.Broker.PriceAlertRecordUpdateEvent += Broker_PriceAlertRecordUpdateEvent;
            core.Broker.PriceAlertRecordTriggerEvent += Broker_PriceAlertRecordTriggerEvent;
            RefreshList();

            StartCountdown();
        }

        private decimal displayMultiplier;
        public decimal DisplayMultiplier
        {
            get => displayMultiplier;
            set => displayMultiplier = value;
        }

        #region Properties

        /// <summary>
        /// RefreshList replaces this collection whole, and event handlers insert new alerts at
        /// index 0, so the newest alerts come first.
        /// </summary>
        public ObservableCollection<PriceAlert> PriceAlertRecords { get; private set; }
        public PriceAlert SelectedPriceAlert { get; set; }
        public ReadOnlyCollection<Instrument> Instruments { get; private set; }

        /// <summary>
        /// 現在所選
        /// </summary>
        private Instrument _slt_instrument;
        public Instrument SelectedInstrument
        {
            get
            {
                return _slt_instrument;
            }
            set
            {
                // Returns early when the value is unchanged, so PropertyChanged is raised only on
                // a real change.
                if (value.Equals(_slt_instrument)) return;
                _slt_instrument = value;
                OnPropertyChanged("SelectedInstrument");
            }
        }

        private string symbol;
        public string Symbol
        {
            get { return symbol; }
            set
            {
                if (value == symbol) return;
                symbol = value;
                OnPropertyChanged("Symbol");
            }
        }
        #endregion

        #region connection function
        /// <summary>
        /// Matches alerts to the quote by comparing ContractName with each Contract through
        /// GlobalHelper.EqualsSymbol. It copies the matches to a list before writing the adjusted
        /// bid and ask. These writes run on the thread that raised NewQuote, not through
        /// BeginInvokeInUI.
        /// </summary>
        private void Testing(Quote c)
        {
            var list = from x in PriceAlertRecords where GlobalHelper.EqualsSymbol(c.ContractName, x.Contract) select x;
            var list2 = list.ToList();
            foreach (var alert in list2)
            {
                alert.BidPrice = c.BidPriceAdjusted;
                alert.AskPrice = c.AskPriceAdjusted;
            }
        }
        #endregion
        #region Connection Function

        /// <summary>
        /// Mode 0 adds a row, 1 overwrites fields, 2 removes by ID, and 4 shows error message
        /// 20004. A null Mode or any other value is ignored. UpdateRecord and DeleteRecord send the
        /// same codes 1 and 2.
        /// </summary>
        private void Broker_PriceAlertRecordUpdateEvent(object sender, mFEventArgs<PriceAlertRecord> e)
        {
            if (e.Value.Mode == 0 && e.Value.Mode != null)
            {
                InsertPriceAlert(e.Value);
            }
            else if (e.Value.Mode == 1 && e.Value.Mode != null)
            {
                WNUpdatePriceAlert(e.Value);
            }
            else if (e.Value.Mode == 2 && e.Value.Mode != null)
            {
                WNDeletePriceAlert(e.Value.ID);
            }
            else if (e.Value.Mode == 4 && e.Value.Mode != null)
            {
                MessageDialogViewModel.DisplayMessage(Core, zaldeMex.Languages.ViewNamesTitles.MSGBOX_ErrorMsg, zaldeMex.Languages.MessageHelper.GetErrorMessage("20004", Core.CurrentCluture), MessageBoxButtonEnum.Ok);
            }
        }

        private void Broker_PriceAlertRecordTriggerEvent(object sender, mFEventArgs<PriceAlertRecord> e)
        {
            // SingleOrDefault expects at most one alert per ID and throws
            // InvalidOperationException if two share an ID.
            var selectedItem = PriceAlertRecords.Where(x => x.ID == e.Value.ID).SingleOrDefault();
            if (selectedItem != null)
            {
                Core.ViewFactory.BeginInvokeInUI(() => { PriceAlertRecords.Remove(selectedItem); });
            }
        }

        private void RefreshList()
        {
            PriceAlertRecords = new ObservableCollection<PriceAlert>();
            var result = Core.Broker.GetPriceAlertRecords();
            foreach (var alert in result)
            {
                // Only alert types 0, 1, 4 and 5 are shown, and records of any other type are
                // dropped.
                switch (alert.Type.Value)
                {
                    //失效
                    case 0:
                    case 1:
                    case 4:
                    case 5:
                        // An expired alert is not shown but sent to the broker as a mode 2 delete
                        // with zeroed values. For example, timeinforce 10:00 against server time
                        // 10:05 takes this branch.
                        if (Core.Broker.CurrentServerTime > alert.timeinforce.Value)
                        {
                            Core.Broker.SubmitPriceAlert(alert.ID, 2, alert.Contract, 0, 0, 0, 0, 0);
                        }
                        else
                        {
                            InsertPriceAlert(alert);
                        }
                        break;
                    default:
                        break;
                }

            }
            // A second pass fetches one quote per distinct symbol and copies its adjusted prices
            // onto every alert with a matching contract.
            var list = PriceAlertRecords.Select(x => x.Symbol).Distinct().ToList();
            foreach (var symbol in list)
            {
                var quote = Core.DataProvider.GetQuote(symbol);
                var list2 = (from x in PriceAlertRecords where GlobalHelper.EqualsSymbol(quote.ContractName, x.Contract) select x).ToList();
                foreach (var alert in list2)
                {
                    alert.BidPrice = quote.BidPriceAdjusted;
                    alert.AskPrice = quote.AskPriceAdjusted;
                }
            }
        }

        private void InsertPriceAlert(PriceAlertRecord c)
        {

            // A contract with no known instrument is skipped silently.
            var instrument = Core.DataProvider.GetInstrumentByContract(c.Contract);
            if (instrument != null)
            {
                var quote = Core.DataProvider.GetQuote(instrument.Symbol);
                // decimal.Parse uses the current thread culture and throws FormatException on a
                // non-numeric AlertPrice.
                var temp = new PriceAlert(c.Contract, c.ID, c.GoodTill.Value, c.Type.Value, decimal.Parse(c.AlertPrice), c.Active.Value, instrument.Symbol, instrument.DisplayName);
                // Bid and ask stay unset when no quote exists yet, and Testing fills them on the
                // next NewQuote.
                if (quote != null)
                {
                    temp.BidPrice = quote.BidPriceAdjusted;
                    temp.AskPrice = quote.AskPriceAdjusted;
                }
                Core.ViewFactory.BeginInvokeInUI(() => { PriceAlertRecords.Insert(0, temp); });
            }
        }

        private void WNUpdatePriceAlert(PriceAlertRecord alert)
        {
            var item = PriceAlertRecords.Where(x => x.ID == alert.ID).SingleOrDefault();
            if (item != null)
            {
                // Only Active, AlertPrice, GoodTill and Type are overwritten, on the UI thread.
                // ID, contract and symbol keep the values from insertion.
                Core.ViewFactory.BeginInvokeInUI(() =>
                {
                    item.Active = alert.Active.Value;
                    item.AlertPrice = decimal.Parse(alert.AlertPrice);
                    item.GoodTill = alert.GoodTill.Value;
                    item.Type = alert.Type.Value;
                });
            }
        }

        private void WNDeletePriceAlert(string id)
        {
            var item = PriceAlertRecords.Where(x => x.ID == id).SingleOrDefault();
            if (item != null)
            {
                Core.ViewFactory.BeginInvokeInUI(() => { PriceAlertRecords.Remove(item); });
            }
        }
        #endregion

        #region Commands

        //Commands
        public ICommand InsertCommand { get; private set; }
        public ICommand OkCommand { get; private set; }
        public ICommand DeleteCommand { get; private set; }
        public ICommand UpdateCommand { get; private set; }
        public ICommand EditPriceAlertCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }

        //Action for Action command
        private void InsertRecord()
        {
            //如果是新的直接insert
            DisplayView(Core, new EditPriceAlertViewModel(Core, SelectedInstrument));
        }

        /// <summary>
        /// Passes the selected alert itself to the edit view, so edits there act on the same object
        /// shown in the list.
        /// </summary>
        private void EditPriceAlert()
        {
            if (SelectedPriceAlert != null)
            {
                DisplayView(Core, new EditPriceAlertViewModel(Core, SelectedPriceAlert));
            }
        }

        /// <summary>
        /// Sends the selected alert's current values as a mode 1 request, and the list row is
        /// refreshed only when the broker's update event returns.
        /// </summary>
        private void UpdateRecord()
        {
            if (SelectedPriceAlert != null)
            {
                Core.Broker.SubmitPriceAlert(SelectedPriceAlert.ID, 1, SelectedPriceAlert.Contract, SelectedPriceAlert.Active, SelectedPriceAlert.Type, SelectedPriceAlert.GoodTill, SelectedPriceAlert.AlertPrice, 0);
            }
        }

        /// <summary>
        /// A delete is a mode 2 request with zeroed values. The row disappears when the mode 2
        /// event or the trigger event arrives.
        /// </summary>
        private void DeleteRecord()
        {
            if (SelectedPriceAlert != null)
            {
                Core.Broker.SubmitPriceAlert(SelectedPriceAlert.ID, 2, SelectedPriceAlert.Contract, 0, 0, 0, 0, 0);
            }
        }

        /// <summary>
        /// The base is called first so listeners see the change before handlers are detached. Core
        /// is assigned only after the base constructor returns, so a property change raised during
        /// base construction finds it null. After a DisplayName change the list stops receiving
        /// quotes and broker updates.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == "DisplayName")
            {
                if (Core != null && Core.DataProvider != null)
                {
                    Core.DataProvider.NewQuote -= Testing;
                    Core.Broker.PriceAlertRecordUpdateEvent -= Broker_PriceAlertRecordUpdateEvent;
                    Core.Broker.PriceAlertRecordTriggerEvent -= Broker_PriceAlertRecordTriggerEvent;
                }
            }
        }

        /// <summary>
        /// Only the base is disposed, and event handlers stay attached unless DisplayName changed
        /// earlier.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// OkCommand and CancelCommand both end here, so either button closes the view with
        /// DialogResult false, set under _processingLock.
        /// </summary>
        protected override void CloseView()
        {
            lock (_processingLock)
            {
                DialogResult = false;
            }
        }
        #endregion Commands
    }

}
