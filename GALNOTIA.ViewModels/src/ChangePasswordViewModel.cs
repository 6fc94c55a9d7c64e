/*
 * Drives the change-password dialog. The constructor reads the account's password policy from the
 * broker and turns it into requirement texts for the view. HandleSubmit checks the three entered
 * passwords in a fixed order and then sends the change on a background task.
 * Broker_ChangePasswordReplyEvent records the server's answer. The task and the reply handler
 * share _success and _resetEvent: the handler stores the result and signals the event, and the
 * ChangePassword callback waits on that signal before deciding whether to close the dialog with
 * success and store the new password.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight.CommandWpf;
using System.Windows.Input;
using System.Threading.Tasks;
using System.Threading;
using GALNOTIA.Interfaces.UserCode;
using ixroRo;
using zaldeMex.Settings;
using GALNOTIA.Common.Enums;
using zaldeMex.Languages;

namespace GALNOTIA.ViewModels
{
    /// <summary>
    /// Change password view model
    /// </summary>
    public class ChangePasswordViewModel : mFViewModelBase
    {
        #region Private Members
        /// <summary>
        /// True while a submission is in progress; the submit command's can-execute test reads it,
        /// so submit is disabled meanwhile.
        /// </summary>
        bool _isSubmitIn;
        bool _success;
        private bool _checkComplexityRequired;
        private string _passwordLength = "";
        private bool _isIncludes;
        private bool _passwordAllowReuse;
        private string _includesDigit = "";
        private string _includesLowerCase = "";
        private string _includesUpperCase = "";
        private string _includesSymbolChar = "";
        private string _messages = "";
        /// <summary>
        /// One-character strings taken from the policy's symbol list; only characters in this list
        /// count as symbols in VerifyPassword. It is filled only when the policy asks for at least
        /// one symbol.
        /// </summary>
        List<string> _bSymbols = new List<string>();
        /// <summary>
        /// Limits copied from the account policy in the constructor. They stay 0 unless a policy is
        /// present, except the minimum length, which falls back to FxConstants.MinPasswordLength.
        /// </summary>
        private int _minPasswordLength= 0;
        private int _maxPasswordLength= 0;
        private int _minLowerCase = 0;
        private int _minUpperCase = 0;
        private int _minDigit = 0;
        private int _minSymbol = 0;
        private string _symbolList = "";
        /// <summary>
        /// Hands the reply from Broker_ChangePasswordReplyEvent to the ChangePassword callback; as
        /// an AutoResetEvent, each Set releases one waiting thread and then resets itself.
        /// </summary>
        private EventWaitHandle _resetEvent = new AutoResetEvent(false);
        private string _oldPassword;
        private string _newPassword;
        private string _confirmPassword;
        #endregion

        /// <summary>
        /// Change password view model contructor
        /// </summary>
        /// <param name="core">user code interface</param>
        public ChangePasswordViewModel(GALNOTIA.Interfaces.UserCode.ICore core) : base(core, int.MaxValue)
        {
            // Whether the new password may equal the old one; HandleSubmit checks this whether or
            // not a policy is present.
            _passwordAllowReuse = core.Broker.Account.passwd_allow_reuse;

            _minPasswordLength = FxConstants.MinPasswordLength;
            // A message set here is replaced below by the expiry message when both apply.
            if (core.Broker.Account.FirstTimeLogin)
            {
                Messages = Views.Properties.Resources.CHGPWDV_LBL_FirstTimeLogin;
            }

            // A non-empty passctrl_msg is taken as the sign that the account has a password
            // policy; only then is the complexity check switched on and the limits loaded.
            if (core.Broker.Account.passctrl_msg != string.Empty)
            {
                CheckComplexityRequired = true;
                // When the password age exceeds the policy's maximum age, the expiry text replaces
                // any first-login message, with each lowercase x replaced by the current age.
                if (core.Broker.Account.passwd_age > core.Broker.Account.passwd_max_age)
                {
                    Messages = Views.Properties.Resources.CHGPWDV_LBL_PassowrdExpired.Replace("x", core.Broker.Account.passwd_age.ToString());
                }
                _minPasswordLength = core.Broker.Account.passwd_min_length;
                _maxPasswordLength = core.Broker.Account.passwd_max_length;
                _minLowerCase = core.Broker.Account.passwd_num_lower;
                _minUpperCase = core.Broker.Account.passwd_num_upper;
                _minDigit = core.Broker.Account.passwd_num_digit;
                _minSymbol = core.Broker.Account.passwd_num_symbol;
                _symbolList = core.Broker.Account.passctrl_sblist;

                // Replace is case-sensitive, so lowercase x receives the minimum and uppercase X
                // the maximum; with limits 8 and 16, both numbers go into the same sentence.
                PasswordLength = Views.Properties.Resources.CHGPWDV_LBL_PasswordLength.Replace("x", _minPasswordLength.ToString()).Replace("X", _maxPasswordLength.ToString());

                // Requirement lines are shown only if at least one character class has a minimum;
                // with all four minimums at 0, IsIncludes stays false and PasswordLength gets no
                // joining text.
                if (_minLowerCase + _minUpperCase + _minDigit + _minSymbol > 0)
                {
                    IsIncludes = true;
                    PasswordLength += Views.Properties.Resources.CHGPWDV_LBL_And;

                    if (_minDigit > 0)
                    {
                        IncludesDigit = Views.Properties.Resources.CHGPWDV_LBL_IncludesDigit.Replace("x", _minDigit.ToString());
                    }
                    if (_minLowerCase > 0)
                    {
                        IncludesLowerCase = Views.Properties.Resources.CHGPWDV_LBL_IncludesLowerCase.Replace("x", _minLowerCase.ToString());
                    }
                    if (_minUpperCase > 0)
                    {
                        IncludesUpperCase = Views.Properties.Resources.CHGPWDV_LBL_IncludesUpperCase.Replace("x", _minUpperCase.ToString());
                    }
                    if (_minSymbol > 0)
                    {
                        // The count goes in first and the symbol list last, so an x inside the
                        // list is not replaced by the count.
                        IncludesSymbolChar = Views.Properties.Resources.CHGPWDV_LBL_IncludesSymbolChar.Replace("x", _minSymbol.ToString()).Replace("XXX", _symbolList);
                        char[] ss = _symbolList.ToCharArray();
                        foreach (char s in ss)
                        {
                            _bSymbols.Add(s.ToString());
                        }
                    }
                }
            }

            // Covers a policy whose minimum length is 0, so the length checks use the built-in
            // minimum instead.
            if (_minPasswordLength == 0)
            {
                _minPasswordLength = FxConstants.MinPasswordLength;
            }

            // Submit runs only while no submission is in progress; Cancel closes the dialog with
            // DialogResult false.
            SubmitCommand = new RelayCommand(HandleSubmit, () => !_isSubmitIn);
            CancelCommand = new RelayCommand(CloseView);
        }


        /// <summary>
        /// gets or sets old password
        /// </summary>
        public string OldPassword
        {
            get
            {
                return _oldPassword;
            }
            set
            {
                _oldPassword = value;
            }
        }

        /// <summary>
        /// gets or sets new password
        /// </summary>
        public string NewPassword
        {
            get
            {
                return _newPassword;
            }
            set
            {
                _newPassword = value;
            }
        }

        /// <summary>
        /// gets or sets confirmed password
        /// </summary>
        public string ConfirmPassword
        {
            get
            {
                return _confirmPassword;
            }
            set
            {
                
                _confirmPassword = value;
            }
        }

        /// <summary>
        /// gets or sets check complexity requirement
        /// </summary>
        public bool CheckComplexityRequired
        {
            get
            {
                return _checkComplexityRequired;
            }
            set
            {
                if (_checkComplexityRequired == value)
                {
                    return;
                }
                _checkComplexityRequired = value;
                OnPropertyChanged("CheckComplexityRequired");
            }
        }

        /// <summary>
        /// gets or sets whether includes
        /// </summary>
        public bool IsIncludes
        {
            get
            {
                return _isIncludes;
            }
            set
            {
                if (_isIncludes == value)
                {
                    return;
                }
                _isIncludes = value;
                OnPropertyChanged("IsIncludes");
            }
        }

        /// <summary>
        /// gets or sets password length
        /// </summary>
        public string PasswordLength
        {
            get
            {
                return _passwordLength;
            }
            set
            {
                if (_passwordLength == value) return;
                _passwordLength = value;
                OnPropertyChanged("PasswordLength");
            }
        }

        /// <summary>
        /// gets or sets includes digit
        /// </summary>
        public string IncludesDigit
        {
            get
            {
                return _includesDigit;
            }
            set
            {
                if (_includesDigit == value) return;
                _includesDigit = value;
                OnPropertyChanged("IncludesDigit");
            }
        }

        /// <summary>
        /// gets or sets includes lower case
        /// </summary>
        public string IncludesLowerCase
        {
            get
            {
                return _includesLowerCase;
            }
            set
            {
                if (_includesLowerCase == value) return;
                _includesLowerCase = value;
                OnPropertyChanged("IncludesLowerCase");
            }
        }

        /// <summary>
        /// gets or sets includes upper cases
        /// </summary>
        public string IncludesUpperCase
        {
            get
            {
                return _includesUpperCase;
            }
            set
            {
                if (_includesUpperCase == value) return;
                _includesUpperCase = value;
                OnPropertyChanged("IncludesUpperCase");
            }
        }

        /// <summary>
        /// gets or sets includes symbole char
        /// </summary>
        public string IncludesSymbolChar
        {
            get
            {
                return _includesSymbolChar;
            }
            set
            {
                if (_includesSymbolChar == value) return;
                _includesSymbolChar = value;
                OnPropertyChanged("IncludesSymbolChar");
            }
        }

        /// <summary>
        /// gets or sets messages
        /// </summary>
        public string Messages
        {
            get
            {
                return _messages;
            }
            set
            {
                if (_messages == value) return;
                _messages = value;
                OnPropertyChanged("Messages");
            }
        }

        /// <summary>
        /// gets is submit in
        /// </summary>
        public bool IsSubmitIn
        {
            get
            {
                return _isSubmitIn;
            }
            private set
            {
                if (value.Equals(_isSubmitIn))
                {
                    return;
                }
                _isSubmitIn = value;
                OnPropertyChanged("isSubmitIn");
            }
        }

        /// <summary>
        /// gets submit command
        /// </summary>
        public ICommand SubmitCommand { get; private set; }
        /// <summary>
        /// gets cancel command
        /// </summary>
        public ICommand CancelCommand { get; private set; }

        /// <summary>
        /// Verifies the password.
        /// </summary>
        /// <param name="retype">The retype.</param>
        /// <returns></returns>
        private string VerifyPassword(string retype)
        {
            // Returns a key for MessageHelper.GetErrorMessage: "PasswordLength" when the text is
            // empty or outside the policy's length range, "PasswordComplexity" when a class
            // minimum is missed, and "None" otherwise. It is called only when
            // CheckComplexityRequired is true, which also means _maxPasswordLength was loaded from
            // the policy.
            if (String.IsNullOrEmpty(retype) || retype.Length < _minPasswordLength)
            {
                return "PasswordLength";
            }
            if (retype.Length > _maxPasswordLength)
            {
                return "PasswordLength";
            }

            int a;
            int lowerCount = 0;
            int upperCount = 0;
            int digitCount = 0;
            int symbolCount = 0;
            // Classifies each character by its code: 48–57 are ASCII digits, 65–90 are A–Z and
            // 97–122 are a–z. Any other character counts as a symbol only if it is in _bSymbols;
            // characters such as spaces or accented letters are counted nowhere, but they do not
            // fail the check.
            for (int i = 0; i < retype.Length; i++)
            {
                a = retype[i];
                if (a >= 48 && a <= 57)
                {
                    digitCount++;
                }
                else if (a >= 65 && a <= 90)
                {
                    upperCount++;
                }
                else if (a >= 97 && a <= 122)
                {
                    lowerCount++;
                }
                else if (_bSymbols.Contains(retype[i].ToString()))
                {
                    symbolCount++;
                }
            }

            // A minimum of 0 disables its test. Example: with a policy of 1 lower, 1 upper, 1
            // digit and 1 symbol from "!@", the password "Ab1!" gives counts 1, 1, 1, 1 and
            // returns "None", while "Ab1#" has no listed symbol and returns "PasswordComplexity".
            if ((_minLowerCase > 0 && lowerCount < _minLowerCase) || (_minUpperCase > 0 && upperCount < _minUpperCase)
                || (_minDigit > 0 && digitCount < _minDigit) || (_minSymbol > 0 && symbolCount < _minSymbol))
            {
                return "PasswordComplexity";
            }

            return "None";
        }

        /// <summary>
        /// handle submit click event
        /// </summary>
        private void HandleSubmit()
        {
            // The checks run in this order and stop at the first failure, each showing its own
            // validation dialog. The reuse test comes before the length test, so identical old and
            // new passwords are reported as reuse.
            if (string.IsNullOrEmpty(OldPassword))
            {
                MessageDialogViewModel.DisplayMessage(_core, ViewNamesTitles.MSGBOX_InputValidationError, ValidationMessages.CHGPWDV_OldPasswordInvalid, MessageBoxButtonEnum.Ok);
                return;
            }
            else if(!_passwordAllowReuse && OldPassword == NewPassword)
            {
                MessageDialogViewModel.DisplayMessage(_core, ViewNamesTitles.MSGBOX_InputValidationError,ValidationMessages.CHGPWDV_NewPasswordInvalid, MessageBoxButtonEnum.Ok);
                return;
            }
            else if (string.IsNullOrEmpty(NewPassword) || NewPassword.Trim().Length < _minPasswordLength)
            {
                MessageDialogViewModel.DisplayMessage(_core, ViewNamesTitles.MSGBOX_InputValidationError, string.Format(ValidationMessages.InvalidPasswordLength, _minPasswordLength), MessageBoxButtonEnum.Ok);
                return;
            }
            else if (NewPassword != ConfirmPassword)
            {
                MessageDialogViewModel.DisplayMessage(_core, ViewNamesTitles.MSGBOX_InputValidationError, ValidationMessages.CHGPWDV_ConfirmPasswordInvalid, MessageBoxButtonEnum.Ok);
                return;
            }
            else
            {
                // The policy's full check runs only when the account has a password policy;
                // otherwise only the minimum length and confirmation apply.
                if (CheckComplexityRequired)
                {
                    string verifyResult = VerifyPassword(NewPassword);
                    if (verifyResult != "None")
                    {
                        MessageDialogViewModel.DisplayMessage(_core, ViewNamesTitles.MSGBOX_InputValidationError, MessageHelper.GetErrorMessage(verifyResult, _core.CurrentCluture), MessageBoxButtonEnum.Ok);
                        return;
                    }
                }
            }
            // Set before the task starts, so a second click cannot start another submission.
            IsSubmitIn = true;
            Task.Factory.StartNew(() =>
            {
                try
                {
                    _success = false;
                    // Subscribed before ChangePassword is called, so a reply cannot arrive before
                    // the handler is attached.
                    _core.Broker.ChangePasswordReplyEvent += new EventHandler<mFEventArgs<string>>(Broker_ChangePasswordReplyEvent);
                    // Clears any signal left from an earlier attempt, so WaitOne below waits for
                    // this attempt's reply.
                    _resetEvent.Reset();
                    _core.Broker.ChangePassword("N/A", OldPassword, NewPassword.Trim(), responseString =>
                    {
                        // Blocks until Broker_ChangePasswordReplyEvent has stored _success and
                        // signalled. The handler is then detached so it does not react to later
                        // replies.
                        _resetEvent.WaitOne();
                        _core.Broker.ChangePasswordReplyEvent -= new EventHandler<mFEventArgs<string>>(Broker_ChangePasswordReplyEvent);
                        // Only an "OK" reply closes the dialog with a true result and hands the
                        // trimmed new password to the broker.
                        if (_success)
                        {
                            DialogResult = _success;
                            _core.Broker.UpdatePassword(NewPassword.Trim());
                        }
                    });
                }
                catch (Exception e)
                {
                    // An exception thrown while subscribing or calling ChangePassword is shown as
                    // a warning, and the dialog closes with a false result.
                    MessageDialogViewModel.DisplayMessage(_core, ViewNamesTitles.MSGBOX_WarningMsg, e.Message, MessageBoxButtonEnum.Ok);
                    DialogResult = false;
                }
                finally
                {
                    // Re-enables submission once ChangePassword has returned or thrown.
                    IsSubmitIn = false;
                }
            }); 
        }

        /// <summary>
        /// Broker_s the change password reply event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ixroRo.mFEventArgs&lt;System.String&gt;"/> instance containing the event data.</param>
        void Broker_ChangePasswordReplyEvent(object sender, mFEventArgs<string> e)
        {
            // Every reply is shown to the user, translated through MessageHelper.GetErrorMessage,
            // and only the exact value "OK" counts as success; Set then wakes the waiting
            // callback.
            MessageDialogViewModel.DisplayMessage(_core, zaldeMex.Languages.Messages.INFORMATION_DIALOG_TITLE, MessageHelper.GetErrorMessage(e.Value, _core.CurrentCluture), MessageBoxButtonEnum.Ok);
            _success = e.Value.Equals("OK");
            _resetEvent.Set();
        }


        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing"><see langword="true" /> to release both managed and unmanaged resources; <see langword="false" /> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Detaches the reply handler, so a reply arriving after disposal does not reach this
            // view model.
            _core.Broker.ChangePasswordReplyEvent -= Broker_ChangePasswordReplyEvent;
        }

        /// <summary>
        /// Closes the view.
        /// </summary>
        protected override void CloseView()
        {
            // Cancel path: sets DialogResult false while holding the base class's _processingLock.
            lock (_processingLock)
            {
                DialogResult = false;
            }
        }
    }
}
