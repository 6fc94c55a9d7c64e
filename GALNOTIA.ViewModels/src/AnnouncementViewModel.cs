/*
 * Keeps an announcement tab's list of messages in step with a broker. The load command passes the
 * highest id it holds to the broker and adds what comes back. After that, the broker's per-id
 * event adds, edits or removes single items. Changes to Messages after construction are made
 * inside BeginInvokeInUI callbacks, and new items are placed so the list stays in descending id
 * order. A connection status other than Connected empties the list, and HasUpdate is raised on a
 * new id and cleared when the tab becomes active.
 */
using GalaSoft.MvvmLight.Command;
using GALNOTIA.Common;
using GALNOTIA.Common.Classes;
using GALNOTIA.Interfaces;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.MVVM;
using GALNOTIA.ViewModelInterfaces;
using zaldeMex.Settings;
using NLog;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace GALNOTIA.ViewModels
{
    public class AnnouncementViewModel : LayoutElementViewModel, IAnnouncementViewModel
    {
        #region Fields

        /// <summary>
        /// _core supplies the broker, data provider, view factory and settings; every message fetch
        /// and every hop to the UI thread goes through it.
        /// </summary>
        private readonly ICore _core;
        private static readonly Logger log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Kept in descending AnnouncementID order by AnnMsgsAddEventHandler; AnnouncementID is the
        /// key used to match incoming broker messages against items.
        /// </summary>
        private ObservableCollection<IAnnouncementItemViewModel> _messages;
        private ICommand _rowDoubleClickCommand;

        #endregion //Fields

        #region Properties

        /// <summary>
        /// Gets or sets the collection of announcement item view models.
        /// </summary>
        public ObservableCollection<IAnnouncementItemViewModel> Messages
        {
            get { return _messages; }
            // The setter raises no change notification, so the collection is assigned once in the
            // constructor and changed in place afterwards.
            private set
            {
                _messages = value;
            }
        }

        /// <summary>
        /// Gets the Row Double Click command.
        /// </summary>
        public ICommand RowDoubleClickCommand
        {
            get { return _rowDoubleClickCommand; }
            private set { _rowDoubleClickCommand = value; }
        }


        #endregion //Properties

        #region Constructor

        /// <summary>
        /// Public constructor.
        /// </summary>
        public AnnouncementViewModel(ICore core)
        {
            _core = core;
            Name = zaldeMex.Languages.ViewNamesTitles.AnnouncementV_Title;
            Title = zaldeMex.Languages.ViewNamesTitles.AnnouncementV_Title;
            // The collection is created before the event subscriptions below, so a handler that
            // runs early finds a list to work on.
            Messages = new ObservableCollection<IAnnouncementItemViewModel>();
            TabType = TabType.Announcement;
            _core.Broker.AnnouncementMessagesEvent += AnnMsgsEventHandler;
            _core.DataProvider.ConnectionStatusChanged += StaChgEventHandler;
            LoadCommand = new RelayCommand(LoadCommandExecute);
            RowDoubleClickCommand =
                new RelayCommand<IAnnouncementItemViewModel>(RowDoubleClickCommandExecute);
            // Set last, so its change notification runs with Title already known: the base stamps
            // LastActiveDateTime and the override below clears HasUpdate.
            IsActive = true;
        }

        #endregion //Constructor

        #region Private Methods

        /// <summary>
        /// Any status other than Connected empties the list on the UI thread; the string argument
        /// is not used. With the list empty, the next LoadCommandExecute passes -1 to the broker.
        /// </summary>
        void StaChgEventHandler(ConnectionStatus c, string d)
        {
            if (c != ConnectionStatus.Connected)
            {
                _core.ViewFactory.BeginInvokeInUI(OnAnncMsgClear);
            }
        }

        /// <summary>
        /// New Message Handler
        /// </summary>
        private void AnnMsgsEventHandler(object sender, EventArgs<int> e)
        {
            // The message is fetched on the calling thread, before the hop to the UI thread.
            var annId = e.Value;

            var msg =
                _core.Broker.GetAnnouncementMessage(annId);
            // The lookup and the change it leads to run together on the UI thread, where the
            // collection is changed.
            _core.ViewFactory.BeginInvokeInUI(() =>
            {
            // A known id is an update: Exists == 1 with Action other than 3 edits the item, and
            // any other pair removes it, so Exists 1 with Action 3 removes. An unknown id goes to
            // the add path.
            if (Messages.Any(x => x.AnnouncementID == msg.NewsID))
            {
                if (msg.Exists == 1 && msg.Action != 3)
                {
                    AnnMsgsEditEventHandler(msg);
                }
                else
                {
                    AnnMsgsDelEventHandler(msg);
                }
            }
            else
            {
                AnnMsgsAddEventHandler(msg);
                // HasUpdate is set for every unknown id that reaches this branch; the add call
                // itself inserts only when Exists is 1.
                HasUpdate = true;
            }
            });
        }

        private void AnnMsgsEditEventHandler(FxServerAdapter.NewsMessage msg)
        {
            // Single throws when zero or several items share the id; the catch logs that and
            // leaves the list unchanged.
            try
            {
                // The item itself is taken here, so the queued UI update edits it wherever it
                // sits by then.
                var item = Messages.Where(x => x.AnnouncementID == msg.NewsID).Single();
                _core.ViewFactory.BeginInvokeInUI(() =>
                {
                    // The display text is rebuilt from the current culture and the four language
                    // fields of the incoming message; Time and AnnouncementID keep their old
                    // values.
                    item.Message =
                        Util.GetDisplayByCulture(
                            _core.Settings.CurrentCulture,
                            msg.MessageEng,
                            msg.MessageTC,
                            msg.MessageSC,
                            msg.MessageJP);
                });
            }
            catch (Exception e)
            {
                log.Error("Error encountered, reason : " + e.ToString());
            }
        }

        private void AnnMsgsDelEventHandler(FxServerAdapter.NewsMessage msg)
        {
            // Single throws unless exactly one item has the id; the event handler calls this only
            // after Any has found a match.
            var item = Messages.Where(x => x.AnnouncementID == msg.NewsID).Single();
            Messages.Remove(item);
        }

        private void AnnMsgsAddEventHandler(FxServerAdapter.NewsMessage msg)
        {
            // Messages whose Exists is not 1 are skipped, whether they come from the event or from
            // LoadCommandExecute.
            if (msg.Exists == 1)
            {
                // Inserts before the first item with a smaller id, keeping descending order. For
                // example, with ids 9, 5, 2, new id 6 goes to index 1. An id smaller than every
                // current id goes to the end.
                var index = Messages.Count == 0
                    ? 0
                    : Messages.TakeWhile(x => x.AnnouncementID >= msg.NewsID).Count();

                // Because TakeWhile uses >=, an id equal to existing ones goes after them: with
                // ids 9, 6, 2, a new id 6 gets index 2.
                Messages.Insert(
                        index,
                        new AnnouncementItemViewModel
                        {
                            Time = msg.NewsTime,
                            AnnouncementID = msg.NewsID,
                            Message = Util.GetDisplayByCulture(
                                 _core.Settings.CurrentCulture,
                                 msg.MessageEng,
                                 msg.MessageTC,
                                 msg.MessageSC,
                                 msg.MessageJP)
                        });
            }
        }

        private void LoadCommandExecute()
        {
            // When the feature is off, the tab sends its own close message and loads nothing.
            if (!FxConstants.HasAnnouncementFunction)
            {
                _core.ViewFactory.BeginInvokeInUI(() => { CloseCommandExecute(); });
                return;
            }

            var fstAnnOrDefault
                        = Messages.OrderByDescending(c => c.AnnouncementID).FirstOrDefault();
            // The highest held id, or -1 for an empty list, is what the broker receives; with ids
            // 9, 5, 2 it is 9.
            var lastAnnId = fstAnnOrDefault == null ? -1 : fstAnnOrDefault.AnnouncementID;
            var msgs =
                _core.Broker.GetAnnouncementMessages(lastAnnId);
            // Each returned message goes through the same ordered insert as the event path, on the
            // UI thread.
            _core.ViewFactory.BeginInvokeInUI(() =>
            {
                foreach (var item in msgs)
                {
                    AnnMsgsAddEventHandler(item);
                }
            });
        }

        private void RowDoubleClickCommandExecute(IAnnouncementItemViewModel param)
        {
            // A null row parameter is ignored; otherwise only the row's id is handed to
            // AnnouncementDetailsViewModel.DisplayView.
            if (param == null)
                return;
            AnnouncementDetailsViewModel.DisplayView(_core, param.AnnouncementID
                    );
        }


        #endregion

        #region Overrides

        protected override void Dispose(bool disposing)
        {
            // The base disposes first; the broker subscription is then removed when disposing is
            // true.
            base.Dispose(disposing);
            if (disposing)
                _core.Broker.AnnouncementMessagesEvent -= AnnMsgsEventHandler;
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            // The base runs first, so LastActiveDateTime is already stamped. The key is built from
            // the same literal the IsActive setter passes, so this fires on activation only, and a
            // tab that turns inactive keeps HasUpdate as it is.
            if (propertyName == ExCodeStyleBreaker.C331Y9J("Vb(8T73Js3;H0&<") && IsActive)
            {
                // Clear data on tab header
                HasUpdate = false;
            }
        }

        private void OnAnncMsgClear()
        {
            // Reached only through BeginInvokeInUI from StaChgEventHandler.
            Messages.Clear();
        }

        #endregion //Overrides
    }
}
