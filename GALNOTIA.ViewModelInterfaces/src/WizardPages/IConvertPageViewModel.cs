/*
 * Wizard page contract with change notification: a name and its error text, a description, source
 * code and its file path, and a settable open-file command.
 */
using System.ComponentModel;
using System.Windows.Input;
using AvalonWizard.Mvvm;

namespace GALNOTIA.ViewModelInterfaces.WizardPages {
	public interface IConvertPageViewModel : IWizardPageViewModel, INotifyPropertyChanged {
		string Name { get; set; }
		string NameError { get; set; }
		string Description { get; set; }

		string SourceCode { get; set; }
		string SourceCodeFilePath { get; set; }
		ICommand OpenSourceFileCommand { get; set; }
	}
}
