/*
 * Backs the first page of a wizard: it holds the button show and enable flags, header, subtitle,
 * icon and finish-page state as properties that raise change notifications, and it chooses which
 * page comes next. The ConvertFromMql flag switches NextPage between the convert page and the
 * property page passed to the constructor. When the flag is false, the property page comes next.
 * CodeType reads and writes through the WizardSettings object it is given, so any other holder of
 * that object sees the same value. Each hand-written setter returns early on an unchanged value,
 * so PropertyChanged fires only on a real change, with its name taken from Constants.
 */
using System;
using System.Windows.Media;
using System.Windows.Threading;
using AvalonWizard.Mvvm;
using GalaSoft.MvvmLight.Command;
using GALNOTIA.ViewModelInterfaces.WizardPages;
using NLog;

namespace GALNOTIA.ViewModels.Wizard
{

    /// <summary>
    /// Implements IStartPageViewModel and raises PropertyChanged itself instead of deriving from a
    /// base view model.
    /// </summary>
    public class StartPageViewModel : IStartPageViewModel
    {
        #region Initialization

        /// <summary>
        /// The convert and property view models are kept so NextPage can point at either one, and
        /// wizardSettings is kept for CodeType.
        /// </summary>
        public StartPageViewModel(
            Interfaces.UserCode.WizardSettings wizardSettings, 
            IConvertPageViewModel converte,
            IPropertyPageViewModel properties)
        {     
            _settings = wizardSettings;

            _convertVm = converte;

            _propertyVm = properties;
            
            // _convertFromMql already starts false, so this assignment returns early in the setter
            // and chooses no next page, which is why the next line sets NextPage explicitly.
            ConvertFromMql = false;

            // Default route: with no conversion, the property page follows the start page.
            NextPage = _propertyVm;

            // These values match the field initializers, so each setter returns early and no event
            // is raised during construction.
            AllowCancel = true;
            ShowCancel = true;
            AllowNext = true;
            ShowNext = true;
            ShowBack = true;
            AllowBack = true;

            Header = Constants.Constants.CustomIndicatorString;
        }

        #endregion

        #region Private properties

        /// <summary>
        /// Page used as NextPage while ConvertFromMql is true.
        /// </summary>
        private readonly IConvertPageViewModel _convertVm; 

        /// <summary>
        /// Page used as NextPage while ConvertFromMql is false, and also the initial NextPage.
        /// </summary>
        private readonly IPropertyPageViewModel _propertyVm;

        /// <summary>
        /// Holds CodeType, so this class keeps no CodeType field of its own.
        /// </summary>
        private readonly Interfaces.UserCode.WizardSettings _settings;

        #endregion
        
        #region IStartPageViewModel

        private bool _allowCancel = true;

        public bool AllowCancel
        {
            get { return _allowCancel; }
            set
            {
                // Skipping an equal value means a binding that writes back the current value
                // raises no PropertyChanged.
                if (_allowCancel.Equals(value))
                {
                    return;
                }
                _allowCancel = value;
                OnPropertyChanged(Constants.Constants.AllowCancelString);
            }
        }

        private bool _allowNext = true;

        public bool AllowNext
        {
            get { return _allowNext; }
            set
            {
                if (_allowNext.Equals(value))
                {
                    return;
                }
                _allowNext = value;
                OnPropertyChanged(Constants.Constants.AllowNextString);
            }
        }

        private bool _allowBack = true;

        public bool AllowBack
        {
            get { return _allowBack; }
            set
            {
                if (_allowBack.Equals(value))
                {
                    return;
                }
                _allowBack = value;
                OnPropertyChanged(Constants.Constants.AllowBackString);
            }
        }

        /// <summary>
        /// Not set in the constructor, so it keeps its initializer value of true.
        /// </summary>
        private bool _allowFinish = true;

        public bool AllowFinish
        {
            get { return _allowFinish; }
            set
            {
                if (_allowFinish.Equals(value))
                {
                    return;
                }
                _allowFinish = value;
                OnPropertyChanged(Constants.Constants.AllowFinishString);
            }
        }

        private bool _showCancel = true;

        public bool ShowCancel
        {
            get { return _showCancel; }
            set
            {
                if (_showCancel.Equals(value))
                {
                    return;
                }
                _showCancel = value;
                OnPropertyChanged(Constants.Constants.ShowCancelString);
            }
        }

        private bool _showNext = true;

        public bool ShowNext
        {
            get { return _showNext; }
            set
            {
                if (_showNext.Equals(value))
                {
                    return;
                }
                _showNext = value;
                OnPropertyChanged(Constants.Constants.ShowNextString);
            }
        }

        private bool _showBack = true;

        public bool ShowBack
        {
            get { return _showBack; }
            set
            {
                if (_showBack.Equals(value))
                {
                    return;
                }
                _showBack = value;
                OnPropertyChanged(Constants.Constants.ShowBackString);
            }
        }

        private object _nextPage;

        public object NextPage
        {
            get { return _nextPage; }
            set
            {
                // == on object compares references, so assigning the same page instance again
                // raises nothing.
                if (_nextPage == value)
                {
                    return;
                }
                _nextPage = value;
                OnPropertyChanged(Constants.Constants.NextPageString);
            }
        }

        private object _header;

        public object Header
        {
            get { return _header; }
            set
            {
                if (_header == value)
                {
                    return;
                }
                _header = value;
                OnPropertyChanged(Constants.Constants.Header);
            }
        }

        private string _subtitle;

        public string Subtitle
        {
            get { return _subtitle; }
            set
            {
                // String == compares contents, so an equal but distinct string counts as no
                // change.
                if (_subtitle == value)
                {
                    return;
                }
                _subtitle = value;
                OnPropertyChanged(Constants.Constants.Subtitle);
            }
        }

        private ImageSource _icon;

        public ImageSource Icon
        {
            get { return _icon; }
            set
            {
                // A reference check: a different ImageSource instance with the same content still
                // counts as a change.
                if (ReferenceEquals(_icon, value))
                {
                    return;
                }
                _icon = value;
                OnPropertyChanged(Constants.Constants.Icon);
            }
        }

        /// <summary>
        /// Starts false, unlike the button flags, which start true.
        /// </summary>
        private bool _IsFinishPage;

        public bool IsFinishPage
        {
            get { return _IsFinishPage; }
            set
            {
                if (_IsFinishPage.Equals(value))
                {
                    return;
                }
                _IsFinishPage = value;
                OnPropertyChanged(Constants.Constants.IsFinishPage);
            }
        }

        public System.Windows.Input.ICommand CommitCommand { get; private set; }
        public System.Windows.Input.ICommand RollbackCommand { get; private set; }
        public System.Windows.Input.ICommand InitializeCommand { get; private set; }
        
        #endregion
        
        #region IWizard
        private bool _convertFromMql;

        public bool ConvertFromMql
        {
            get { return _convertFromMql; }
            set
            {

                // For example, setting true while the flag is false sets NextPage to _convertVm
                // and raises ConvertFromMql and NextPage. Setting true again returns here and
                // changes nothing.
                if (value == _convertFromMql)
                {
                    return;
                }
                else
                {
                    _convertFromMql = value;

                    if (_convertFromMql)
                    {
                        NextPage = _convertVm;

                    }
                    else
                    {

                        NextPage = _propertyVm;
                    }
                    OnPropertyChanged(Constants.Constants.ConvertFromMql);
                    OnPropertyChanged(Constants.Constants.NextPageString);
                }
            }
        }

        public GALNOTIA.Interfaces.UserCode.CodeType CodeType
        {
            // Reads straight from the shared settings, so a change made on that object elsewhere
            // shows here without this class raising PropertyChanged.
            get { return _settings.CodeType; }
            set
            {
                if (value == _settings.CodeType)
                {
                    return;
                }
                else
                {
                    // Writes into the shared settings object, so every other holder of it sees the
                    // new CodeType.
                    _settings.CodeType = value;
                    OnPropertyChanged(Constants.Constants.CodeType);
                }
            }
        }

        #endregion IWizard
        
        #region INotifyPropertyChanged

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        [GALNOTIA.MVVM.Properties.NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the event is null, and the call does nothing.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
        
    }
}
