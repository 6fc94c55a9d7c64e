/*
 * Shows a modal session alert and reports how it was closed. Each static DisplayMessage builds an
 * instance and returns the bool from mFViewModelBase.DisplayViewAndWait. Every instance registers
 * on the default Messenger for CloseSessionAlertMessage, so DismissMessage can close open alerts
 * from anywhere. The OK command sets DialogResult true, and disposing removes the messenger
 * registration.
 */
using System;

using System.Media;
using System.Windows.Input;

using GALNOTIA.MVVM;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Command;

using GALNOTIA.Common.Enums;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.ViewModelInterfaces.Classes;

namespace GALNOTIA.ViewModels
{
    public class SessionDialogViewModel : ViewModelBase
    {
        string _title, _message;

        public static bool DisplayMessage(ICore core, string title, string message, MessageBoxButtonEnum buttons)
        {
            return mFViewModelBase.DisplayViewAndWait(core, new SessionDialogViewModel(title, message, buttons));
        }
        public static bool DisplayMessage(ICore core, string title, string message, Exception exp, MessageBoxButtonEnum buttons)
        {
            // The exception's Message is appended to the caller's text on a new line.
            return mFViewModelBase.DisplayViewAndWait(core, new SessionDialogViewModel(title, message + Environment.NewLine + exp.Message, buttons));
        }

        public static void DismissMessage()
        {
            // Broadcast through the default Messenger, so each registered alert sets CloseDialog.
            Messenger.Default.Send(new CloseSessionAlertMessage());
        }

        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                if (value == _title) { return; }
                _title = value;
                OnPropertyChanged("Title");
            }
        }

        public string Message
        {
            get
            {
                return _message;
            }
            set
            {
                if (value == _message) { return; }
                _message = value;
                OnPropertyChanged("Message");
            }
        }

        public ICommand OkCommand { get; private set; }

        /// <summary>
        /// Protected, so outside callers get instances only through the static DisplayMessage
        /// methods.
        /// </summary>
        protected SessionDialogViewModel(string title, string message, MessageBoxButtonEnum buttons)
        {
            // Registered before the view is shown, so a dismiss sent while it is open closes it.
            Messenger.Default.Register<CloseSessionAlertMessage>(this, (c) => 
            {
                CloseDialog = true;
            });
                       
            Title = title;
            Message = message;           

            OkCommand = new RelayCommand(() =>
            {
                DialogResult = true;
            });

            SystemSounds.Exclamation.Play();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Unregisters only on explicit disposal, which undoes the registration made in the
            // constructor.
            if (disposing)
            {
                Messenger.Default.Unregister<CloseSessionAlertMessage>(this);
            }
        }
    }
}
