/*
 * Holds the state and rules behind a wizard page where the user names a piece of user code,
 * describes it and loads its C# source, and decides whether the wizard may finish. Name,
 * Description and SourceCode are not stored here; they are read from and written to the Settings
 * object of the WizardSettings passed in. Every property setter that changes a value calls
 * OnPropertyChanged, which reruns Validate (except for NameError) before raising PropertyChanged.
 * Validate checks the name against names that CodeManager already holds for the current CodeType,
 * then sets NameError and AllowFinish. OpenSourceFile fills Name, the path and the source from a
 * file the user picks.
 */
#region using directives

using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using GalaSoft.MvvmLight.Command;
using GALNOTIA.MVVM.Properties;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.ViewModelInterfaces.WizardPages;
using Microsoft.Win32;

#endregion

namespace GALNOTIA.ViewModels.Wizard
{
    /// <summary>
    /// ViewModel for Indicator ConvertWizard
    /// </summary>
    public class ConvertPageViewModel : IConvertPageViewModel
    {
        #region Fields

        /// <summary>
        /// Supplies the CodeManager lists that Validate searches for names already in use.
        /// </summary>
        private readonly ICore _core;
        /// <summary>
        /// Provides the CodeType that Validate switches on and the Settings object that backs Name,
        /// Description and SourceCode.
        /// </summary>
        private readonly WizardSettings _wizardSettings;
        private bool _allowBack = true;
        private bool _allowCancel = true;
        private bool _allowFinish;
        private bool _allowNext = true;
        private object _header;
        private ImageSource _icon;
        private bool _isFinishPage;
        private string _nameError;
        private object _nextPage;
        /// <summary>
        /// Backing delegate for the PropertyChanged event; OnPropertyChanged reads it to notify
        /// handlers.
        /// </summary>
        private PropertyChangedEventHandler _propertyChanged;
        private bool _showBack = true;
        private bool _showCancel = true;
        private bool _showNext = true;
        /// <summary>
        /// Set only by OpenSourceFile; unlike SourceCode, it is kept in this view model rather than
        /// in the settings.
        /// </summary>
        private string _sourceCodeFilePath;
        private string _subtitle;
        #endregion

        #region ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="ConvertPageViewModel"/> class.
        /// </summary>
        public ConvertPageViewModel(WizardSettings wizardSettings, ICore core)
        {
            // Both fields must be assigned first, because the setters below that change a value
            // call OnPropertyChanged, and that runs Validate, which reads them.
            _core = core;
            _wizardSettings = wizardSettings;
            // AllowCancel, ShowCancel, ShowNext, ShowBack and AllowBack already hold true, so
            // their setters return early and raise nothing; Header and IsFinishPage do change, and
            // each of them runs Validate.
            AllowCancel = true;
            ShowCancel = true;
            ShowNext = true;
            ShowBack = true;
            AllowBack = true;
            Header = "General";
            IsFinishPage = true;
            OpenSourceFileCommand = new RelayCommand(OpenSourceFile);
        }
        #endregion

        #region ICommand Binding Struct and Properties

        /// <summary>
        /// Since the type is object, == compares references, so assigning an equal but distinct
        /// object still raises a change.
        /// </summary>
        public object Header
        {
            get { return _header; }
            set
            {
                if (_header == value) return;
                _header = value;
                OnPropertyChanged("Header");
            }
        }

        public string Subtitle
        {
            get { return _subtitle; }
            set
            {
                if (_subtitle == value) return;
                _subtitle = value;
                OnPropertyChanged("Subtitle");
            }
        }

        public ImageSource Icon
        {
            get { return _icon; }
            set
            {
                if(_icon == value) return;
                _icon = value;
                OnPropertyChanged("Icon");
            }
        }

        public bool IsFinishPage
        {
            get { return _isFinishPage; }
            set
            {
                if (_isFinishPage.Equals(value)) return;
                _isFinishPage = value;
                OnPropertyChanged("IsFinishPage");
            }
        }

        public bool AllowCancel
        {
            get { return _allowCancel; }
            set
            {
                if (_allowCancel.Equals(value)) return;
                _allowCancel = value;
                OnPropertyChanged("AllowCancel");
            }
        }

        public bool AllowNext
        {
            get { return _allowNext; }
            set
            {
                if (_allowNext.Equals(value)) return;
                _allowNext = value;
                OnPropertyChanged("AllowNext");
            }
        }

        public bool AllowBack
        {
            get { return _allowBack; }
            set
            {
                if (_allowBack.Equals(value)) return;
                _allowBack = value;
                OnPropertyChanged("AllowBack");
            }
        }

        public bool AllowFinish
        {
            get { return _allowFinish; }
            set
            {
                if (_allowFinish.Equals(value)) return;
                _allowFinish = value;
                OnPropertyChanged("AllowFinish");
            }
        }

        public bool ShowCancel
        {
            get { return _showCancel; }
            set
            {
                if (_showCancel.Equals(value)) return;
                _showCancel = value;
                OnPropertyChanged("ShowCancel");
            }
        }

        public bool ShowNext
        {
            get { return _showNext; }
            set
            {
                if (_showNext.Equals(value)) return;
                _showNext = value;
                OnPropertyChanged("ShowNext");
            }
        }

        public bool ShowBack
        {
            get { return _showBack; }
            set
            {
                if (_showBack.Equals(value)) return;
                _showBack = value;
                OnPropertyChanged("ShowBack");
            }
        }

        public object NextPage
        {
            get { return _nextPage; }
            set
            {
                if (_nextPage == value) return;
                _nextPage = value;
                OnPropertyChanged("NextPage");
            }
        }

        public ICommand CommitCommand { get; private set; }

        public ICommand RollbackCommand { get; private set; }

        public ICommand InitializeCommand { get; private set; }

        #endregion

        #region IIndicatorSettingsPageViewModel

        /// <summary>
        /// Has no local field: it reads and writes Settings.Name directly, and each change triggers
        /// a new validation through OnPropertyChanged.
        /// </summary>
        public string Name
        {
            get { return _wizardSettings.Settings.Name; }
            set
            {
                if (value == _wizardSettings.Settings.Name) return;
                _wizardSettings.Settings.Name = value;
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Written by Validate; an empty string means the name passed every check.
        /// </summary>
        public string NameError
        {
            get { return _nameError; }
            set
            {
                if (value == _nameError) return;
                _nameError = value;
                OnPropertyChanged("NameError");
            }
        }

        public string Description
        {
            get { return _wizardSettings.Settings.Description; }
            set
            {
                if (value == _wizardSettings.Settings.Description) return;
                _wizardSettings.Settings.Description = value;
                OnPropertyChanged("Description");
            }
        }

        /// <summary>
        /// Maps to Settings.Body, whose length Validate uses to decide AllowFinish.
        /// </summary>
        public string SourceCode
        {
            get { return _wizardSettings.Settings.Body; }
            set
            {
                if (value == _wizardSettings.Settings.Body) return;
                _wizardSettings.Settings.Body = value;
                OnPropertyChanged("SourceCode");
            }
        }

        public string SourceCodeFilePath
        {
            get { return _sourceCodeFilePath; }
            set
            {
                if(value == _sourceCodeFilePath) return;
                _sourceCodeFilePath = value;
                OnPropertyChanged("SourceCodeFilePath");
            }
        }

        public ICommand OpenSourceFileCommand { get; set; }


        #endregion

        #region Events

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            // Explicit accessors keep the combined handler list in _propertyChanged instead of a
            // field-like event.
            add { _propertyChanged = (PropertyChangedEventHandler) System.Delegate.Combine(_propertyChanged, value); }
            remove { _propertyChanged = (PropertyChangedEventHandler) System.Delegate.Remove(_propertyChanged, value); }
        }

        #endregion

        #region ⚑ ICommand Realization
        /// <summary>
        /// Runs through OpenSourceFileCommand, which the constructor creates.
        /// </summary>
        private void OpenSourceFile()
        {
            var fileDialog = new OpenFileDialog
            {
                InitialDirectory = @"D:\Dev\ComponentTrader",
                Filter = "C# File (*.cs)|*.cs",
                RestoreDirectory = true
            };

            var result = fileDialog.ShowDialog();
            // ShowDialog returns a nullable bool; only true, meaning the user confirmed a file,
            // goes on, while false or null leave everything unchanged.
            if (result.HasValue && result.Value)
            {
                if (System.IO.File.Exists(fileDialog.FileName))
                {
                    // The name comes from the file name, so "MyIndicator.cs" gives "MyIndicator".
                    // Each of these three setters reruns Validate, and because SourceCode is set
                    // last, the final AllowFinish reflects both the new name and the loaded text.
                    Name = System.IO.Path.GetFileNameWithoutExtension(fileDialog.FileName);
                    SourceCodeFilePath = fileDialog.FileName;
                    SourceCode = System.IO.File.ReadAllText(fileDialog.FileName);
                }
            }
        }
        #endregion

        #region ⚑ IWizardPageViewModel Method Realization
 
        /// <summary>
        /// Recomputes NameError and AllowFinish from the current Name, CodeType and SourceCode;
        /// OnPropertyChanged calls it after every change except to NameError.
        /// </summary>
        private void Validate()
        {
            if (string.IsNullOrEmpty(Name))
                NameError = Resources.EXPERTADVISOR_NAMEREQUIRED;
            else
            {
                // Collects every name that CodeManager already holds for the current code type.
                var usedNames = new List<string>();

                //get names already in use for this code type
                switch (_wizardSettings.CodeType)
                {
                    // Indicators are checked against both the custom and the built-in list; a
                    // CodeType not handled here leaves the list empty, so the duplicate check
                    // cannot fail.
                    case CodeType.Indicator:
                        usedNames.AddRange(_core.CodeManager.CustomIndicators.Select(c => c.Name));
                        usedNames.AddRange(_core.CodeManager.Indicators.Select(c => c.Name));
                        break;
                    case CodeType.ExpertAdvisor:
                        usedNames.AddRange(_core.CodeManager.ExpertAdvisers.Select(c => c.Name));
                        break;
                    case CodeType.Script:
                        usedNames.AddRange(_core.CodeManager.Scripts.Select(c => c.Name));
                        break;
                }

                // List.Contains uses default string equality, which is case-sensitive, so "Macd"
                // does not clash with "MACD". The {0} placeholder is filled with the CodeType
                // value.
                NameError = usedNames.Contains(Name)
                    ? string.Format(Resources.EXPERTADVISOR_NAMEEXISTS, _wizardSettings.CodeType)
                    : string.Empty;

                // Later checks overwrite earlier ones, so the length message takes precedence over
                // the identifier message, which takes precedence over the duplicate message. For
                // example, "1a" first gets the identifier error, and the length check then
                // replaces it.
                if (!CodeGenerator.IsValidLanguageIndependentIdentifier(Name))
                {
                    NameError = Resources.EXPERTADVISOR_NAMEVALIDATIONERROR;
                }

                if (Name.Length < 3)
                {
                    NameError = Resources.INDICATOR_NAMECANNOTHAVELESSTHANTHREECHARACTERS;
                }
            }

            // Finishing needs an empty NameError and source longer than 20 characters, so 20
            // characters gives false and 21 gives true. When NameError is set, && short-circuits
            // and SourceCode is not read.
            AllowFinish = string.IsNullOrEmpty(NameError) && SourceCode.Length > 20;
          
        }

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Skipping NameError means Validate setting it does not start validation again. A
            // change to AllowFinish does rerun Validate once, but that run computes the same
            // value, so the setter returns early and the recursion stops.
            if (!propertyName.Equals("NameError"))
            {
                Validate();
            }

            // Copying the delegate to a local keeps the null check and the call on the same
            // instance.
            var handler = _propertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        /// <summary>
        /// Texts of the name check.
        /// </summary>
        private static class Resources
        {
            /// <summary>
            /// Because this nested class is found before types imported by using directives,
            /// Validate uses these constants.
            /// </summary>
            public const string EXPERTADVISOR_NAMEREQUIRED = "EXPERTADVISOR_NAMEREQUIRED";
            public const string EXPERTADVISOR_NAMEEXISTS = "EXPERTADVISOR_NAMEEXISTS {0}";
            public const string EXPERTADVISOR_NAMEVALIDATIONERROR = "EXPERTADVISOR_NAMEVALIDATIONERROR";
            public const string INDICATOR_NAMECANNOTHAVELESSTHANTHREECHARACTERS = "INDICATOR_NAMECANNOTHAVELESSTHANTHREECHARACTERS";
        }
    }
}
