/*
 * Defines two dialog view models. SystemMessageDialogViewModel matches
 * ConfirmationDialogViewModel: its constructors set the title, the message, optional key/value
 * items and the cancel-button flag, wire OK and Cancel to the inherited DialogResult, and play the
 * exclamation sound. MessageDialogViewModel is a simpler message box reached through static
 * DisplayMessage helpers. These create an instance, pass it with the caller's core to
 * mFViewModelBase.DisplayViewAndWait, and return that call's bool.
 */
using GALNOTIA.Common;
using GALNOTIA.Common.Enums;
using GALNOTIA.MVVM;
using GALNOTIA.ViewModelInterfaces;
using zaldeMex.Languages;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace GALNOTIA.ViewModels
{
    using System;

    public class SystemMessageDialogViewModel : ViewModelBase, IConfirmationDialogViewModel, IDialogDecisionSupport
    {
        /// <summary>
        /// Text-only form: MessageItems is null, so the DisplayMessage property reports true.
        /// </summary>
        public SystemMessageDialogViewModel(string title, string message, bool displayCancelButton)
        {
            DisplayCancelButton = displayCancelButton;
            Title = title;
            Message = message;
            MessageItems = null;
            OkCommand = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                DialogResult = true;
            });
            CancelCommand = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                DialogResult = false;
            });

            System.Media.SystemSounds.Exclamation.Play();
        }

        /// <summary>
        /// msg is dereferenced without a check. Its items, if any, are copied into a fresh
        /// ObservableCollection, so the dialog keeps its own snapshot.
        /// </summary>
        public SystemMessageDialogViewModel(SystemMessage msg, bool displayCancelButton)
        {
            DisplayCancelButton = displayCancelButton;
            Title = msg.Title;
            Message = msg.Message;
            if (msg.MessageItems != null)
            {
                MessageItems = new ObservableCollection<KeyValuePair<string, string>>(msg.MessageItems);    
            }
            else
            {
                MessageItems = null;
            }
            
            OkCommand = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                DialogResult = true;
            });
            CancelCommand = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                DialogResult = false;
            });

            System.Media.SystemSounds.Exclamation.Play();
        }

        #region Binding Properties

        private string _title;

        public string Title
        {
            get { return _title; }
            set
            {
                // Strings are compared by value, so setting the same text again raises no
                // PropertyChanged.
                if (value == _title)
                    return;
                _title = value;
                OnPropertyChanged("Title");
            }
        }

        private string _message;

        public string Message
        {
            get { return _message; }
            set
            {
                if (value == _message)
                    return;
                _message = value;
                OnPropertyChanged("Message");
            }
        }

        private ObservableCollection<KeyValuePair<string,string>> _messageItems;

        /// <summary>
        /// Neither this setter nor DisplayMessage raises a change notification; a binding reads
        /// whatever value is set when it evaluates.
        /// </summary>
        public ObservableCollection<KeyValuePair<string,string>> MessageItems
        {
            get { return _messageItems; }
            set { _messageItems = value; }
        }

        public bool DisplayMessage
        {
            // Null items give true; any collection, even an empty one, gives false.
            get { return MessageItems == null; }
        }

        private bool _displayCancelButton;

        public bool DisplayCancelButton
        {
            get { return _displayCancelButton; }
            set
            {
                if (value == _displayCancelButton)
                    return;
                _displayCancelButton = value;
                OnPropertyChanged("DisplayCancelButton");
            }
        }

        private ICommand _okCommand;

        public ICommand OkCommand
        {
            get { return _okCommand; }
            private set { _okCommand = value; }
        }

        private ICommand _cancelCommand;

        public ICommand CancelCommand
        {
            get { return _cancelCommand; }
            private set { _cancelCommand = value; }
        }

        #endregion
        #region IDialogSupportImplementation
        /// <summary>
        /// Explicit interface member that forwards to the base DialogResult. The value set by the
        /// OK (true) or Cancel (false) command is the one returned here.
        /// </summary>
        bool? IDialogSupport.DialogResult
        {
            get
            {
                return base.DialogResult;
            }
            set
            {
                base.DialogResult = value;
            }
        }
        #endregion
    }

    public class MessageDialogViewModel : ViewModelBase
    {
        /// <summary>
        /// Builds the view model and returns whatever DisplayViewAndWait reports; buttons defaults
        /// to Ok, which hides the cancel button.
        /// </summary>
        public static bool DisplayMessage(GALNOTIA.Interfaces.UserCode.ICore core,string title, string message, MessageBoxButtonEnum buttons = MessageBoxButtonEnum.Ok)
        {
            return mFViewModelBase.DisplayViewAndWait(core,new MessageDialogViewModel(title, message, buttons));
        }
        /// <summary>
        /// Appends the exception's Message on a new line. For example, message "Save failed" with
        /// exp.Message "Disk full" shows "Save failed", then "Disk full" on the next line. exp must
        /// not be null, since its Message is read without a check.
        /// </summary>
        public static bool DisplayMessage(GALNOTIA.Interfaces.UserCode.ICore core, string title, string message, Exception exp, MessageBoxButtonEnum buttons = MessageBoxButtonEnum.Ok)
        {
            return mFViewModelBase.DisplayViewAndWait(core,new MessageDialogViewModel(title, message+System.Environment.NewLine+ exp.Message, buttons));
        }

        /// <summary>
        /// Protected, so outside code obtains instances through DisplayMessage or a subclass.
        /// Unlike the other dialogs, it carries no MessageItems.
        /// </summary>
        protected MessageDialogViewModel(string title, string message, MessageBoxButtonEnum buttons)
        {
            // Only OkCancel shows the cancel button; Ok and any other enum value hide it.
            DisplayCancelButton = buttons == MessageBoxButtonEnum.OkCancel;
            Title = title;
            Message = message;
            OkCommand = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                DialogResult = true;
            });
            CancelCommand = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                DialogResult = false;
            });
            
            // The sound plays inside the DisplayMessage call, before the instance is handed to
            // DisplayViewAndWait.
            System.Media.SystemSounds.Exclamation.Play();
        }

        #region Binding Properties

        private string _title;

        public string Title
        {
            get { return _title; }
            set
            {
                if (value == _title)
                    return;
                _title = value;
                OnPropertyChanged("Title");
            }
        }

        private string _message;

        public string Message
        {
            get { return _message; }
            set
            {
                if (value == _message)
                    return;
                _message = value;
                OnPropertyChanged("Message");
            }
        }

        private bool _displayCancelButton;

        /// <summary>
        /// The constructor sets this before DisplayViewAndWait receives the instance, so the
        /// notification matters only for later changes.
        /// </summary>
        public bool DisplayCancelButton
        {
            get { return _displayCancelButton; }
            set
            {
                if (value == _displayCancelButton)
                    return;
                _displayCancelButton = value;
                OnPropertyChanged("DisplayCancelButton");
            }
        }

        private ICommand _okCommand;

        public ICommand OkCommand
        {
            get { return _okCommand; }
            private set { _okCommand = value; }
        }

        private ICommand _cancelCommand;

        public ICommand CancelCommand
        {
            get { return _cancelCommand; }
            private set { _cancelCommand = value; }
        }

        #endregion
    }
}
