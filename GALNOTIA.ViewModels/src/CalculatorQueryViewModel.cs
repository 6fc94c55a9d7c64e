/*
 * Builds a calculator address from the broker's open positions for a dialog to return. The
 * constructor makes one InstrumentForCal row per distinct open-position symbol and wires OkCommand
 * to OKClick and CancelCommand to CloseView. OKClick joins the account's web base, a fixed options
 * fragment, agent and time, a price pair per row and a culture-chosen userinfo fragment. It passes
 * the query through the broker's formatter, stores the result in CalculatorURL and then sets
 * DialogResult to true. Cancelling only sets DialogResult to false under the shared processing
 * lock.
 */
using GalaSoft.MvvmLight.Command;
using GALNOTIA.Common;
using GALNOTIA.Common.Classes;
using GALNOTIA.Interfaces.UserCode;
using zaldeMex.Languages;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Input;

namespace GALNOTIA.ViewModels
{
    public class CalculatorQueryViewModel : mFViewModelBase
    {
        private string m_account;
        private string m_calculatorURL;
        private string m_title;
        private ObservableCollection<InstrumentForCal> m_instrumentList;
        private EventWaitHandle eventForClosingWindow = new AutoResetEvent(false);
        private decimal _displayMultiplier;
        private ICommand _okCommand;
        private ICommand _cancelCommand;

        #region Properties

        public decimal DisplayMultiplier
        {
            get { return _displayMultiplier; }
            set { _displayMultiplier = value; }
        }

        #endregion

        public CalculatorQueryViewModel(ICore core)
            : base(core, int.MaxValue)
        {

            Title = ViewNamesTitles.DepositV_Title;

            // The Account setter throws ArgumentNullException, so a null login makes construction
            // fail.
            Account = core.Broker.Account.Login;

            m_instrumentList = new ObservableCollection<InstrumentForCal>();
            List<Position> position = core.Broker.OpenPositionsNew;
            // Distinct keeps one entry per symbol even when several positions share it: positions
            // on A, A and B give contracts [A, B].
            List<string> contracts = position.Select(c => c.Symbol).Distinct().ToList();
            List<Instrument> allInstrument = new List<Instrument>();
            foreach (string s in contracts)
            {
                // FirstOrDefault yields null when no loaded instrument has this symbol; such a
                // symbol is skipped so the CurrOrder sort below only sees loaded instruments.
                Instrument instrument = core.DataProvider.Instruments.Where(ins => ins.Symbol == s).FirstOrDefault();
                if (instrument != null)
                    allInstrument.Add(instrument);
            }

            // Sorting by CurrOrder, not by position order, sets the order of the rows and of the
            // price pairs that OKClick appends to the query.
            allInstrument = allInstrument.OrderBy(c => c.CurrOrder).ToList();

            foreach (Instrument item in allInstrument)
            {
                // Each row starts with both numeric arguments at zero.
                m_instrumentList.Add(new InstrumentForCal(item.Contract, item.DisplayName, 0, 0));
            }

            OkCommand = new RelayCommand(OKClick);
            CancelCommand = new RelayCommand(this.CloseView);

        }

        public string Title
        {
            get { return m_title; }
            set
            {
                if (value == m_title)
                {
                    return;
                }

                m_title = value;

                // The notification is raised under the FXProperties.View_Content name, not
                // "Title".
                OnPropertyChanged(FXProperties.View_Content);
            }
        }

        public string Account
        {
            get { return m_account; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Account");
                }

                m_account = value;
                OnPropertyChanged("Account");
            }
        }

        public ObservableCollection<InstrumentForCal> InstrumentList
        {
            get
            {
                return this.m_instrumentList;
            }

            set
            {
                // Because the comparison is by reference, assigning the same collection again
                // raises no notification even if its contents changed.
                if (ReferenceEquals(m_instrumentList, value))
                {
                    return;
                }

                m_instrumentList = value;
                OnPropertyChanged("InstrumentList");
            }
        }

        public string CalculatorURL
        {
            get
            {
                return this.m_calculatorURL;
            }

            set
            {
                if (m_calculatorURL == value)
                {
                    return;
                }

                m_calculatorURL = value;
                OnPropertyChanged("CalculatorURL");
            }
        }

        /// <summary>
        /// Gets the command to build the calculator address and close the dialog.
        /// </summary>
        public ICommand OkCommand
        {
            get { return _okCommand; }
            private set { _okCommand = value; }
        }

        /// <summary>
        /// Gets the command to cancel the dialog.
        /// </summary>
        public ICommand CancelCommand
        {
            get { return _cancelCommand; }
            private set { _cancelCommand = value; }
        }

        private void OKClick()
        {
            StringBuilder re = new StringBuilder(_core.Broker.Account.web);

            string language = "&options=en";

            re.Append(language);

            // The en-US culture is used so the "/" separators and digits come out the same
            // whatever the user's locale is.
            string query = string.Format("&agent={0}&time={1}", _core.Broker.Account.Login, DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss", new CultureInfo("en-US")));
            foreach (InstrumentForCal item in this.InstrumentList)
            {
                // InvariantCulture keeps '.' as the decimal separator, so a row with Contract X,
                // Bid 1.5 and Ask 1.6 appends "&enX=1.5&enX-sell=1.6".
                query += string.Format(CultureInfo.InvariantCulture, "&en{0}={1}&en{0}-sell={2}", item.Contract, item.Bid, item.Ask);
            }

            // Util.GetDisplayByCulture picks the userinfo fragment from the current culture, and
            // it is appended after the fixed cash option.
            string UserInfo = Util.GetDisplayByCulture(_core.Settings.CurrentCulture, "&userinfo=", "&userinfo={0},{1}", "&userinfo={0},{1}", "&userinfo={0},{1}");
            query += "&busioption=cash" + UserInfo;

            // FormatQueryString is applied to the query part only; the base address and options
            // fragment are joined to its result unchanged.
            string queryTmp = _core.Broker.FormatQueryString(query);


            // CalculatorURL is stored before DialogResult is set, so the address is already in
            // place when the dialog result changes.
            this.CalculatorURL = re + queryTmp;
            this.DialogResult = true;
        }

        protected override void CloseView()
        {

            lock (_processingLock)
            {
                // Taking _processingLock keeps the cancel result from being set while other work
                // holds that lock.
                this.DialogResult = false;
            }
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);

            lock (_processingLock)
            {
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        public void Exit(bool result = true)
        {
            // Lets code close the dialog directly. With no argument it reports acceptance like OK,
            // but no URL is built.
            DialogResult = result;
        }
    }
}
