/*
 * Backs a dialog that either adds a new price alert for an instrument or modifies an existing
 * alert. Each constructor fills in the symbol and display name, then calls Init. Init sets up the
 * title, price formatting, commands and choice lists, and subscribes to live quotes. Quotes for
 * this symbol replace LastQuote under _processingLock. OnSave checks the entered price against
 * that quote, then either submits the alert through the broker and closes the dialog, or shows an
 * error. Closing sets DialogResult, and the OnPropertyChanged override uses that change to detach
 * the quote handler.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading;
using System.Windows.Input;
using GALNOTIA.Common;
using GALNOTIA.Common.Classes;
using GALNOTIA.Common.Enums;
using GALNOTIA.Interfaces.UserCode;
using GalaSoft.MvvmLight.CommandWpf;
using zaldeMex.Languages;

namespace GALNOTIA.ViewModels
{
    public class EditPriceAlertViewModel : mFViewModelBase
    {
        /// <summary>
        /// True only when the view model was built from an existing PriceAlert; Init reads it to
        /// choose the title, and OnSave reads it to choose which SubmitPriceAlert arguments to
        /// send.
        /// </summary>
        public bool IsModifying
        {
            get { return isModifying; }
            private set
            {
                if (value == isModifying)
                    return;
                isModifying = value;
                OnPropertyChanged("IsModifying");
            }
        }
        private bool isModifying;

        public string Title
        {
            get { return title; }
            set
            {
                if (value == title)
                    return;
                title = value;
                OnPropertyChanged("Title");
            }
        }
        private string title;

        /// <summary>
        /// Replaced by DataProviderNewQuote whenever a quote for this symbol arrives, so the
        /// validation in IsExecutePriceAlert always compares against the latest quote received.
        /// </summary>
        public Quote LastQuote
        {
            get { return lastQuote; }
            private set
            {
                if (Equals(value, lastQuote))
                    return;
                lastQuote = value;
                OnPropertyChanged("LastQuote");
            }
        }
        private Quote lastQuote;

        public string Symbol
        {
            get { return symbol; }
            set
            {
                if (value == symbol)
                    return;
                symbol = value;
                OnPropertyChanged("Symbol");
            }
        }
        private string symbol;

        public string DisplayName
        {
            get { return displayName; }
            set
            {
                if (value == displayName)
                    return;
                displayName = value;
                OnPropertyChanged("DisplayName");
            }
        }
        private string displayName;

        public decimal PipValue
        {
            get { return pipValue; }
            private set
            {
                if (value.Equals(pipValue))
                    return;
                pipValue = value;
                OnPropertyChanged("PipValue");
            }
        }
        private decimal pipValue;

        public string PriceFormat
        {
            get { return priceFormat; }
            private set
            {
                if (value.Equals(priceFormat))
                    return;
                priceFormat = value;
                OnPropertyChanged("PriceFormat");
            }
        }
        private string priceFormat;

        public decimal AlertPrice
        {
            get { return alertPrice; }
            set
            {
                if (value.Equals(alertPrice))
                    return;
                alertPrice = value;
                OnPropertyChanged("AlertPrice");
            }
        }
        private decimal alertPrice;

        /// <summary>
        /// Filled once in Init and raises no change notification, so a later assignment would not
        /// reach a bound view.
        /// </summary>
        public ReadOnlyCollection<KeyValuePair<PriceAlertTypeEnum, string>> PriceAlertTypeList
        {
            get { return priceAlertTypeList; }
            private set
            {
                priceAlertTypeList = value;
            }
        }
        private ReadOnlyCollection<KeyValuePair<PriceAlertTypeEnum, string>> priceAlertTypeList;


        public ReadOnlyCollection<KeyValuePair<PriceAlertGoodTill, string>> TimeInForceList
        {
            get { return timeInForceList; }
            private set
            {
                timeInForceList = value;
            }
        }
        private ReadOnlyCollection<KeyValuePair<PriceAlertGoodTill, string>> timeInForceList;


        /// <summary>
        /// Raises no change notification; OnSave reads the current value when the user confirms.
        /// </summary>
        public PriceAlertTypeEnum SelectedPriceAlertType
        {
            get { return selectedPriceAlertType; }
            set { selectedPriceAlertType = value; }
        }
        private PriceAlertTypeEnum selectedPriceAlertType;
        
        
        public PriceAlertGoodTill SelectedTimeInForce
        {
            get { return selectedTimeInForce; }
            set { selectedTimeInForce = value; }
        }
        private PriceAlertGoodTill selectedTimeInForce;


        /// <summary>
        /// Supplies Digits for the pip value and price format, and Contract for the broker
        /// submission.
        /// </summary>
        private Instrument instrument;
        /// <summary>
        /// Holds the existing alert's ID, not its contract; it is set only by the modify
        /// constructor and stays null when adding.
        /// </summary>
        private string priceAlertContract;

        public EditPriceAlertViewModel(ICore core, Instrument instrument)
            : base(core)
        {
            this.instrument = instrument;
            DisplayName = instrument.DisplayName;
            Symbol = instrument.Symbol;
            IsModifying = false;

            Init();
            
            // SelectedPriceAlertType is not assigned here, so a new alert starts with the enum's
            // default value.
            SelectedTimeInForce = PriceAlertGoodTill.Day;
            // Reads LastQuote filled by Init; if GetQuote returned null for this symbol the price
            // is left unset.
            if (LastQuote != null)
                AlertPrice = LastQuote.BidPriceAdjusted;

        }

        public EditPriceAlertViewModel(ICore core, PriceAlert alert)
            : base(core)
        {
            // Contract, Digits and names all come from this looked-up instrument rather than from
            // the alert itself.
            Instrument instrementFromPriceAlert = _core.DataProvider.GetInstrumentByContract(alert.Contract);
            
            instrument = instrementFromPriceAlert;
            DisplayName = instrementFromPriceAlert.DisplayName;
            Symbol = instrementFromPriceAlert.Symbol;
            priceAlertContract = alert.ID;
            
            // Must be set before Init, because Init picks the title from this flag.
            IsModifying = true;
            Init();

            // Assigned after Init so the stored alert values replace the defaults. The casts turn
            // back into enums the same int values that OnSave sends to the broker.
            SelectedPriceAlertType = (PriceAlertTypeEnum)alert.Type;
            SelectedTimeInForce = (PriceAlertGoodTill)alert.GoodTill;
            AlertPrice = alert.AlertPrice;

        }

        private void Init()
        {
            // The calling thread takes the core's culture, so the resource titles and the number
            // formatting below follow it.
            Thread.CurrentThread.CurrentCulture = _core.CurrentCluture;
            Thread.CurrentThread.CurrentUICulture = _core.CurrentCluture;

            LastQuote = _core.DataProvider.GetQuote(Symbol);

            Title = IsModifying ? ViewNamesTitles.EPAV_ModifyPriceAlert : ViewNamesTitles.EPAV_AddPriceAlert;
            // Both values are derived only from the instrument's decimal digits.
            PipValue = GlobalHelper.GetPipValue(instrument.Digits);
            PriceFormat = GlobalHelper.GetQuoteFormat(instrument.Digits);

            // The command can always execute; the price check happens inside OnSave, which shows
            // an error instead of disabling the button.
            OkCommand = new RelayCommand(OnSave, () => true);
            CancelCommand = new RelayCommand(CloseView);

            List<KeyValuePair<PriceAlertTypeEnum, string>> pricealerttypelist = EnumConversionHelper.GetPriceAlertTypeList();
            PriceAlertTypeList = new ReadOnlyCollection<KeyValuePair<PriceAlertTypeEnum, string>>(pricealerttypelist);

            List<KeyValuePair<PriceAlertGoodTill, string>> pricealertgoodtilllist = EnumConversionHelper.GetPriceAlertGoodtillList();
            TimeInForceList = new ReadOnlyCollection<KeyValuePair<PriceAlertGoodTill, string>>(pricealertgoodtilllist);

            // This subscription is removed in OnPropertyChanged once DialogResult changes.
            _core.DataProvider.NewQuote += DataProviderNewQuote;
        }

        private void DataProviderNewQuote(Quote quote)
        {
            // The data provider raises quotes for every symbol, so only quotes matching this
            // dialog's symbol are kept.
            if (!GlobalHelper.EqualsSymbol(quote.Symbol, Symbol))
                return;

            // Uses the same lock as CloseView, so a quote update and closing the dialog never
            // overlap.
            lock (_processingLock)
                LastQuote = quote;
        }

        public ICommand OkCommand
        {
            get { return okCommand; }
            private set { okCommand = value; }
        }
        private ICommand okCommand;

        public ICommand CancelCommand
        {
            get { return cancelCommand; }
            private set { cancelCommand = value; }
        }
        private ICommand cancelCommand;

        private void OnSave()
        {
            // The selections are copied once, so the check and the submission use the same values.
            PriceAlertTypeEnum priceAlertType = SelectedPriceAlertType;
            PriceAlertGoodTill selectedTime = SelectedTimeInForce;
            bool valid = IsExecutePriceAlert(priceAlertType);
            if (valid)
            {
                if (IsModifying)
                {
                    // The two calls differ only in their first two arguments: the stored alert ID
                    // with 1 when modifying, and an empty string with 0 when adding.
                    _core.Broker.SubmitPriceAlert(priceAlertContract, 1, instrument.Contract, 1, (int)priceAlertType,
                                                   (int)selectedTime, AlertPrice, 0);
                }
                else
                {
                    _core.Broker.SubmitPriceAlert("", 0, instrument.Contract, 1, (int)priceAlertType, (int)selectedTime,
                                                   AlertPrice, 0);
                }
                // The dialog closes only after a submission; an invalid price keeps it open behind
                // the error message.
                CloseView();
            }
            else
            {
                MessageDialogViewModel.DisplayMessage(_core, ViewNamesTitles.MSGBOX_ErrorMsg,
                        Messages.Invalid_Alert_Price, MessageBoxButtonEnum.Ok);
            }
            
        }

        /// <summary>
        /// Rejects a price the current quote has already passed. Example: with a bid of 1.2050,
        /// PRICE_HIGHER at 1.2000 is rejected, while 1.2050 or 1.2100 is accepted. PRICE_LOWER
        /// mirrors this, and the _ASK cases compare against the ask instead of the bid. With no
        /// quote, all four cases are rejected; an unknown type is logged and treated as valid.
        /// </summary>
        private bool IsExecutePriceAlert(PriceAlertTypeEnum priceAlertType)
        {
            bool valid = true;
            switch (priceAlertType)
            {
                case (PriceAlertTypeEnum.PRICE_HIGHER):
                    if (LastQuote == null || LastQuote.BidPriceAdjusted > AlertPrice)
                        valid = false;
                    break;
                case (PriceAlertTypeEnum.PRICE_LOWER):
                    if (LastQuote == null || LastQuote.BidPriceAdjusted < AlertPrice)
                        valid = false;
                    break;
                case (PriceAlertTypeEnum.PRICE_HIGHER_ASK):
                    if (LastQuote == null || LastQuote.AskPriceAdjusted > AlertPrice)
                        valid = false;
                    break;
                case (PriceAlertTypeEnum.PRICE_LOWER_ASK):
                    if (LastQuote == null || LastQuote.AskPriceAdjusted < AlertPrice)
                        valid = false;
                    break;
                default:
                    Console.WriteLine("!!! Unexpected PriceAlertTypeEnum");
                    break;
            }
            return valid;
        }

        /// <summary>
        /// The override watches for the DialogResult change that CloseView causes and unsubscribes
        /// from NewQuote then. The null checks keep this from failing if the core or its data
        /// provider is absent.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == "DialogResult")
            {
                if (_core != null && _core.DataProvider != null)
                    _core.DataProvider.NewQuote -= DataProviderNewQuote;
            }
        }

        /// <summary>
        /// Only defers to the base; the quote handler is detached in OnPropertyChanged, not here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// Used both by Cancel and by a successful save, so both paths set DialogResult to false.
        /// </summary>
        protected override void CloseView()
        {
            lock (_processingLock)
                DialogResult = false;
        }
    }
}
