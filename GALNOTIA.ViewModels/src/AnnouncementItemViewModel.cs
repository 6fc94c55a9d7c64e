/*
 * A bindable row for one announcement: its id, time and message, each raising a change
 * notification only when the assigned value differs from the stored one. Strings compare by value
 * and DateTime by ticks, so reassigning an equal message or time fires nothing.
 */
using System;
using GALNOTIA.Common;
using GALNOTIA.Interfaces;
using GALNOTIA.Interfaces.UserCode;

using GALNOTIA.ViewModelInterfaces;

namespace GALNOTIA.ViewModels
{
    public class AnnouncementItemViewModel : MVVM.ViewModelBase, IAnnouncementItemViewModel
    {
        int _announcementId;
        string _message;
        DateTime _time;

        /// <summary>
        /// An id of zero equals the default, so assigning zero to a new item raises no
        /// notification.
        /// </summary>
        public int AnnouncementID
        {
            get { return _announcementId; }
            set
            {
                if (value == _announcementId)
                    return;

                _announcementId = value;
                OnPropertyChanged("AnnouncementID");
            }
        }

        public DateTime Time
        {
            get { return _time; }
            set
            {
                if (value == _time)
                    return;

                _time = value;
                OnPropertyChanged("Time");
            }
        }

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
    }
}
