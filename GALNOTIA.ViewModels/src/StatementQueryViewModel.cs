/*
 * Dialog view-model for choosing a statement date range. Both dates start at the broker's current
 * trade date. Submit closes the dialog with a true result only when the start is not after the
 * end, and Cancel closes it with false. The display format for the dates is picked once, from the
 * settings culture.
 */
using System;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GALNOTIA.Common;
using GALNOTIA.Interfaces.UserCode;

namespace GALNOTIA.ViewModels
{
    /// <summary>
    /// View-model for the statement query dialog
    /// </summary>
    public class StatementQueryViewModel : mFViewModelBase
    {
        private DateTime _startDate;
        private DateTime _endDate;
        private string _dateFormat;

        public StatementQueryViewModel(ICore core)
            : base(core, int.MaxValue)
        {
            StartDate = _core.Broker.TradeDate;
            EndDate = _core.Broker.TradeDate;

            // Only the exact culture value "en" gets the month-first format; every other culture
            // gets day-first.
            if (core.Settings.CurrentCulture.Equals("en"))
                DateFormat = "MM/dd/yyyy";
            else
                DateFormat = "dd/MM/yyyy";

            SubmitCommand = new RelayCommand(OnRequestStatatement);
            CancelCommand = new RelayCommand(CloseView);
            StartCountdown();
        }


        public string DateFormat 
        {
            get { return _dateFormat; }
            private set { _dateFormat = value; }
        }

        public DateTime StartDate
        {
            get { return _startDate; }
            set
            {
                if (value.Equals(_startDate))
                    return;
                _startDate = value;
                OnPropertyChanged("StartDate");
            }
        }

        public DateTime EndDate
        {
            get { return _endDate; }
            set
            {
                if (value.Equals(_endDate))
                    return;
                _endDate = value;
                OnPropertyChanged("EndDate");
            }
        }

        protected override void CloseView()
        {
            // Cancel is routed here, so cancelling sets the result to false while holding
            // _processingLock.
            lock (_processingLock)
            {
                DialogResult = false;              
            }
        }

        public ICommand SubmitCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }

        private void OnRequestStatatement()
        {
            // Equal start and end dates pass, which selects a single day. A reversed range shows a
            // validation message and leaves the dialog open with no result set.
            if (StartDate > EndDate)
            {
                _core.ViewFactory.ShowMessageBoxX(zaldeMex.Languages.ValidationMessages.STV_InvalidDateRange);
                return;
            }

            DialogResult = true;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }
}
