/*
 * Backs a confirmation dialog. Either constructor fills in the title, the message, an optional
 * list of key/value items and the cancel-button flag. It then builds OK and Cancel commands that
 * write true or false into the inherited DialogResult, and plays the system exclamation sound. The
 * view binds to these properties and commands. Whoever shows the dialog reads the outcome through
 * IDialogSupport.DialogResult, which forwards to that same base property.
 */
using GALNOTIA.Common;
using GALNOTIA.MVVM;
using GALNOTIA.ViewModelInterfaces;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace GALNOTIA.ViewModels
{
    public class ConfirmationDialogViewModel : ViewModelBase, IConfirmationDialogViewModel, IDialogDecisionSupport
    {
        /// <summary>
        /// Plain-text form: MessageItems stays null, so DisplayMessage is true. The sound plays on
        /// every construction, before any view is shown.
        /// </summary>
        public ConfirmationDialogViewModel(string title, string message, bool displayCancelButton)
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
        /// msg is read without a null check, so it must not be null. The item sequence is copied
        /// into a new ObservableCollection, so later changes to msg.MessageItems do not reach this
        /// dialog.
        /// </summary>
        public ConfirmationDialogViewModel(SystemMessage msg, bool displayCancelButton)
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
                // String == compares by value, so assigning equal text raises no PropertyChanged.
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

        private ObservableCollection<KeyValuePair<string, string>> _messageItems;

        /// <summary>
        /// Neither this property nor DisplayMessage raises a change notification, so a binding sees
        /// only the value present when it reads it.
        /// </summary>
        public ObservableCollection<KeyValuePair<string, string>> MessageItems
        {
            get { return _messageItems; }
            set { _messageItems = value; }
        }

        public bool DisplayMessage
        {
            // True only when MessageItems is null; an empty collection still counts as items and
            // yields false.
            get { return MessageItems == null;}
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
        /// Explicit interface member that forwards to the base property. Callers holding the dialog
        /// as IDialogSupport therefore see the value written by OkCommand (true) or CancelCommand
        /// (false).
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
}
