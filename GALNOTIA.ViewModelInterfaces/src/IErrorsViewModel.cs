/*
 * Describes a layout panel listing System.CodeDom CompilerError items. SelectedError is typed as
 * object, and ErrorSelect is a separate command.
 */
using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace GALNOTIA.ViewModelInterfaces
{
    public interface IErrorsViewModel : ILayoutElementViewModel
    {
        ICommand ErrorSelect { get; }
        object SelectedError { get; set; }
        ObservableCollection<CompilerError> Errors { get; }
    }
}
