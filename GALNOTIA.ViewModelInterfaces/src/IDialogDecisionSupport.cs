/*
 * Adds OK and Cancel commands to IDialogSupport, for dialogs that need a confirm-or-dismiss
 * choice.
 */
using System.Windows.Input;

namespace GALNOTIA.ViewModelInterfaces
{
    public interface IDialogDecisionSupport: IDialogSupport
    {
        ICommand OkCommand { get; }
        ICommand CancelCommand { get; }
    }
}
