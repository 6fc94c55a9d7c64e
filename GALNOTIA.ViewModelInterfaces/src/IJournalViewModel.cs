/*
 * Describes the journal panel: an observable list of log message view models and a
 * ClearAllCommand.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace GALNOTIA.ViewModelInterfaces
{
    public interface IJournalViewModel : ILayoutElementViewModel
    {
        ObservableCollection<ILogMessageViewModel> Messages { get; }
        ICommand ClearAllCommand { get; }
    }
}
