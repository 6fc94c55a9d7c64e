/*
 * Shows announcement content through a single shared view whose address is built from the broker
 * account's web root, a fixed page name and a per-announcement query string. A static lock and
 * instance field make DisplayView create the view once and, while it exists, just retarget it to
 * the new announcement and activate it. Closing only raises CloseTrigger rather than setting a
 * dialog result.
 */
using System;
using System.Linq;
using System.Text;
using GALNOTIA.Common;
using GALNOTIA.Common.Classes;
using GALNOTIA.Interfaces;
using GALNOTIA.Interfaces.UserCode;

namespace GALNOTIA.ViewModels
{
    public class AnnouncementDetailsViewModel : mFViewModelBase
    {
        bool _closeTrigger = false;
        static object LockObject = new object();
        static AnnouncementDetailsViewModel _instance = null;

        string _announcementURL;

        public static void DisplayView(ICore core, int announcementId)
        {
            lock (LockObject)
            {
                if (_instance == null)
                {
                _instance = new AnnouncementDetailsViewModel(core, announcementId);
                // The callback handed to the view factory closes the view and clears the shared
                // field, so the next call constructs a fresh view model.
                DisplayView(core, _instance,
                    () =>
                    {
                        _instance.CloseView();
                        _instance = null;
                    });
            }
                else
                {
                    var url = new StringBuilder(core.Broker.Account.web);
                    url.Append("BinaryTrade.aspx");
                    _instance.AnnouncementURL = url.ToString() + core.Broker.FormatAnnouncementQueryString(announcementId);
                    _instance.Activated = true;
                }
            }
        }

        public AnnouncementDetailsViewModel(ICore core, int announcementId)
            : base(core, Int32.MaxValue)
        {
            var url = new StringBuilder(core.Broker.Account.web);
            url.Append("BinaryTrade.aspx");
            AnnouncementURL = url.ToString() + _core.Broker.FormatAnnouncementQueryString(announcementId);

            _closeTrigger = false;
            StartCountdown();
        }


        public string AnnouncementURL
        {
            get { return _announcementURL; }
            set
            {
                if (_announcementURL == value) return;
                _announcementURL = value;
                OnPropertyChanged("AnnouncementURL");
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        public bool CloseTrigger
        {
            get { return _closeTrigger; }
            set
            {
                _closeTrigger = value;
                OnPropertyChanged("CloseTrigger");
            }
        }

        protected override void CloseView()
        {
            lock (_processingLock)
            {
                CloseTrigger = true;
            }
        }
    }
}
