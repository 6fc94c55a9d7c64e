/*
 * Drives a dialog that asks the user for a code and offers a resend after a countdown. The
 * constructor fills in the instruction text and prefix from core.Broker.Account, then starts a
 * timer that counts down from the account's expiry once a second until CanResend turns true.
 * Validating sends a SetOTPMessage carrying Prefix plus the typed input through the default
 * Messenger, resending sends one with an empty OneTimePassword, and both close the dialog with
 * DialogResult true. The timer handler and CloseView share _processingLock, so ticks and closing
 * never interleave.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using System.Windows.Input;

using NLog;
using GalaSoft.MvvmLight.Command;

using GALNOTIA.Views.Properties;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.ViewModelInterfaces.Classes;

using zaldeMex.Languages;
using static zaldeMex.Settings.EnvironmentSettings;

using Environment = zaldeMex.Settings.EnvironmentSettings.Environment;
using MessageBoxButtonEnum = GALNOTIA.Common.Enums.MessageBoxButtonEnum;

namespace GALNOTIA.ViewModels
{
    public class OTPasswordViewModel : mFViewModelBase
    {
        bool _canResend, _couting;
        int _countdown;
        string _countDown, _instruction;

        private readonly List<String> _logList = new List<string>();

        Timer _delayTime;

        string _selectedPasswordUserName, _selectedPasswordPassword;
        int _selectedPasswordPathIndex;
        Environment _selectedEnvironment;

        private readonly System.Threading.EventWaitHandle _waitHandle = new System.Threading.AutoResetEvent(false);

        private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        public OTPasswordViewModel(ICore core, string userName, string password, int selectedPathIndex, Environment selectedEnvironment) : base(core, int.MaxValue)
        {
            _selectedPasswordUserName = userName;
            _selectedPasswordPassword = password;
            _selectedPasswordPathIndex = selectedPathIndex;
            _selectedEnvironment = selectedEnvironment;
            // A twofa value of 1 selects the mobile wording; any other value selects the email
            // wording.
            if (core.Broker.Account.twofa == 1)
            {
                // The inner Replace puts the account's mobile into the {EmailMobile} slot of the
                // mobile template, and that result then fills {SendTo} in the instruction
                // template.
                Instruction = Resources.OTPV_LBL_Instruction.Replace("{SendTo}", Resources.OTPV_LBL_Mobile.Replace("{EmailMobile}", core.Broker.Account.mobile));
            }
            else
            {
                Instruction = Resources.OTPV_LBL_Instruction.Replace("{SendTo}", Resources.OTPV_LBL_Email.Replace("{EmailMobile}", core.Broker.Account.email));
            }

            // For example, an account prefix "AB" gives "AB-", which is later joined in front of
            // the typed code.
            Prefix = _core.Broker.Account.prefix + "-";
            ResendOTPCommand = new RelayCommand(() => ResendOTPPassword());
            ValidateOTPCommand = new RelayCommand(() => ValidateOTPPassword());

            // CanResend starts false, so resend stays unavailable until the countdown reaches
            // zero.
            StartResentCountdown();
        }

        public ICommand ResendOTPCommand { get; private set; }
        public ICommand ValidateOTPCommand { get; private set; }

        public string OTPInput { get; set; }
        public string Prefix { get; set; }

        public string CountDown
        {
            get
            {
                return _countDown;
            }
            private set
            {
                // Only ever set from string.Format results, so value is not null here; identical
                // text raises no notification.
                if (value.Equals(_countDown))
                {
                    return;
                }

                _countDown = value;
                OnPropertyChanged("CountDown");
            }
        }

        public string Instruction
        {
            get { return _instruction; }
            set
            {
                if (_instruction == value)
                {
                    return;
                }

                _instruction = value;
                OnPropertyChanged(nameof(Instruction));
            }
        }

        public bool CanResend
        {
            get { return _canResend; }
            private set
            {
                _canResend = value;
                OnPropertyChanged("CanResend");
            }
        }

        protected void StartResentCountdown()
        {
            // With expiry 30 the label shows "(30 second(s))", then one second later "(29
            // second(s))", and so on until 0.
            _countdown = _core.Broker.Account.expiry;
            CountDown = string.Format("({0} second(s))", _countdown);

            _delayTime = new Timer();
            // With AutoReset off the handler restarts the timer itself, so ticks cannot overlap
            // and stop once the count runs out.
            _delayTime.AutoReset = false;
            _delayTime.Elapsed += new ElapsedEventHandler((c, d) =>
            {
                // Elapsed runs on a thread-pool thread, so the lock serializes each tick against
                // CloseView.
                lock (_processingLock)
                {
                    CountDown = string.Format("({0} second(s))", --_countdown);
                    // Using <= also ends the countdown when expiry is zero or negative: with
                    // expiry 0 the first tick shows "(-1 second(s))" and enables resend.
                    if (_countdown <= 0)
                    {
                        CanResend = true;
                    }
                    else
                    {
                        _delayTime.Start();
                    }
                }
            });

            _delayTime.Interval = 1000;
            _delayTime.Start();
        }

        private void ResendOTPPassword()
        {
            // Writes the backing fields directly, bypassing the CanResend setter, just before the
            // dialog closes.
            _canResend = false;
            _countdown = _core.Broker.Account.expiry;

            // An empty OneTimePassword marks this message apart from the one sent on validation,
            // which carries Prefix plus input.
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new SetOTPMessage(this) { OneTimePassword = string.Empty });
            DialogResult = true;
        }

        private void ValidateOTPPassword()
        {
            // Null or empty input shows a validation message and leaves the dialog open;
            // whitespace-only input passes.
            if (string.IsNullOrEmpty(OTPInput))
            {
                MessageDialogViewModel.DisplayMessage(_core, ViewNamesTitles.MSGBOX_InputValidationError, ValidationMessages.OTPV_OTPEmpty, MessageBoxButtonEnum.Ok);
                return;
            }

            // For example, Prefix "AB-" with input "123456" sends "AB-123456".
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new SetOTPMessage(this) { OneTimePassword = Prefix + OTPInput });
            DialogResult = true;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        protected override void CloseView()
        {
            // Taken under the same lock as the countdown tick, so closing cannot interleave with a
            // tick.
            lock (_processingLock)
            {
                DialogResult = false;
            }
        }
    }
}
