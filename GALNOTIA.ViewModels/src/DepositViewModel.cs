/*
 * Drives a modal dialog that submits either a deposit or a withdrawal request, chosen once by the
 * constructor flag. The constructor subscribes to the broker's company-terms and bank-information
 * updates and requests both. The update handlers then rebuild the payment methods, currencies,
 * terms text and bank list that the view binds to. OkExecuted parses and checks the typed amount
 * against account flags and the bank selection, asks for confirmation, then sends the request on a
 * background task and subscribes to the broker reply. BrokerOnDepositWithdrawReplyEvent shows the
 * localized outcome, signals resetEvent so the send callback can unsubscribe, and closes the
 * dialog for some replies.
 */
namespace GALNOTIA.ViewModels
{
    using FxServerAdapter;
    using Util = GALNOTIA.Common.Util;

    using GALNOTIA.Common;
    using GALNOTIA.Common.Classes;
    using GALNOTIA.Common.Enums;
    using GALNOTIA.IBroker;
    using zaldeMex.Languages;
    using zaldeMex.Settings;
    using ixroRo;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using GALNOTIA.Interfaces.UserCode;
    using System.Diagnostics;
    using System.Windows;
    using GALNOTIA.Views.Properties;
    using GalaSoft.MvvmLight.Command;

    /// <summary>
    /// The deposit view model.
    /// </summary>
    public class DepositViewModel : mFViewModelBase
    {

        /// <summary>
        /// The errors.
        /// </summary>
        private string errors;

        /// <summary>
        /// The account.
        /// </summary>
        private string account;

        /// <summary>
        /// The input amount.
        /// </summary>
        private string inputAmount;

        /// <summary>
        /// The bank list.
        /// </summary>
        private ObservableCollection<Bank> bankList;

        /// <summary>
        /// The selected bank.
        /// </summary>
        private Bank selectedBank;

        /// <summary>
        /// The selected bank index.
        /// </summary>
        private int selectedBankIndex;

        /// <summary>
        /// The amount.
        /// </summary>
        private double amount;

        /// <summary>
        /// The deposit max.
        /// </summary>
        private double depositMax;

        /// <summary>
        /// The deposit min.
        /// </summary>
        private double depositMin;

        /// <summary>
        /// The withdraw max.
        /// </summary>
        private double withdrawMax;

        /// <summary>
        /// The withdraw min.
        /// </summary>
        private double withdrawMin;

        /// <summary>
        /// The terms content.
        /// </summary>
        private string termsContent;

        /// <summary>
        /// The is deposit.
        /// </summary>
        private bool isDeposit;

        /// <summary>
        /// The title.
        /// </summary>
        private string title;

        /// <summary>
        /// The selected payment method index.
        /// </summary>
        private int selectedPaymentMethodIndex;

        /// <summary>
        /// The event signalled when the deposit or withdrawal reply arrives.
        /// </summary>
        private EventWaitHandle resetEvent;

        /// <summary>
        /// The payment method list.
        /// </summary>
        public List<string> PaymentMethodList { get; set; }

        /// <summary>
        /// The payment method code list.
        /// </summary>
        public List<string> PaymentMethodCodeList { get; set; }

        /// <summary>
        /// The currency list.
        /// </summary>
        public List<string> CurrencyList { get; set; }

        /// <summary>
        /// The selected currency index.
        /// </summary>
        public int SelectedCurrencyIndex { get; set; }

        /// <summary>
        /// The selected currency.
        /// </summary>
        public string SelectedCurrency { get; set; }

        /// <summary>
        /// The selected payment method.
        /// </summary>
        public string SelectedPaymentMethod { get; set; }

        /// <summary>
        /// The amount unit.
        /// </summary>
        public string AmountUnit { get; set; }

        /// <summary>
        /// The crypto currency visibility.
        /// </summary>
        public Visibility CryptoCurrencyVisibility { get; set; }

        /// <summary>
        /// The payment method visibility.
        /// </summary>
        public Visibility PaymentMethodVisibility { get; set; }

        /// <summary>
        /// The display multiplier.
        /// </summary>
        public decimal DisplayMultiplier { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DepositViewModel"/> class. 
        /// </summary>
        /// <param name="core">
        /// The core.
        /// </param>
        /// <param name="isDeposit">
        /// The is deposit.
        /// </param>
        public DepositViewModel(ICore core, bool isDeposit)
            : base(core, int.MaxValue)
        {
            // Created unsignalled. Each Set from BrokerOnDepositWithdrawReplyEvent releases a
            // single WaitOne in the send callback and the event then returns to unsignalled, so
            // one reply frees one waiter.
            resetEvent = new AutoResetEvent(false);
            this.isDeposit = isDeposit;
            // Only deposits offer a choice of payment method; withdrawals hide the selector, and
            // OkExecuted always sends the VND code for them.
            if (isDeposit)
            {
                this.PaymentMethodVisibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.PaymentMethodVisibility = System.Windows.Visibility.Collapsed;
            }

            this.Title = this.IsDeposit ? ViewNamesTitles.DepositV_Title : ViewNamesTitles.WithdrawV_Title;
            // The Account setter throws ArgumentNullException on null, so construction fails if
            // the broker login is null.
            this.Account = core.Broker.Account.Login;
            this.CurrencyList = new List<string>();

            // Handlers are attached before the two requests so that a reply raised during or right
            // after the request call reaches this instance; Dispose detaches them again.
            core.Broker.CompanyTermsUpdate += this.BrokerOnCompanyTermsUpdate;
            core.Broker.BankInformationUpdate += this.BrokerOnBankInformationUpdate;
            core.Broker.RequestBankInformation();

            core.Broker.RequestCompanyTerms();
            this.OkCommand = new RelayCommand(this.OkExecuted);
            this.CancelCommand = new RelayCommand(this.CloseView);
            
            // These starting lists offer both cash and crypto until BrokerOnCompanyTermsUpdate
            // rebuilds them from the terms. The two lists are parallel: index i in one matches
            // index i in the other.
            this.PaymentMethodList = new List<string> { Resources.PAYMENT_METHOD_CASH, Resources.PAYMENT_METHOD_CRYPTO };
            this.PaymentMethodCodeList = new List<string> { LanguageHelper.VND, LanguageHelper.CRYPTO };
            this.SelectedPaymentMethod = Resources.PAYMENT_METHOD_CASH;
            this.CryptoCurrencyVisibility = System.Windows.Visibility.Collapsed;
            this.AmountUnit = "";
        }

        /// <summary>
        /// The get terms contents.
        /// </summary>
        /// <param name="isDeposit">
        /// The is deposit.
        /// </param>
        /// <param name="cluture">
        /// The cluture.
        /// </param>
        /// <param name="terms">
        /// The terms.
        /// </param>
        /// <param name="isCrypto">
        /// The is crypto.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        private static string GetTermsContents(bool isDeposit, CultureInfo cluture, CompanyTerms terms, bool isCrypto)
        {
            // Picks one text field from the terms by three keys: operation, culture name and
            // crypto flag. The Vietnamese, English and Taiwan culture names map to fields ending
            // in 2, 3 and 4, and any other culture falls through to field 1. Crypto deposits read
            // the dtm fields, crypto withdrawals read the dcryptotm fields, and non-crypto text
            // comes from the tm fields that both operations share. Every result has CHR.Lf
            // replaced by CHR.CrLf, and a null selected field throws NullReferenceException.
            if (isDeposit)
            {
                if (cluture.Name == Culture.CLUTURE_VI)
                {
                    if (isCrypto)
                    {
                        return terms.dtm2.Replace(CHR.Lf, CHR.CrLf);
                    }

                    return terms.tm2.Replace(CHR.Lf, CHR.CrLf);
                }

                if (cluture.Name == Culture.CLUTURE_EN)
                {
                    if (isCrypto)
                    {
                        return terms.dtm3.Replace(CHR.Lf, CHR.CrLf);
                    }

                    return terms.tm3.Replace(CHR.Lf, CHR.CrLf);
                }

                if (cluture.Name == Culture.CLUTURE_TW)
                {
                    if (isCrypto)
                    {
                        return terms.dtm4.Replace(CHR.Lf, CHR.CrLf);
                    }

                    return terms.tm4.Replace(CHR.Lf, CHR.CrLf);
                }

                // The culture matched none of the three names, so the field-1 texts are used.
                if (isCrypto)
                {
                    return terms.dtm1.Replace(CHR.Lf, CHR.CrLf);
                }

                return terms.tm1.Replace(CHR.Lf, CHR.CrLf);
            }

            // Withdrawal branch: the culture order is the same as above, and only the crypto field
            // family differs.
            if (cluture.Name == Culture.CLUTURE_VI)
            {
                if (isCrypto)
                {
                    return terms.dcryptotm2.Replace(CHR.Lf, CHR.CrLf);
                }

                return terms.tm2.Replace(CHR.Lf, CHR.CrLf);
            }

            if (cluture.Name == Culture.CLUTURE_EN)
            {
                if (isCrypto)
                {
                    return terms.dcryptotm3.Replace(CHR.Lf, CHR.CrLf);
                }

                return terms.tm3.Replace(CHR.Lf, CHR.CrLf);
            }

            if (cluture.Name == Culture.CLUTURE_TW)
            {
                if (isCrypto)
                {
                    return terms.dcryptotm4.Replace(CHR.Lf, CHR.CrLf);
                }

                return terms.tm4.Replace(CHR.Lf, CHR.CrLf);
            }

            if (isCrypto)
            {
                return terms.dcryptotm1.Replace(CHR.Lf, CHR.CrLf);
            }

            return terms.tm1.Replace(CHR.Lf, CHR.CrLf);
        }

        /// <summary>
        /// The broker on company terms update.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void BrokerOnCompanyTermsUpdate(object sender, EventArgs e)
        {
            // New list instances are built each time, and the explicit notifications below hand
            // bindings the replacements. For withdrawals both lists stay empty.
            this.PaymentMethodList = new List<string>();
            this.PaymentMethodCodeList = new List<string>();

            if (IsDeposit)
            {
                // Each method is offered only when its terms field is non-empty: pg for cash,
                // pgcrypt for crypto. Cash is added ahead of crypto in both lists so they stay
                // aligned.
                if (!string.IsNullOrEmpty(_core.Broker.CompanyTerms.pg))
                {
                    this.PaymentMethodList.Add(Resources.PAYMENT_METHOD_CASH);
                    this.PaymentMethodCodeList.Add(LanguageHelper.VND);
                }

                if (!string.IsNullOrEmpty(_core.Broker.CompanyTerms.pgcrypt))
                {
                    this.PaymentMethodList.Add(Resources.PAYMENT_METHOD_CRYPTO);
                    this.PaymentMethodCodeList.Add(LanguageHelper.CRYPTO);
                }

                // With neither field set there is nothing to deposit with. A modal notice is
                // posted to the core's synchronization context, and the view closes once the user
                // dismisses it.
                if (this.PaymentMethodCodeList.Count == 0)
                {
                    // no payment deposit method available
                    this._core.Context.Post(s =>
                    {
                        using (ConfirmationDialogViewModel dialog =
                           new ConfirmationDialogViewModel(Messages.PAYMENT_METHOD_NOT_AVAILABLE, Messages.PAYMENT_METHOD_NOT_AVAILABLE, false))
                        {
                          // Blocks inside the posted callback until the notice closes; CloseView
                          // then sets DialogResult to false, and the using block disposes the
                          // dialog view model afterwards.
                          mFViewModelBase.DisplayViewAndWait(this._core, dialog);
                          this.CloseView();
                        }
                    }, null);
                }
            }
            this.OnPropertyChanged("PaymentMethodList");
            this.OnPropertyChanged("PaymentMethodCodeList");

            if (IsDeposit)
            {
                // This guard stops an index left over from the earlier list from reading past the
                // rebuilt code list. An out-of-range index leaves the terms text and crypto
                // visibility unchanged.
                if (this.SelectedPaymentMethodIndex >= 0 && this.SelectedPaymentMethodIndex < this.PaymentMethodCodeList.Count)
                {
                    bool isCrypto = this.PaymentMethodCodeList[this.SelectedPaymentMethodIndex] == LanguageHelper.VND;

                    this.TermsContent = GetTermsContents(isCrypto, this._core.CurrentCluture, this._core.Broker.CompanyTerms, this.IsDeposit);
                    this.OnPropertyChanged("TermsContent");

                    this.CryptoCurrencyVisibility = isCrypto ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
                    this.OnPropertyChanged("CryptoCurrencyVisibility");

                }
            }
            else
            {
                // With these arguments the lookup returns the non-crypto tm text for the current
                // culture, whatever payment method is selected.
                this.TermsContent = GetTermsContents(true, this._core.CurrentCluture, this._core.Broker.CompanyTerms, this.IsDeposit);
                this.OnPropertyChanged("TermsContent");

                // Withdrawals never show the crypto currency area.
                this.CryptoCurrencyVisibility = System.Windows.Visibility.Collapsed;
                this.OnPropertyChanged("CryptoCurrencyVisibility");
            }
            // Copies the terms list. A null currencyList would make the List constructor throw
            // ArgumentNullException.
            this.CurrencyList = new List<string>(this._core.Broker.CompanyTerms.currencyList);
            this.OnPropertyChanged("CurrencyList");
            
            // Reset the selection when it lies outside the new currency list
            if (this.CurrencyList.Count <= this.SelectedCurrencyIndex)
            {
                // Example: with 2 currencies and index 3 the index resets to 0. With an empty list
                // it also becomes 0 but is still out of range, and OkExecuted then falls back to
                // DEFAULT_CURRENCY. The explicit notification is needed because
                // SelectedCurrencyIndex is an auto-property that raises nothing itself.
                this.SelectedCurrencyIndex = 0;
                this.OnPropertyChanged("SelectedCurrencyIndex");
            }
        }

        /// <summary>
        /// The broker on bank information update.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void BrokerOnBankInformationUpdate(object sender, mFEventArgs<System.Collections.Generic.IList<FxServerAdapter.BankInformation>> e)
        {
            // Replaces the whole collection, so the BankList setter sees a new reference and
            // notifies. Entries keep the broker's order, and each Bank is built from account
            // first, then name.
            this.BankList = new ObservableCollection<Bank>();
            for (int i = 0; i < e.Value.Count; i++)
            {
                this.BankList.Add(new Bank(e.Value[i].BankAccount, e.Value[i].BankName));
            }

            // The first bank is preselected; an empty list leaves SelectedBank as it was.
            // SelectedBankIndex is not touched here, though OkExecuted sends it.
            if (this.BankList.Count > 0)
            {
                this.SelectedBank = this.BankList[0];
            }
        }

        /// <summary>
        /// The broker_ deposit withdraw reply event.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void BrokerOnDepositWithdrawReplyEvent(object sender, mFEventArgs<System.Collections.Generic.KeyValuePair<string, string>> e)
        {
            // Set comes first, so the callback waiting in OkExecuted's send is released whichever
            // branch follows, and before any modal dialog shown here can block.
            resetEvent.Set();
            // Limit replies carry "max\tmin" in the value. Example: "5000.4\t100" gives 5000 and
            // 100. With fewer than two tab-separated parts, or an unparsable part, that amount
            // stays 0.
            if (e.Value.Key == LanguageHelper.DEPOSIT_AVAILABLE || e.Value.Key == LanguageHelper.WITHDRAW_AVAILABLE)
            {
                string message = MessageHelper.GetErrorMessage(e.Value.Key, _core.CurrentCluture);

                //replace with amounts
                double maxAmount = 0;
                double minAmount = 0;
                var response = e.Value.Value.Split('\t');

                if (response.Length > 1)
                {
                    double.TryParse(response[0], out maxAmount);
                    double.TryParse(response[1], out minAmount);
                }

                // "{0:0}" rounds each amount to a whole number before it replaces its placeholder
                // in the localized text.
                message = message.Replace(LanguageHelper.MAX_AMOUNT_CODE, string.Format("{0:0}", maxAmount)).
                    Replace(LanguageHelper.MIN_AMOUNT_CODE, string.Format("{0:0}", minAmount));
               
                MessageDialogViewModel.DisplayMessage(_core, Messages.INFORMATION_DIALOG_TITLE, message, MessageBoxButtonEnum.Ok);
            }
            else if (e.Value.Key == LanguageHelper.DEPOSIT_CURRENCY)
            {
                // A currency reply puts the raw value string into the max-amount placeholder
                // without parsing it.
                string message = MessageHelper.GetErrorMessage(e.Value.Key, _core.CurrentCluture);
               
                message = message.Replace(LanguageHelper.MAX_AMOUNT_CODE, e.Value.Value);
                MessageDialogViewModel.DisplayMessage(_core, Messages.INFORMATION_DIALOG_TITLE, message, MessageBoxButtonEnum.Ok);
            }            
            else if (e.Value.Key != LanguageHelper.CRYPTO_DEPOSIT_WEB || FxConstants.DepositMenuItem.WebMode != 2)
            //when webMode flag = 2 , the url which received from DepositWithdrawReplyEvent will open in the external browser.
            {
                // Any other key shows its localized message. The exception is a crypto web-deposit
                // reply when WebMode is 2, which opens a browser below instead.
                MessageDialogViewModel.DisplayMessage(_core, Messages.INFORMATION_DIALOG_TITLE, MessageHelper.GetErrorMessage(e.Value.Key, _core.CurrentCluture), MessageBoxButtonEnum.Ok);
            }

            // Withdrawal success and web-deposit replies close the dialog with a true result;
            // every other reply leaves it open.
            if (e.Value.Key == LanguageHelper.WITHDRAW_SUCCESS
                || (e.Value.Key == LanguageHelper.CRYPTO_DEPOSIT_WEB))
            {
                if (e.Value.Key == LanguageHelper.CRYPTO_DEPOSIT_WEB
                    && FxConstants.DepositMenuItem.WebMode == 2)
                {
                    Uri depositUri;
                    // The value is launched only if it parses as an absolute http or https URI.
                    // Otherwise nothing opens, but the dialog still closes.
                    if (Uri.TryCreate(e.Value.Value, UriKind.Absolute, out depositUri)
                        && (depositUri.Scheme == Uri.UriSchemeHttp || depositUri.Scheme == Uri.UriSchemeHttps))
                    {
                        System.Diagnostics.Process.Start(e.Value.Value);
                    }
                }

                this.DialogResult = true;
            }
        }

        /// <summary>
        /// Gets or sets the selected payment method index.
        /// </summary>
        public int SelectedPaymentMethodIndex
        {
            get
            {
                return this.selectedPaymentMethodIndex;
            }

            set
            {
                // Equal values are ignored. A change notifies through the overridden
                // OnPropertyChanged, which refreshes crypto visibility and terms text for
                // deposits.
                if (value == this.selectedPaymentMethodIndex)
                {
                    return;
                }

                this.selectedPaymentMethodIndex = value;
                this.OnPropertyChanged(LanguageHelper.Properties.SelectedPaymentMethodIndex);
            }
        }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        public string Title
        {
            get
            {
                return this.title;
            }

            set
            {
                if (value == this.title)
                {
                    return;
                }

                this.title = value;
                this.OnPropertyChanged(LanguageHelper.Properties.Title);
            }
        }

        /// <summary>
        /// Gets or sets the account.
        /// </summary>
        public string Account
        {
            get
            {
                return this.account;
            }

            set
            {
                // Null is rejected, while an empty string is accepted.
                if (value == null)
                {
                    throw new System.ArgumentNullException(LanguageHelper.Properties.Account);
                }

                this.account = value;
                this.OnPropertyChanged(LanguageHelper.Properties.Account);
            }
        }

        /// <summary>
        /// Gets the time.
        /// </summary>
        public DateTime Time
        {
            get
            {
                // Read from the broker on each get and never notified, so a binding shows a new
                // time only when it reads the property again.
                return _core.Broker.CurrentServerTime;
            }
        }

        /// <summary>
        /// Gets or sets the bank list.
        /// </summary>
        public ObservableCollection<Bank> BankList
        {
            get
            {
                return this.bankList;
            }

            set
            {
                // Reference comparison: the same instance is ignored, and a new instance always
                // notifies even if its contents are equal.
                if (this.bankList == value)
                {
                    return;
                }

                this.bankList = value;
                this.OnPropertyChanged(LanguageHelper.Properties.BankList);
            }
        }

        /// <summary>
        /// Gets or sets the selected bank.
        /// </summary>
        public Bank SelectedBank
        {
            get
            {
                return this.selectedBank;
            }

            set
            {
                // Unlike the other setters, this one notifies even when the value is unchanged.
                this.selectedBank = value;
                this.OnPropertyChanged(LanguageHelper.Properties.SelectedBank);
            }
        }

        /// <summary>
        /// Gets or sets the input amount.
        /// </summary>
        public string InputAmount
        {
            get
            {
                return this.inputAmount;
            }
            set
            {
                if (this.inputAmount == value)
                {
                    return;
                }

                // Non-empty text that fails Util.IsNumbernOrDotChar is dropped: the field keeps
                // its previous value and no notification fires. Null or empty text clears the
                // field. OkExecuted parses this field.
                if(!string.IsNullOrEmpty(value) && !Util.IsNumbernOrDotChar(value)) {
                    return;
                }

                this.inputAmount = value;
                this.OnPropertyChanged(LanguageHelper.Properties.InputAmount);
            }
        }

        /// <summary>
        /// Gets or sets the amount.
        /// </summary>
        public double Amount
        {
            get
            {
                return this.amount;
            }
            set
            {
                // OkExecuted writes the amount field directly through TryParse and bypasses this
                // setter, so that write raises no notification.
                if (this.amount == value)
                {
                    return;
                }

                this.amount = value;
                this.OnPropertyChanged(LanguageHelper.Properties.Amount);
            }
        }
        
        /// <summary>
        /// Gets or sets the deposit max.
        /// </summary>
        public double DepositMax
        {
            get
            {
                return this.depositMax;
            }

            set
            {
                // Double equality is exact, and NaN never equals itself, so setting NaN always
                // notifies.
                if (this.depositMax == value)
                {
                    return;
                }

                this.depositMax = value;
                this.OnPropertyChanged(LanguageHelper.Properties.DepositMax);
            }
        }

        /// <summary>
        /// Gets or sets the deposit min.
        /// </summary>
        public double DepositMin
        {
            get
            {
                return this.depositMin;
            }

            set
            {
                if (this.depositMin == value)
                {
                    return;
                }

                this.depositMin = value;
                this.OnPropertyChanged(LanguageHelper.Properties.DepositMin);
            }
        }

        /// <summary>
        /// Gets or sets the withdraw max.
        /// </summary>
        public double WithdrawMax
        {
            get
            {
                return this.withdrawMax;
            }

            set
            {
                if (this.withdrawMax == value)
                {
                    return;
                }

                this.withdrawMax = value;
                this.OnPropertyChanged(LanguageHelper.Properties.WithdrawMax);
            }
        }

        /// <summary>
        /// Gets or sets the withdraw min.
        /// </summary>
        public double WithdrawMin
        {
            get
            {
                return this.withdrawMin;
            }

            set
            {
                if (this.withdrawMin == value)
                {
                    return;
                }

                this.withdrawMin = value;
                this.OnPropertyChanged(LanguageHelper.Properties.WithdrawMin);
            }
        }

        /// <summary>
        /// Gets or sets the terms content.
        /// </summary>
        public string TermsContent
        {
            get
            {
                return this.termsContent;
            }

            set
            {
                if (this.termsContent == value)
                {
                    return;
                }

                this.termsContent = value;
                this.OnPropertyChanged(LanguageHelper.Properties.TermsContent); ;
            }
        }
        
        /// <summary>
        /// Gets or sets the errors.
        /// </summary>
        public string Errors
        {
            get
            {
                return this.errors;
            }

            set
            {
                if (value == this.errors)
                {
                    return;
                }

                this.errors = value;
                this.OnPropertyChanged(LanguageHelper.Properties.Errors);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is deposit.
        /// </summary>
        public bool IsDeposit
        {
            get
            {
                return this.isDeposit;
            }

            set
            {
                // Changing the flag after construction does not recompute PaymentMethodVisibility
                // or Title, which the constructor set.
                if (value == this.isDeposit)
                {
                    return;
                }

                this.isDeposit = value;
                this.OnPropertyChanged(LanguageHelper.Properties.IsDeposit);
            }
        }

        /// <summary>
        /// Gets or sets the selected bank index.
        /// </summary>
        public int SelectedBankIndex
        {
            get
            {
                return this.selectedBankIndex;
            }

            set
            {
                // Kept apart from SelectedBank: OkExecuted checks SelectedBank but sends this
                // index plus one.
                if (value == this.selectedBankIndex)
                {
                    return;
                }

                this.selectedBankIndex = value;
                this.OnPropertyChanged(LanguageHelper.Properties.SelectedBankIndex);
            }
        }

        /// <summary>
        /// Gets the ok command.
        /// </summary>
        public ICommand OkCommand { get; private set; }

        /// <summary>
        /// Gets the cancel command.
        /// </summary>
        public ICommand CancelCommand { get; private set; }

        /// <summary>
        /// The ok executed.
        /// /// </summary>
        private void OkExecuted()
        {
            // Parses with the current culture's number format. A failed parse leaves amount at 0,
            // and any amount not above 0 makes the command do nothing, with no message.
            double.TryParse(inputAmount, out amount);
            if (amount > 0)
            {
                var cluture = new CultureInfo(Culture.VI);
                var cluture_en = new CultureInfo(Culture.EN);
                var cluture_cn = new CultureInfo(Culture.TW);
                // Vietnamese is the default. The English or Taiwan culture name in settings
                // selects the EN or CN code, and any other culture keeps VI.
                string lang = LanguageHelper.LANG_VI; if (this._core.Settings.CurrentCulture == cluture_en.Name)
                {
                    lang = LanguageHelper.LANG_EN;
                }
                else if (this._core.Settings.CurrentCulture == cluture_cn.Name)
                {
                    lang = LanguageHelper.LANG_CN;
                }

                AccountInfo accountInfo = this._core.Broker.AccountInfo;

                if (IsDeposit == true)
                {
                    bool available = false;
                    // Tri-state flag: -1 defers to IsProvided on the Live or demo menu item, 0
                    // blocks, and 1 allows. Any other value also blocks, because available stays
                    // false.
                    if (accountInfo.EnableOnlineDeposit == -1)
                    {
                        if (this._core.Broker.Environment.EnvironmentType == EnvironmentEnum.Live)
                        {
                            available = FxConstants.DepositMenuItem.IsProvided;
                        }
                        else
                        {
                            available = FxConstants.DepositDemoMenuItem.IsProvided;
                        }
                    }
                    else if (accountInfo.EnableOnlineDeposit == 0)
                    {
                        available = false;
                    }
                    else if (accountInfo.EnableOnlineDeposit == 1)
                    {
                        available = true;
                    }

                    if (available == false)
                    {
                        string message = MessageHelper.GetErrorMessage(LanguageHelper.NOT_AVAILABLE_DEPOSIT, _core.CurrentCluture);
                        MessageDialogViewModel.DisplayMessage(this._core,  Messages.INFORMATION_DIALOG_TITLE, message, MessageBoxButtonEnum.Ok);
                        return;
                    }
                }

                if (IsDeposit == false)
                {
                    bool available = false;
                    // The same tri-state rule is applied to EnableOnlineWithdrawal; its -1 case
                    // reads the same menu items as the deposit check.
                    if (accountInfo.EnableOnlineWithdrawal == -1)
                    {
                        if (this._core.Broker.Environment.EnvironmentType == EnvironmentEnum.Live)
                        {
                            available = FxConstants.DepositMenuItem.IsProvided;
                        }
                        else
                        {
                            available = FxConstants.DepositDemoMenuItem.IsProvided;
                        }
                    }
                    else if (accountInfo.EnableOnlineWithdrawal == 0)
                    {
                        available = false;
                    }
                    else if (accountInfo.EnableOnlineWithdrawal == 1)
                    {
                        available = true;
                    }

                    if (available == false)
                    {
                        string message = MessageHelper.GetErrorMessage(LanguageHelper.NOT_AVAILABLE_DEPOSIT, _core.CurrentCluture);
                        MessageDialogViewModel.DisplayMessage(this._core, Messages.INFORMATION_DIALOG_TITLE, message, MessageBoxButtonEnum.Ok);
                        return;
                    }
                }

                // AdjustmentMode 1 blocks both operations. It is checked after the availability
                // flags, so a blocked flag's message is shown first.
                if (accountInfo.AdjustmentMode == 1)
                {
                    string message = MessageHelper.GetErrorMessage(LanguageHelper.NOT_AVAILABLE_DEPOSIT_CLOSEONLY, _core.CurrentCluture);
                    MessageDialogViewModel.DisplayMessage(this._core, Messages.INFORMATION_DIALOG_TITLE, message, MessageBoxButtonEnum.Ok);
                    return;
                }

                // A bank account is required for withdrawals, and for deposits only when
                // ShowDepositBankInfo is set: it must be non-null and 1 to 30 characters long.
                // This guarantees selectedBank is non-null when the withdrawal confirmation below
                // reads it.
                if (!IsDeposit || FxConstants.ShowDepositBankInfo)
                {
                    if (this.selectedBank == null || this.selectedBank.BankAccount == null || this.selectedBank.BankAccount.Length > 30 || this.selectedBank.BankAccount.Length <= 0)
                    {
                        string message = MessageHelper.GetErrorMessage(LanguageHelper.REQUIRE_BANKACCOUNT, _core.CurrentCluture);
                        MessageDialogViewModel.DisplayMessage(this._core, Messages.INFORMATION_DIALOG_TITLE, message, MessageBoxButtonEnum.Ok);

                        return;
                    }
                }

                // Each confirmation line is label, tab, value, ending in CrLf: the type, then the
                // amount in AMOUNT_FORMAT, then for withdrawals the bank name with the account
                // between prefix and suffix.
                string confirmation = string.Format(Resources.DWV_Type) + CHR.Tab + (this.isDeposit ? string.Format(Resources.DWV_Deposit) : string.Format(Resources.DWV_Withdrawal)) + CHR.CrLf;

                confirmation += string.Format(Resources.DWV_Amount) + CHR.Tab + amount.ToString(LanguageHelper.AMOUNT_FORMAT) + CHR.CrLf;
                if (!isDeposit)
                {
                    confirmation += string.Format(Resources.DWV_BankAccount) + CHR.Tab + selectedBank.BankName + LanguageHelper.BANK_ACCOUNT_PREFIX + selectedBank.BankAccount + LanguageHelper.BANK_ACCOUNT_SUFFIX;
                }

                string title = MessageHelper.GetErrorMessage(LanguageHelper.CONFIRM_DEPOSIT_WITHDRAWAL, _core.CurrentCluture);

                // Modal OK/Cancel prompt; Cancel closes the view with a false result.
                bool OK = MessageDialogViewModel.DisplayMessage(_core,  title, confirmation, MessageBoxButtonEnum.OkCancel);

                if (OK == true)
                {
                    // The send runs on a background task, so exceptions inside it surface only
                    // through the catch below.
                    Task.Factory.StartNew(() =>
                    {
                        try
                        {
                            string currencyCode = LanguageHelper.DEFAULT_CURRENCY;
                            // An index outside the currency list, including an empty list, throws
                            // here; the exception is swallowed and DEFAULT_CURRENCY is kept.
                            try
                            {
                                currencyCode = this.CurrencyList[this.SelectedCurrencyIndex];
                            }
                            catch (Exception)
                            {
                            }

                            // Subscribed before sending so the reply is caught. Each confirmed
                            // submission adds one subscription, which the send callback removes
                            // after its wait and Dispose removes otherwise.
                            this._core.Broker.DepositWithdrawReplyEvent += this.BrokerOnDepositWithdrawReplyEvent;
                            string type = isDeposit ? LanguageHelper.DEPOSIT_TYPE : LanguageHelper.WITHDRAW_TYPE;
                            // One-based: the first bank (index 0) is sent as 1.
                            int accountIndex = SelectedBankIndex + 1;
                            var paymentMethodCode = LanguageHelper.VND;
                            if (isDeposit)
                            {
                                // A deposit reads the code parallel to the selected method. An
                                // index outside the list throws, and the catch below shows it as a
                                // warning and closes with a false result.
                                paymentMethodCode = this.PaymentMethodCodeList[this.SelectedPaymentMethodIndex];
                            }

                            // The callback blocks its thread on resetEvent until the reply handler
                            // calls Set, then detaches the handler. SendDepositWithdrawal decides
                            // when, and on which thread, the callback runs.
                            this._core.Broker.SendDepositWithdrawal(this.amount, accountIndex, type, s => { this.resetEvent.WaitOne(); this._core.Broker.DepositWithdrawReplyEvent -= this.BrokerOnDepositWithdrawReplyEvent; }, lang, currencyCode, paymentMethodCode);
                        }
                        catch (Exception ex)
                        {
                            // Any exception from the send shows its message and closes the dialog
                            // with a false result.
                            MessageDialogViewModel.DisplayMessage(this._core, ViewNamesTitles.MSGBOX_WarningMsg, ex.Message, MessageBoxButtonEnum.Ok);
                            this.DialogResult = false;
                        }
                    });
                }
                else
                {
                    this.DialogResult = false;
                }
            }
        }

        /// <summary>
        /// The close view.
        /// </summary>
        protected override void CloseView()
        {
            // Shares _processingLock with OnPropertyChanged, so closing does not interleave with
            // the updates driven by selection changes.
            lock (this._processingLock)
            {
                this.DialogResult = false;
            }
        }

        /// <summary>
        /// The on property changed.
        /// </summary>
        /// <param name="propertyName">
        /// The property name.
        /// </param>
        protected override void OnPropertyChanged(string propertyName)
        {
            // The base raises the event first. Then, under _processingLock, extra work runs only
            // for SelectedPaymentMethodIndex. The nested OnPropertyChanged calls re-enter the lock
            // on the same thread, which a C# lock allows.
            base.OnPropertyChanged(propertyName);

            lock (this._processingLock)
            {
                switch (propertyName)
                {
                    case LanguageHelper.Properties.SelectedPaymentMethodIndex:
                    // Same bounds guard as in BrokerOnCompanyTermsUpdate. CompanyTerms is checked
                    // for null because the selection can change before terms arrive; in that case
                    // only the visibility is updated.
                    if (isDeposit && this.SelectedPaymentMethodIndex >= 0 && this.SelectedPaymentMethodIndex < this.PaymentMethodCodeList.Count)
                        {
                            var isCrypto = this.PaymentMethodCodeList[this.SelectedPaymentMethodIndex] == LanguageHelper.VND;

                            this.CryptoCurrencyVisibility = isCrypto ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
                            this.OnPropertyChanged("CryptoCurrencyVisibility");
                            if (this._core.Broker.CompanyTerms != null)
                            {
                                this.TermsContent = GetTermsContents(isCrypto, this._core.CurrentCluture, this._core.Broker.CompanyTerms, this.IsDeposit);
                                this.OnPropertyChanged("TermsContent");
                            }
                        }
                        
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// The dispose.
        /// </summary>
        /// <param name="disposing">
        /// The disposing.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // Detaching all three handlers drops the broker's references to this instance.
            // Removing the reply handler here also covers submissions whose callback never ran.
            base.Dispose(disposing);

            if (disposing)
            {
                _core.Broker.DepositWithdrawReplyEvent -= this.BrokerOnDepositWithdrawReplyEvent;

                this._core.Broker.CompanyTermsUpdate -= this.BrokerOnCompanyTermsUpdate;
                this._core.Broker.BankInformationUpdate -= this.BrokerOnBankInformationUpdate;
            }
        }

        /// <summary>
        /// The exit.
        /// </summary>
        /// <param name="result">
        /// The result.
        /// </param>
        public void Exit(bool result = true)
        {
            // Closes the view with the given result, which defaults to true.
            this.DialogResult = result;
        }
    }
}
