/*
 * Holds one withdrawal request for data binding and works out whether its cancel button should
 * show. Only Status and ShowCancelButton raise PropertyChanged; the other properties are plain
 * fields. Each real change of Status runs OnPropertyChanged, which notifies listeners and then
 * recomputes ShowCancelButton from Status, Account and Operator. For that reason the constructor
 * fills Account and Operator before it sets Status.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;


namespace GALNOTIA.Common.Classes
{
    public class WithdrawRecord : INotifyPropertyChanged
    {
        private int _status;

        public int Status
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _status; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Assigning the current value returns early, so nothing is raised and
                // ShowCancelButton is left as it is.
                if (value.Equals(_status))
                    return;
                _status = value;
                OnPropertyChanged("Status");
            }
        }

        private bool _showCancelButton;

        public bool ShowCancelButton
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _showCancelButton; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value.Equals(_showCancelButton))
                    return;
                _showCancelButton = value;
                OnPropertyChanged("ShowCancelButton");
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));

            // Listeners hear of Status before ShowCancelButton is recomputed, so a Status handler
            // that reads ShowCancelButton still sees the old value. Changing Account or Operator
            // later does not recompute it; only a Status change does.
            if (propertyName == "Status")
            {
                // String == is ordinal and case-sensitive, and two nulls count as equal. Example:
                // Status 0 with Account "A" and Operator "A" gives true, while Operator "B" gives
                // false. Setting ShowCancelButton re-enters this method with "ShowCancelButton",
                // which skips this branch.
                if (_status == 0 && Account == Operator)
                {
                    ShowCancelButton = true;
                }
                else
                {
                    ShowCancelButton = false;
                }
            }
        }

        private string _ref;
        private string _account;
        private string _bankName;
        private string _bankAccount;
        private string _amount;
        private DateTime _reqDate;
        private DateTime _updateDate;
        private string _operator;

        public string Ref
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _ref; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _ref = value;
            }
        }

        public string Account
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _account; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _account = value; }
        }

        public string BankName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _bankName; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _bankName = value; }
        }

        public string BankAccount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _bankAccount; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _bankAccount = value; }
        }

        public string Amount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _amount; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _amount = value; }
        }

        public DateTime RequestDate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _reqDate; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _reqDate = value; }
        }

        public DateTime UpdateDate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _updateDate; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _updateDate = value; }
        }

        public string Operator
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _operator; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _operator = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public WithdrawRecord(string _ref, string _account, string _bankName, string _bankAccount, int _status, string _amount, DateTime _reqDate, DateTime _upDate,string _operator)
        {
            // Starting at 1 instead of the default 0 means an incoming status of 0 differs from
            // the field, so the Status setter runs and can turn ShowCancelButton on. An incoming 1
            // hits the early return and leaves ShowCancelButton at its default false, which is
            // what the check would give anyway.
            this._status = 1;

             Ref = _ref;
            Account = _account;
            BankName = _bankName;
            BankAccount = _bankAccount;
            // Account and Operator must be assigned before Status because the cancel-button check
            // reads both.
            Operator = _operator;
            Status = _status;
            Amount = _amount;
            RequestDate = _reqDate;
            UpdateDate = _upDate;

        }
    }
}
