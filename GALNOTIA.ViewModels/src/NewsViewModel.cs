/*
 * Maintains the list of news entries shown in a News tab. Loading and broker notifications both
 * pass the highest id already listed to the broker and fetch messages. Each message becomes a
 * NewsItemViewModel whose text is picked by the current culture, and it is inserted at the top of
 * the list on the UI thread. Double-clicking a row opens its details by id.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using FxServerAdapter;
using Util = GALNOTIA.Common.Util;
using GALNOTIA.Common;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.MVVM;
using zaldeMex.Languages;
using zaldeMex.Settings;
using GALNOTIA.ViewModelInterfaces;

namespace GALNOTIA.ViewModels
{
    public class NewsViewModel : LayoutElementViewModel, INewsViewModel
    {
        private readonly ICore core;
        #region Properties

        private ObservableCollection<INewsItemViewModel> _messages;
        public ObservableCollection<INewsItemViewModel> Messages
        {
            get { return _messages; }
            private set { _messages = value; }
        }

        private ICommand _newsRowDoubleClickCommand;
        public ICommand NewsRowDoubleClickCommand
        {
            get { return _newsRowDoubleClickCommand; }
            private set { _newsRowDoubleClickCommand = value; }
        }


        #endregion

        public NewsViewModel(ICore core)
        {
            this.core = core;
            Name = ViewNamesTitles.NEWSV_Title;
            Title = ViewNamesTitles.NEWSV_Title;
            Messages = new ObservableCollection<INewsItemViewModel>();
            TabType = GALNOTIA.Interfaces.UserCode.TabType.News;

            // The handler attached here is removed in Dispose, so the broker stops calling into a
            // disposed view model.
            core.Broker.NewsMessagesEvent += new EventHandler<GALNOTIA.Common.EventArgs<int>>(Broker_NewsMessagesEvent);
            LoadCommand = new RelayCommand(LoadCommandExecute);
            NewsRowDoubleClickCommand = new RelayCommand<INewsItemViewModel>(NewsRowDoubleClickCommandExecute); 
        }

        private void Broker_NewsMessagesEvent(object sender, GALNOTIA.Common.EventArgs<int> e)
        {
            int maxNewstId = e.Value;
            // This is the highest NewsID in the list, or -1 when the list is empty. For example,
            // ids 3, 7 and 5 give 7. Messages are fetched only when the announced maximum is
            // greater.
            int currentMaxNewsId = Messages.OrderByDescending(c => c.NewsID).FirstOrDefault() == null ? -1 : Messages.OrderByDescending(c => c.NewsID).FirstOrDefault().NewsID;

            if (maxNewstId > currentMaxNewsId)
            {
                // Sorted ascending because each item is inserted at index 0. For example, ids 8, 9
                // and 10 end up listed as 10, 9, 8, with the newest on top.
                var newsMessagesList = core.Broker.GetNewsMessages(currentMaxNewsId).OrderBy(c=>c.NewsID).ToList();

                foreach (var msg in newsMessagesList)
                {
                    InsertMessage(msg);
                }
            }

        }

        private void InsertMessage(FxServerAdapter.NewsMessage msg)
        {
            // The insert is posted to the UI thread because the collection is bound to the view,
            // and this may run from a broker event.
            core.ViewFactory.BeginInvokeInUI(() =>
                {
                    Messages.Insert(0, new NewsItemViewModel() { Time = msg.NewsTime, NewsID = msg.NewsID, Message = Util.GetDisplayByCulture(core.Settings.CurrentCulture, msg.MessageEng, msg.MessageTC, msg.MessageSC, msg.MessageJP) });
                });
        }

        private void LoadCommandExecute()
        {
            // Without the news function, the tab closes itself instead of loading.
            if (!FxConstants.HasNewsFunction)
            {
                core.ViewFactory.BeginInvokeInUI(() => CloseCommandExecute());
                return;
            }

            int currentMaxNewsId = Messages.OrderByDescending(c => c.NewsID).FirstOrDefault() == null ? -1 : Messages.OrderByDescending(c => c.NewsID).FirstOrDefault().NewsID;
            // Unlike the event path, these messages are inserted in the order the broker returns
            // them, without sorting.
            var newsMessagesList = core.Broker.GetNewsMessages(currentMaxNewsId);

            foreach (var msg in newsMessagesList)
            {
                InsertMessage(msg);
            }
        }

        private void NewsRowDoubleClickCommandExecute(INewsItemViewModel selectedItem)
        {
            // A double-click that hits no row passes null, and nothing opens.
            if (selectedItem == null)
                return;

            NewsDetailsViewModel.DisplayView(core, selectedItem.NewsID);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                core.Broker.NewsMessagesEvent -= Broker_NewsMessagesEvent;
            }
        }

    }
}
