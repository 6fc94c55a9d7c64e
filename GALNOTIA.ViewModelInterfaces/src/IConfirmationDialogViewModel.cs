/*
 * Describes a confirmation dialog with a settable title and message plus OK and Cancel commands.
 */
namespace GALNOTIA.ViewModelInterfaces
{
    public interface IConfirmationDialogViewModel : IDialogDecisionSupport
    {
        string Title { set; get; }
        string Message { set; get; }
    }
}
