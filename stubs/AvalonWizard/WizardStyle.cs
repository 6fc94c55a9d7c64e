// Stand-in for AvalonWizard's WizardStyle (namespace AvalonWizard): the look a wizard view model
// selects for its wizard. The stand-in draws no wizard, so no style is named.
namespace AvalonWizard
{
    public enum WizardStyle
    {
    }
}
