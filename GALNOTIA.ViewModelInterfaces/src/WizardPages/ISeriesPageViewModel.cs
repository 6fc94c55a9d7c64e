/*
 * Wizard page contract with change notification for editing a collection of WizardSeries. It
 * offers allowed series types, MqlDashStyle styles and arrow characters as choices, tracks the
 * selected series, and has add and remove commands.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using AvalonWizard.Mvvm;
using GALNOTIA.Interfaces.UserCode;

namespace GALNOTIA.ViewModelInterfaces.WizardPages {
	public interface ISeriesPageViewModel : IWizardPageViewModel, INotifyPropertyChanged {
		ObservableCollection<SeriesType> AllowedSeriesTypes { get; set; }
		ObservableCollection<MqlDashStyle> AllowedSeriesStyles { get; set; }
		ObservableCollection<char> AllowedArrows { get; set; }
		WizardSeries SelectedSeries { get; set; }
		ObservableCollection<WizardSeries> Series { get; set; }
		/// <summary>
		/// Besides the series list, the page holds a separate-window flag and integer Min and Max
		/// values, each paired with a UseMin or UseMax flag.
		/// </summary>
		bool InSeparateWindow { get; set; }
		bool UseMin { get; set; }
		bool UseMax { get; set; }
		int Min { get; set; }
		int Max { get; set; }

		ICommand AddSeriesCommand { get; set; }
		ICommand RemoveSeriesCommand { get; set; }
	}
}
