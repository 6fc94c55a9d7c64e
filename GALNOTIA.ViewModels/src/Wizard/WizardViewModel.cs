/*
 * Builds a wizard by creating one WizardSettings that holds the requested code type and passing
 * that same instance to the series, convert, property and start page view models. It exposes the
 * pages in the order start, convert, properties, series. The start page receives the convert and
 * property pages so its ConvertFromMql flag can choose which of them follows it. Settings exposes
 * the code settings held inside the shared object.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using AvalonWizard;
using AvalonWizard.Mvvm;
using GalaSoft.MvvmLight.Command;
using GALNOTIA.ViewModelInterfaces.WizardPages;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.MVVM;

namespace GALNOTIA.ViewModels.Wizard
{

    public class WizardViewModel : ViewModelBase
    {
        #region Initialization

        public WizardViewModel(GALNOTIA.Interfaces.UserCode.ICore c, CodeType type)
        {
            // One controller per wizard, exposed read-only through WizardController.
            _wizardController = new WizardController();
            // All pages share this single settings instance, so a CodeType change made on one page
            // is visible to the others.
            _settings = new Interfaces.UserCode.WizardSettings()
                            {
                                CodeType = type
                            };

            // The series page gets only the settings, while the core object c goes to the convert
            // and property pages.
            var series = new SeriesPageViewModel(_settings);

            var mqlConvert = new ConvertPageViewModel(_settings, c);

            var properties = new PropertyPageViewModel(_settings, c);

            // Built last because it needs references to the two pages it can route to.
            var startPage = new StartPageViewModel(_settings,mqlConvert,properties);

            // The start page comes first in this list, followed by the two pages it can route to
            // and then the series page.
            Pages = new ObservableCollection<IWizardPageViewModel>
                    {
                        startPage,
                        mqlConvert,
                        properties,
                        series
                    };

            this.FinishedCommand = new RelayCommand(this.Finished);
        }

        #endregion

        #region Private properties

        private readonly IWizardController _wizardController;

        private readonly GALNOTIA.Interfaces.UserCode.WizardSettings _settings;
        
        #endregion

        #region IWizardViewModel
        public ICodeSettings Settings
        {
            get
            {
                // Returns null instead of throwing when there is no settings object.
                if (_settings == null)
                {
                    return null;
                }
                return _settings.Settings;
            }

        }
        public ObservableCollection<IWizardPageViewModel> Pages { get; private set; }

        private WizardStyle _selectedStyle;

        public WizardStyle SelectedStyle
        {
            get { return _selectedStyle; }
            set
            {
                if (this._selectedStyle == value) return;
                this._selectedStyle = value;
                // The event carries the property name "SelectedStyle", so bindings to
                // SelectedStyle get this notification.
                this.OnPropertyChanged("SelectedStyle");
            }
        }

        public IWizardController WizardController
        {
            get { return _wizardController; }
        }

        public ICommand FinishedCommand { get; set; }         

        #endregion

        #region Methods

        private void Finished()
        { 
            
        }

        #endregion
    }
}
