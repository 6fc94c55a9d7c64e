/*
 * Backs a confirmation dialog that shows either one title and message or a list of message groups.
 * Each constructor sets the texts and builds OK and Cancel commands that only set DialogResult to
 * true or false, and the exclamation sound may play. DisplayMessage picks which form the view
 * shows. It is true when Messages is null or empty, so the single-message constructor always shows
 * Message, while the list constructor shows the groups if any source message had items.
 */
using System;
using System.Collections.Generic;
using System.Media;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GALNOTIA.Common;
using GALNOTIA.MVVM;
using GALNOTIA.ViewModelInterfaces;
using zaldeMex.Languages;

namespace GALNOTIA.ViewModels
{
    public class SystemMessagesDialogViewModel : ViewModelBase, IConfirmationDialogViewModel, IDialogDecisionSupport, IDialogSupport
    {
        #region Variables

        private bool _displayCancelButton;
        private string _title;
        private string _message;
        private List<Message> _messages;

        #endregion Variables

        #region Properties
        public string Title
        {
            get { return _title; }
            set
            {
                if (value != _title) {
                    _title = value;
                    OnPropertyChanged(ViewModelPropertyNames.Title);
                }
            }
        }

        public string Message
        {
            get { return _message; }
            set
            {
                if (value != _message) {
                    _message = value;
                    OnPropertyChanged(ViewModelPropertyNames.Message);
                }
            }
        }

        public List<Message> Messages
        {
            get { return _messages; }
            set { _messages = value; }
        }

        public bool DisplayMessage
        {
            // True for the first constructor, where Messages is null, and for the list constructor
            // when no SystemMessage had MessageItems.
            get { return Messages == null || Messages.Count <= 0; }
        }

        public bool DisplayCancelButton
        {
            get { return _displayCancelButton; }
            set
            {
                if (value != _displayCancelButton) {
                    _displayCancelButton = value;
                    OnPropertyChanged(ViewModelPropertyNames.DisplayCancelButton);
                }
            }
        }

        #endregion Properties

        #region Commands

        public ICommand OkCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }

        #endregion Commands

        #region Constructor

        /// <summary>
        /// Single-message form: Messages is left null so DisplayMessage is true, and the sound
        /// always plays.
        /// </summary>
        public SystemMessagesDialogViewModel(string title, string message, bool displayCancelButton )
        {
            DisplayCancelButton = displayCancelButton;
            Title = title;
            Message = message;
            Messages = null;

            OkCommand = new RelayCommand(() =>
            {
                DialogResult = true;
            });

            CancelCommand = new RelayCommand(() =>
            {
                DialogResult = false;
            });
            SystemSounds.Exclamation.Play();
        }

        /// <summary>
        /// msgs needs at least one element, because the title and message come from msgs[0] only.
        /// Each message with MessageItems adds one Message built from a copy of its pairs, and
        /// messages without items are skipped. For example, two inputs where only one has items
        /// give one group.
        /// </summary>
        public SystemMessagesDialogViewModel(List<SystemMessage> msgs, bool displayCancelButton, bool playSound = true)
        {
            DisplayCancelButton = displayCancelButton;
            Title = msgs[0].Title;
            Message = msgs[0].Message;

            Messages = new List<Message>();
            foreach (SystemMessage msg in msgs) {
                if (msg.MessageItems != null)
                    Messages.Add(new Message(new System.Collections.ObjectModel.ObservableCollection<System.Collections.Generic.KeyValuePair<string, string>>(msg.MessageItems)));
            }

            OkCommand = new RelayCommand(() =>
            {
                DialogResult = true;
            });

            CancelCommand = new RelayCommand(() =>
            {
                DialogResult = false;
            });

            if (playSound)
                SystemSounds.Exclamation.Play();
        }

        #endregion Constructor

        #region Functions

        /// <summary>
        /// Explicit IDialogSupport implementation that reads and writes the base DialogResult, the
        /// same value the OK and Cancel commands set.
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

        #endregion Functions
    }
}
