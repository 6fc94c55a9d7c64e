/*
 * Describes a global variables dialog that adds AddNew and Remove commands to OK and Cancel.
 */
using System.Windows.Input;

namespace GALNOTIA.ViewModelInterfaces
{
    public interface IEditGlobalVariablesViewModel : IDialogDecisionSupport
    {
        ICommand AddNew { get; }
        ICommand Remove { get; }
    }
}
