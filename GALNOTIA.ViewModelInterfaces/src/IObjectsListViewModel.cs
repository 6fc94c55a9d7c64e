/*
 * A generic list dialog for reference-type items, with a selected item and a delete command. Items
 * and DeleteCommand are settable here.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace GALNOTIA.ViewModelInterfaces
{
    public interface IObjectsListViewModel<T> : IDialogDecisionSupport where T:class
    {
        ObservableCollection<T> Items { get; set; }

        T SelectedItem { get; set; }

        ICommand DeleteCommand { get; set; }
    }
}
