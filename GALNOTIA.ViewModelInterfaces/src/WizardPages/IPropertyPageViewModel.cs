/*
 * Wizard page contract with change notification for editing a collection of WizardProperty items.
 * It holds the collection, the allowed type names as strings, the selected item, a name with its
 * error text, description, author and link, and commands to add and remove properties, all
 * settable.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using AvalonWizard.Mvvm;
using GALNOTIA.Interfaces.UserCode;

namespace GALNOTIA.ViewModelInterfaces.WizardPages
{
    public interface IPropertyPageViewModel:IWizardPageViewModel,INotifyPropertyChanged
    {
        ObservableCollection<WizardProperty> Properties { get; set; }
        ObservableCollection<string> AllowedTypes { get; set; }
        WizardProperty SelectedProperty { get; set; }

        string Name { get; set; }
        string NameError { get; set; }
        string Description { get; set; }
        string Author { get; set; }
        string Link { get; set; }

        ICommand AddPropertyCommand { get; set; }
        ICommand RemovePropertyCommand { get; set; }
    }
}
