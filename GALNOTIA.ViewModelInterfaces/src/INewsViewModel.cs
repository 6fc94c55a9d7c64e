/*
 * Describes the news panel: news item view models in an observable list and a
 * NewsRowDoubleClickCommand.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace GALNOTIA.ViewModelInterfaces
{
    public interface INewsViewModel : ILayoutElementViewModel
    {
        ObservableCollection<INewsItemViewModel> Messages { get; }

        ICommand NewsRowDoubleClickCommand { get; }
    }
}
