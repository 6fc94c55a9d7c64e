// Stand-in for AvalonWizard's MVVM part (namespace AvalonWizard.Mvvm): the page contract that the
// code wizard's pages implement (what the wizard reads to show a page and its Back/Next/Finish/
// Cancel buttons, and where Next leads) and the controller a wizard view model hands to its view.
using System.Windows.Input;
using System.Windows.Media;

namespace AvalonWizard.Mvvm
{
    public interface IWizardPageViewModel
    {
        object Header { get; }
        string Subtitle { get; }
        ImageSource Icon { get; }
        bool IsFinishPage { get; }
        bool AllowCancel { get; }
        bool AllowNext { get; }
        bool AllowBack { get; }
        bool AllowFinish { get; }
        bool ShowCancel { get; }
        bool ShowNext { get; }
        bool ShowBack { get; }
        object NextPage { get; }
        ICommand CommitCommand { get; }
        ICommand RollbackCommand { get; }
        ICommand InitializeCommand { get; }
    }

    public interface IWizardController
    {
    }

    public class WizardController : IWizardController
    {
    }
}
