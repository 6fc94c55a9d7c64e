/*
 * Describes an alert list: a read-only collection of AlertItem entries with a ClearAll command.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GALNOTIA.Common.Classes;

namespace GALNOTIA.ViewModelInterfaces
{
    public interface IAlertViewModel
    {
        ICommand ClearAll { get; }
        ObservableCollection<AlertItem> Items { get; }
    }
}
