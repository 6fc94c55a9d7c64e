/*
 * The base dialog contract. DialogResult is a nullable bool, so it has three states: true, false
 * and null.
 */
namespace GALNOTIA.ViewModelInterfaces
{
    public interface IDialogSupport
    {
        bool? DialogResult { get; set; }
    }
}
