/*
 * Start page contract with change notification, holding the chosen CodeType and a ConvertFromMql
 * flag.
 */
using System.ComponentModel;
using AvalonWizard.Mvvm;
using GALNOTIA.Interfaces.UserCode;

namespace GALNOTIA.ViewModelInterfaces.WizardPages {
	public interface IStartPageViewModel : IWizardPageViewModel, INotifyPropertyChanged {
		bool ConvertFromMql { get; set; }
		CodeType CodeType { get; set; }
	}
}
