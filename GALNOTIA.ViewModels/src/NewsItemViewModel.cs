/*
 * Holds one news entry for display: its numeric id, its time stamp and its text. Each setter
 * ignores an unchanged value and otherwise raises a change notification under the property's name,
 * so bound views refresh only on real changes.
 */
using System;
using GALNOTIA.ViewModelInterfaces;
using GALNOTIA.MVVM;

namespace GALNOTIA.ViewModels
{
    public class NewsItemViewModel : ViewModelBase, INewsItemViewModel
    {
        #region Properties
        private int _newsID;
        /// <summary>
        /// NewsViewModel uses this id to find the highest id already listed, and passes it on to
        /// open the details when a row is double-clicked.
        /// </summary>
        public int NewsID
        {
            get { return _newsID; }
            set
            {
                if (value == _newsID)
                    return;
                _newsID = value;
                OnPropertyChanged("NewsID");
            }
        }

        private DateTime _time;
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



        #endregion
    }
}
