/*
 * Backs a reset-password dialog: the user enters a user name and a secret, and the submit command
 * checks both, then passes them with the reset URL and environment to the core broker on a
 * background task. The broker's callback clears the busy flag, may show a success or failure
 * message depending on the string it gets back, and closes the dialog by setting DialogResult to
 * true; cancel closes it with false. The secret is labelled as ID/password in Live and as e-mail
 * in any other environment. The focus commands show or hide a placeholder over the secret box, but
 * only when the configuration flag enables it.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using GALNOTIA.Interfaces.UserCode;
using zaldeMex.Languages;
using zaldeMex.Settings;
using NLog;
using System.Windows;
using GALNOTIA.Common;
using GALNOTIA.Common.Enums;
using GALNOTIA.ViewModels.Helpers;

namespace GALNOTIA.ViewModels
{
    public class ResetPasswordViewModel : mFViewModelBase
    {
        #region Private Field
        static readonly Logger Log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Read by CanSubmit; set to true just before the background task starts and back to false
        /// in the broker callback or the exception handler.
        /// </summary>
        private bool _isSubmitIn; //To handler delay when press button Submit multiple times
        private string _secret;
        private string _userName;
        /// <summary>
        /// Passed unchanged to the broker on each submit.
        /// </summary>
        private string resetPasswordURL;
        /// <summary>
        /// Chooses both the secret label and the message Submit shows when the secret is empty.
        /// </summary>
        private EnvironmentEnum environmemt;
        private string _label;
        private string _secretLabel;
        private ICommand _submitCommand;
        private ICommand _cancelCommand;
        private Visibility _passwordBoxPlaceHolderVisibility;
        private ICommand _lostFocusCommand;
        private ICommand _gotFocusCommand;
        private string _secretExample;
        #endregion


        #region Constructor
        public ResetPasswordViewModel(ICore core, string resetPasswordURL, EnvironmentEnum environment)
            : base(core)
        {
            this.resetPasswordURL = resetPasswordURL;
            this.environmemt = environment;

            // CanSubmit reads _isSubmitIn, so the submit button is disabled while a request is in
            // flight.
            SubmitCommand = new RelayCommand(Submit, CanSubmit);
            CancelCommand = new RelayCommand(Cancel);

            // Live asks for an ID/password; any other environment value asks for an e-mail.
            if (environment ==EnvironmentEnum.Live)
                SecretLabel = ViewNamesTitles.LBL_ID_PASSWORD;
            else
                SecretLabel = ViewNamesTitles.LBL_EMAIL;

            // The placeholder starts visible only when the configuration flag is on; otherwise it
            // stays collapsed and the focus handlers never change it.
            PasswordBoxPlaceHolderVisibility = FxConstants.ForgetPasswordPlaceHolderVisible ? Visibility.Visible : Visibility.Collapsed;
            // Starting with an empty string rather than null lets PasswordOnLostFocus's comparison
            // with "" show the placeholder when nothing was typed.
            _secret = "";
            PasswordExample = FxConstants.ForgetPasswordExample;
            LostFocusCommand = new Command(PasswordOnLostFocus);
            GotFocusCommand = new Command(PasswordOnGotFocus);
        }
        #endregion

        /// <summary>
        /// UserName
        /// </summary>
        public string UserName
        {

            get { return _userName; }

            set
            {
                // Only null is rejected here; an empty name is accepted and caught later by
                // Submit's validation.
                if (value == null)
                    throw new ArgumentNullException("UserName");

                _userName = value;

                OnPropertyChanged("UserName");
            }
        }

        /// <summary>
        /// Label of the secret field
        /// </summary>
        public string SecretLabel
        {
            get { return _secretLabel; }
            set
            {
                if (_secretLabel == value)
                    return;

                _secretLabel = value;
                OnPropertyChanged("SecretLabel");
            }
        }

        /// <summary>
        /// To block pressing submit multiple times while a request is running
        /// </summary>
        public bool IsSubmitIn
        {
            get { return _isSubmitIn;}
            private set
            {
                if (value.Equals(_isSubmitIn))
                    return;
                _isSubmitIn = value;
                OnPropertyChanged("IsSubmitIn");
            }
        }
        /// <summary>
        /// Password
        /// </summary>
        public string Secret
        {
            get { return _secret; }
            set
            {
                if (value == _secret)
                    return;

                _secret = value;
                OnPropertyChanged("Secret");
            }
        }

        /// <summary>
        /// Command for [SUBMIT] button
        /// </summary>
        public ICommand SubmitCommand
        {
            get { return _submitCommand; }
            private set
            {
                _submitCommand = value;
            }
        }

        /// <summary>
        /// Command for [CANCEL] button
        /// </summary>
        public ICommand CancelCommand
        {
            get { return _cancelCommand; }
            private set
            {
                _cancelCommand = value;
            }
        }

        #region Private CommandFunction
        private void Submit()
        {
            // User name is checked before the secret; only the first failure is shown, and nothing
            // is sent to the broker.
            if (String.IsNullOrEmpty(_userName))
            {
                MessageDialogViewModel.DisplayMessage(this._core, ViewNamesTitles.MSGBOX_InputValidationError, ValidationMessages.RESPWDV_UserNameEmpty);
                return;
            }

            if (String.IsNullOrEmpty(_secret))
            {
                // The message matches the label chosen in the constructor for the same
                // environment.
                if (environmemt == EnvironmentEnum.Live)
                    MessageDialogViewModel.DisplayMessage(this._core, ViewNamesTitles.MSGBOX_InputValidationError, ValidationMessages.RESPWDV_IDPasportEmpty);
                else
                    MessageDialogViewModel.DisplayMessage(this._core, ViewNamesTitles.MSGBOX_InputValidationError, ValidationMessages.RESPWDV_IDEMailEmpty);
                return;
            }

            // Set before the task starts, so a second click is refused by CanSubmit while this
            // request runs.
            IsSubmitIn = true;
            // Both texts are resolved here, before the task starts, and captured by the callback.
            var successMsg = Messages.RESPWD_SuccessMsg;
            var failMsg = Messages.RESPWD_FailMsg;
            // The broker call runs on a task rather than on the calling thread; an exception
            // thrown by ResetPassword itself is caught inside this task, not by the caller.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
                                                         {
                                                             try
                                                             {
                                                                 _core.Broker.ResetPassword(UserName, Secret, resetPasswordURL, environmemt,
                                                                                            (string s) =>
                                                                                            {

                                                                                                IsSubmitIn = false;

                                                                                                // As coded, a null or empty result closes the dialog
                                                                                                // with no message. "OK" shows successMsg, and any
                                                                                                // other text shows failMsg; in both cases the text
                                                                                                // is logged at Info and the dialog closes with true.
                                                                                                // Example: "OK" gives successMsg, logs "OK" and sets
                                                                                                // DialogResult to true.
                                                                                                if (String.IsNullOrEmpty(s))
                                                                                                {
                                                                                                    DialogResult = true;
                                                                                                    return;
                                                                                                }

                                                                                                var msg = s == "OK" ? successMsg : failMsg;
                                                                                                MessageDialogViewModel.DisplayMessage(this._core, ViewNamesTitles.MSGBOX_WarningMsg, msg);

                                                                                                GALNOTIA.Common.Log.Journal.Log(LogLevel.Info, s);
                                                                                                DialogResult = true;
                                                                                            });
                                                             }
                                                             catch (Exception ex)
                                                             {
                                                                 Log.Error(ex, "Fail to submit reset password!");

                                                                 // Clearing the flag lets the user retry; the dialog
                                                                 // stays open and shows the exception text.
                                                                 IsSubmitIn = false;
                                                                 MessageDialogViewModel.DisplayMessage(this._core, ViewNamesTitles.MSGBOX_WarningMsg, ex.Message);
                                                             }
                                                         });
        }

        private bool CanSubmit()
        {
            // True only when no reset request is in progress.
            return !_isSubmitIn;
        }

        private void Cancel()
        {
            // Closes the dialog with a false result without contacting the broker.
            DialogResult = false;
        }

        private void PasswordOnLostFocus()
        {
            // Both focus handlers do nothing unless the placeholder flag is enabled.
            if (FxConstants.ForgetPasswordPlaceHolderVisible)
            {
                // The placeholder returns only if the box is left empty; a null Secret does not
                // equal "" and so keeps it collapsed.
                PasswordBoxPlaceHolderVisibility = Secret == "" ? Visibility.Visible : Visibility.Collapsed;
                // Raises a change for Secret rather than for the visibility property, whose setter
                // raises no notification of its own.
                OnPropertyChanged("Secret");
            }
        }

        private void PasswordOnGotFocus()
        {
            if (FxConstants.ForgetPasswordPlaceHolderVisible)
            {
                // Hides the placeholder whenever the box gains focus, whatever its content.
                PasswordBoxPlaceHolderVisibility = Visibility.Collapsed;
                OnPropertyChanged("Secret");
            }
        }
        #endregion

        /// <summary>
        /// Changed only by the constructor and the two focus handlers.
        /// </summary>
        public Visibility PasswordBoxPlaceHolderVisibility
        {
            get { return _passwordBoxPlaceHolderVisibility; }
            private set { _passwordBoxPlaceHolderVisibility = value; }
        }

        public ICommand LostFocusCommand
        {
            get { return _lostFocusCommand; }
            private set { _lostFocusCommand = value; }
        }

        public ICommand GotFocusCommand
        {
            get { return _gotFocusCommand; }
            private set { _gotFocusCommand = value; }
        }

        /// <summary>
        /// Example text taken from configuration and set once in the constructor.
        /// </summary>
        public string PasswordExample
        {
            get { return _secretExample; }
            private set { _secretExample = value; }
        }
    }
}
