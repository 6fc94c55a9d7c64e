/*
 * Shows the application log in a journal tab, newest entries first. The constructor copies the
 * entries LogReceiver already holds and, through a weak handler on LogReceiver.NewMessage, queues
 * each new one onto the UI thread via the core's view factory. ClearAll empties this collection
 * and LogReceiver's shared list, and runs from the command or on a LoginUserChangedMessage.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.ViewModelInterfaces;
using GALNOTIA.ViewModelInterfaces.Classes;
using zaldeMex.Languages;

namespace GALNOTIA.ViewModels
{
    public class JournalViewModel : LayoutElementViewModel, IJournalViewModel
    {
        public JournalViewModel(ICore core)
        {
            this.core = core;
            this.Name = ViewNamesTitles.JNLV_Title;
            this.Title = ViewNamesTitles.JNLV_Title;

            this.Messages = new ObservableCollection<ILogMessageViewModel>();
            this.TabType = TabType.Journal;

            // The static event holds only the handler, not this journal, so the journal can still
            // be garbage collected.
            LogReceiver.NewMessage += new WeakMessageHandler(this).Handle;

            // ToList takes a snapshot of the shared list, which is kept newest first, so the copy
            // keeps that order.
            foreach (var msg in LogReceiver.Messages.ToList())
            {
                Messages.Add(msg);
            }

            ClearAllCommand = new RelayCommand(ClearAll, () =>
            {
                return Messages.Count > 0;
            }
                );

            Messenger.Default.Register<LoginUserChangedMessage>(this, c => this.ClearAll());
        }

        #region IJournalViewModel Members

        public ObservableCollection<ILogMessageViewModel> Messages { get; private set; }

        public ICommand ClearAllCommand { get; private set; }

        #endregion

        private void ClearAll()
        {
            this.core.ViewFactory.BeginInvokeInUI(() =>
            {
                Messages.Clear();
                // Clearing the shared list too keeps a journal created later from reloading the
                // cleared entries.
                LogReceiver.Messages.Clear();
            });
        }

        /// <summary>
        /// Forwards log messages to a journal without keeping it alive; detaches itself once the
        /// journal has been collected.
        /// </summary>
        private sealed class WeakMessageHandler
        {
            private readonly WeakReference target;

            public WeakMessageHandler(JournalViewModel target)
            {
                this.target = new WeakReference(target);
            }

            public void Handle(ILogMessageViewModel msg)
            {
                // After the journal is collected the target is null, so the handler unsubscribes
                // on that next message instead of forwarding it.
                var journal = this.target.Target as JournalViewModel;
                if (journal == null)
                {
                    LogReceiver.NewMessage -= this.Handle;
                    return;
                }

                journal.core.ViewFactory.BeginInvokeInUI(() =>
                {
                    // Index 0 keeps the newest message on top.
                    journal.Messages.Insert(0, msg);
                });
            }
        }

        private readonly ICore core;
    }
}
