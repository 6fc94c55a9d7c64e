/*
 * Describes a layout panel that holds announcement item view models in an observable list, plus a
 * RowDoubleClickCommand.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace GALNOTIA.ViewModelInterfaces
{
    public interface IAnnouncementViewModel : ILayoutElementViewModel
    {
        ObservableCollection<IAnnouncementItemViewModel> Messages { get; }
        ICommand RowDoubleClickCommand { get; }
    }
}
