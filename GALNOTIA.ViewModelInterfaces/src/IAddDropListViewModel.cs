/*
 * Declares a dialog that moves string key/value entries between an available list and a selected
 * list. It keeps one selected index per list and offers commands to confirm, cancel and move
 * entries.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace GALNOTIA.ViewModelInterfaces
{
    public interface IAddDropListViewModel : IDialogDecisionSupport
    {
        ObservableCollection<KeyValuePair<string, string>> AvailableList { get; set; }
        ObservableCollection<KeyValuePair<string, string>> SelectedList { get; set; }

        int SelectedAvailableIndex { get; set; }
        int SelectedSelectedIndex { get; set; }

        /// <summary>
        /// These repeat the OkCommand and CancelCommand of IDialogDecisionSupport with the same
        /// signatures, so one implementing property can serve both.
        /// </summary>
        ICommand OkCommand { get; }
        ICommand CancelCommand { get; }
        ICommand UpCommand { get; }
        ICommand LeftCommand { get; }
        ICommand RightCommand { get; }
        ICommand DownCommand { get; }
    }
}
