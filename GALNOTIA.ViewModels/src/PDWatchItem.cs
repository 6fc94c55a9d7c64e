/*
 * Holds the currently selected watch item view model and raises a WatchSelected change
 * notification on every assignment, even when the same value is set again.
 */
using GALNOTIA.MVVM;
using GALNOTIA.ViewModelInterfaces;
using GALNOTIA.Interfaces.UserCode;

namespace GALNOTIA.ViewModels
{
    public class PDWatchItem : ViewModelBase
    {
        IWatchItemViewModel _watchSelected;

        public IWatchItemViewModel WatchSelected
        {
            get => _watchSelected;
            set
            {
                _watchSelected = value;
                OnPropertyChanged("WatchSelected");
            }
        }
    }
}
