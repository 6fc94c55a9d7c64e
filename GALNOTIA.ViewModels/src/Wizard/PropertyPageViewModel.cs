/*
 * Backs the wizard page where a user names a new code item, fills its description, author and
 * link, and edits its list of typed parameters, writing each edit straight into the shared
 * WizardSettings. The constructor wraps each stored Property in an editable WizardProperty row and
 * records the pairing in _list. After that, PropertyPropertyChanged copies row edits back, and
 * PropertiesCollectionChanged mirrors rows added or removed through the collection into the
 * settings. Most edits end in ValidateSettings, which sets NameError and derives AllowNext, and
 * also AllowFinish when this is the finish page. The page counts as the finish page unless the
 * code type is Indicator.
 */
using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Windows.Input;
using System.Windows.Media;
using AvalonWizard.Mvvm;
using GalaSoft.MvvmLight.CommandWpf;
using GALNOTIA.ViewModelInterfaces.WizardPages;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.MVVM.Properties;

namespace GALNOTIA.ViewModels.Wizard
{
    public class PropertyPageViewModel : IPropertyPageViewModel
    {
        /// <summary>
        /// Read only to get the lists of existing indicators, expert advisers and scripts whose
        /// names a new item must not reuse.
        /// </summary>
        private readonly ICore _c;
        /// <summary>
        /// Shared wizard state. Name, Description, Author, Link and the property list are read and
        /// written here directly rather than held in local copies, so each edit takes effect at
        /// once.
        /// </summary>
        private readonly WizardSettings _w;

        /// <summary>
        /// Pairs each editable row with the Property it mirrors in _w.Settings.Properties. A row
        /// missing from this map is never written back.
        /// </summary>
        private readonly Dictionary<WizardProperty, Property> _list = new Dictionary<WizardProperty, Property>();

        private bool _allowBack = true;
        private bool _allowFinish = true;
        private bool _allowCancel = true;
        private bool _allowNext = true;
        private object _header;
        private bool _isFinishPage;
        private bool _showCancel = true;
        private bool _showNext = true;
        private object _next;
        private bool _showBack = true;
        private string _nameError;
        private string _subtitle;
        private ImageSource _icon;

        public PropertyPageViewModel(WizardSettings wizardSettings, ICore c)
        {
            _c = c;
            _w = wizardSettings; 

            AllowCancel = true;
            ShowCancel = true;
            AllowNext = true;
            ShowNext = true;
            ShowBack = true;
            AllowBack = true;
            Header = Languages.Localization.Wizard_HeaderProperties;

            // Конвертация
            Properties = new ObservableCollection<WizardProperty>();

            // Rows for the stored properties are built before the CollectionChanged handler is
            // attached further down. Attaching it earlier would create a second Property per row
            // and make the handler's _list.Add throw on the repeated key.
            foreach (Property p in _w.Settings.Properties)
            {
                var item = new WizardProperty
                    {
                        Description = p.Description,
                        Name = p.Name,
                        PropertyType = p.Type,
                        Value = p.Value
                    };

                item.PropertyChanged += PropertyPropertyChanged;
                _list.Add(item, p);
                Properties.Add(item);
            }

            // Type names offered for a property. New rows start as Int.
            AllowedTypes = new ObservableCollection<string>(new[]
                {PropertyTypes.Int,
                    PropertyTypes.Bool,
                    PropertyTypes.Double,
                    PropertyTypes.PriceSeries,
                    PropertyTypes.PriceSeriesArray,
                    PropertyTypes.String});

            IsFinishPage = _w.CodeType != CodeType.Indicator;
            // Recomputed on every change notification from the settings, whatever property
            // changed, so switching the code type to or from Indicator updates the page at once.
            _w.PropertyChanged += (sender, args) => IsFinishPage = _w.CodeType != CodeType.Indicator;

            Properties.CollectionChanged += PropertiesCollectionChanged;

            // Picks the lowest free numbered name. With rows named P1 and P3, where P is the
            // localized prefix, the loop tests P1 (taken), then P2 (free), and stops at i = 2.
            AddPropertyCommand = new RelayCommand(() =>
                {
                    // Подбираем свободное имя
                    int i = 1;
                    while (Properties.ToList().Any(p => p.Name.Equals(Languages.Localization.Wizard_Property + i)))
                        i++;

                    var item = new WizardProperty
                        {
                            PropertyType = PropertyTypes.Int,
                            Name = Languages.Localization.Wizard_Property + i,
                            Value = "0"
                        };

                    // Hooked before Add so that edits are copied back once
                    // PropertiesCollectionChanged has paired the row with its new Property.
                    item.PropertyChanged += PropertyPropertyChanged;

                    // Raises CollectionChanged, whose handler creates the matching Property and
                    // appends it to the settings.
                    Properties.Add(item);
                });

            // Enabled only while a row is selected.
            RemovePropertyCommand = new RelayCommand(RemoveProperty, () => SelectedProperty != null);

            // Sets the initial NameError and button state before any edit.
            ValidateSettings();
        }

        /// <summary>
        /// Like the other bindable properties here, raises PropertyChanged only when the value
        /// differs. For the object-typed Header and NextPage the comparison is by reference.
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
                if (_subtitle == value)
                    return;

                _subtitle = value;
                OnPropertyChanged("Subtitle");
            }
        }

        public ImageSource Icon
        {
            get { return _icon; }
            set
            {
                if (_icon == value)
                    return;

                _icon = value;
                OnPropertyChanged("Icon");
            }
        }

        /// <summary>
        /// True unless the code type is Indicator. While it is true, ValidateSettings keeps
        /// AllowFinish equal to AllowNext.
        /// </summary>
        public bool IsFinishPage
        {
            get { return _isFinishPage; }
            set
            {
                if (_isFinishPage.Equals(value))
                    return;

                _isFinishPage = value;
                OnPropertyChanged("IsFinishPage");
            }
        }

        public bool AllowCancel
        {
            get { return _allowCancel; }
            set
            {
                if (!_allowCancel.Equals(value))
                {
                    _allowCancel = value;
                    OnPropertyChanged("AllowCancel");
                }
            }
        }

        public bool AllowNext
        {
            get { return _allowNext; }
            set
            {
                if (!_allowNext.Equals(value))
                {
                    _allowNext = value;
                    OnPropertyChanged("AllowNext");
                }
            }
        }

        public bool AllowBack
        {
            get { return _allowBack; }
            set
            {
                if (!_allowBack.Equals(value))
                {
                    _allowBack = value;
                    OnPropertyChanged("AllowBack");
                }
            }
        }

        public bool AllowFinish
        {
            get { return _allowFinish; }
            set
            {
                if (!_allowFinish.Equals(value))
                {
                    _allowFinish = value;
                    OnPropertyChanged("AllowFinish");
                }
            }
        }

        public bool ShowCancel
        {
            get { return _showCancel; }
            set
            {
                if (!_showCancel.Equals(value))
                {
                    _showCancel = value;
                    OnPropertyChanged("ShowCancel");
                }
            }
        }

        public bool ShowNext
        {
            get { return _showNext; }
            set
            {
                if (!_showNext.Equals(value))
                {
                    _showNext = value;
                    OnPropertyChanged("ShowNext");
                }
            }
        }

        public bool ShowBack
        {
            get { return _showBack; }
            set
            {
                if (!_showBack.Equals(value))
                {
                    _showBack = value;
                    OnPropertyChanged("ShowBack");
                }
            }
        }

        public object NextPage
        {
            get { return _next; }
            set
            {
                if (_next == value)
                    return;

                _next = value;
                OnPropertyChanged("NextPage");
            }
        }

        public ICommand CommitCommand { get; private set; }

        public ICommand RollbackCommand { get; private set; }

        public ICommand InitializeCommand { get; private set; }

        public ObservableCollection<WizardProperty> Properties { get; set; }

        public ObservableCollection<string> AllowedTypes { get; set; }

        public WizardProperty SelectedProperty { get; set; }
        
        /// <summary>
        /// Имя индикатора
        /// </summary>
        public string Name
        {
            // Reads straight from the settings, so it shows whatever the shared settings object
            // currently holds.
            get { return _w.Settings.Name; }
            set
            {
                // Each accepted change revalidates, because the name decides NameError and with it
                // AllowNext.
                if (value == _w.Settings.Name)
                    return;

                _w.Settings.Name = value;
                OnPropertyChanged("Name");
                ValidateSettings();
            }
        }

        public string Description
        {
            get { return _w.Settings.Description; }
            set
            {
                if (value == _w.Settings.Description)
                    return;

                _w.Settings.Description = value;
                OnPropertyChanged("Description");
                ValidateSettings();
            }
        }

        public string Author
        {
            get
            {
                // Reading creates an empty Author entry when none exists, so the getter itself can
                // add to DefaultProperties.
                if (!_w.Settings.DefaultProperties.Any(c => c.Name.Equals(DefaultPropertyNames.Author)))
                    _w.Settings.DefaultProperties.Add(new DefaultProperty(DefaultPropertyNames.Author, string.Empty));

                return _w.Settings.DefaultProperties.First(c => c.Name.Equals(DefaultPropertyNames.Author)).Value;
            }
            set
            {
                if (!_w.Settings.DefaultProperties.Any(c => c.Name.Equals(DefaultPropertyNames.Author)))
                    _w.Settings.DefaultProperties.Add(new DefaultProperty(DefaultPropertyNames.Author, string.Empty));

                DefaultProperty p = _w.Settings.DefaultProperties.First(c => c.Name.Equals(DefaultPropertyNames.Author));

                // The value is trimmed before comparing and storing, so setting " x " over a
                // stored "x" changes nothing and raises no event. A null value throws at Trim.
                if (value.Trim() == p.Value)
                    return;

                p.Value = value.Trim();
                OnPropertyChanged("Author");
                ValidateSettings();
            }
        }

        public string Link
        {
            get
            {
                // Same lazy creation and trimming rules as Author, applied to the Link entry.
                if (!_w.Settings.DefaultProperties.Any(c => c.Name.Equals(DefaultPropertyNames.Link)))
                    _w.Settings.DefaultProperties.Add(new DefaultProperty(DefaultPropertyNames.Link, string.Empty));

                return _w.Settings.DefaultProperties.First(c => c.Name.Equals(DefaultPropertyNames.Link)).Value;
            }
            set
            {
                if (!_w.Settings.DefaultProperties.Any(c => c.Name.Equals(DefaultPropertyNames.Link)))
                    _w.Settings.DefaultProperties.Add(new DefaultProperty(DefaultPropertyNames.Link, string.Empty));

                DefaultProperty p = _w.Settings.DefaultProperties.First(c => c.Name.Equals(DefaultPropertyNames.Link));

                if (value.Trim() == p.Value)
                    return;

                p.Value = value.Trim();
                OnPropertyChanged("Link");
                ValidateSettings();
            }
        }

        /// <summary>
        /// An empty string means the name passed every check. A non-empty value is the message to
        /// show and blocks Next.
        /// </summary>
        public string NameError
        {
            get { return _nameError; }
            set
            {
                if (value == _nameError)
                    return;

                _nameError = value;
                OnPropertyChanged("NameError");
            }
        }

        public ICommand AddPropertyCommand { get; set; }
        public ICommand RemovePropertyCommand { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        private void RemoveProperty()
        {
            if (SelectedProperty == null)
                return;

            // Unhooked first so that later edits to the detached row cannot reach the settings.
            // Remove then fires CollectionChanged, whose handler drops the paired Property and
            // revalidates.
            SelectedProperty.PropertyChanged -= PropertyPropertyChanged;
            Properties.Remove(SelectedProperty);
        }

        /// <summary>
        /// Copies all four fields on any change, not only the one named in e, so the paired
        /// Property always matches the row. Rows not yet in _list are ignored.
        /// </summary>
        private void PropertyPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var p = sender as WizardProperty;

            if (p == null || !_list.ContainsKey(p))
                return;

            Property prop = _list[p];

            if (prop == null)
                return;

            prop.Name = p.Name;
            prop.Type = p.PropertyType;
            prop.Description = p.Description;
            prop.Value = p.Value;
            
            ValidateSettings();
        }

        /// <summary>
        /// Only Add and Remove are mirrored into the settings. Other actions, such as Reset,
        /// Replace or Move, change nothing here.
        /// </summary>
        private void PropertiesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                if (e.NewItems == null)
                    return;

                foreach (object o in e.NewItems)
                {
                    var item = o as WizardProperty;

                    if (item == null)
                        continue;

                    // Built from the row's values at the moment it is added. A row already present
                    // in _list would make the next Add throw.
                    var p = new Property(item.PropertyType, item.Name, item.Value, item.Description);

                    _list.Add(item, p);
                    _w.Settings.Properties.Add(p);
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                if (e.OldItems == null)
                    return;

                foreach (object o in e.OldItems)
                {
                    var item = o as WizardProperty;

                    if (item == null || !_list.ContainsKey(item))
                        continue;

                    _w.Settings.Properties.Remove(_list[item]);
                    _list.Remove(item);
                }

                // A removal can clear a duplicate or empty name, so the button state is
                // recomputed. The Add branch does not revalidate.
                ValidateSettings();
            }
        }
        
        /// <summary>
        /// Валидатор
        /// </summary>
        private void ValidateSettings()
        {
            // Проверка имени
            if (string.IsNullOrEmpty(Name))
            {
                NameError = Languages.Localization.WizardValidation_WrongName;
            }
            else
            {
                // Collects the names already taken by items of the same kind. For indicators both
                // custom and built-in ones count. A code type outside these three cases leaves the
                // list empty.
                var behavs = new List<string>();

                // Проверяем, есть ли поведение с таким именем
                switch (_w.CodeType)
                {
                    case CodeType.Indicator:
                        behavs.AddRange(_c.CodeManager.CustomIndicators.Select(c => c.Name));
                        behavs.AddRange(_c.CodeManager.Indicators.Select(c => c.Name));
                        break;
                    case CodeType.ExpertAdvisor:
                        behavs.AddRange(_c.CodeManager.ExpertAdvisers.Select(c => c.Name));
                        break;
                    case CodeType.Script:
                        behavs.AddRange(_c.CodeManager.Scripts.Select(c => c.Name));
                        break;
                }

                // The checks run in order, and each later failure overwrites the earlier message.
                // A taken name of length 2 therefore reports Wizard_NameIsNotValid, not the in-use
                // text. Contains is an exact, case-sensitive match, and the in-use text receives
                // the code type's enum name.
                NameError = behavs.Contains(Name)
                                    ? string.Format(Languages.Localization.Wizard_NameIsActive, _w.CodeType)
                                    : string.Empty;

                // Rejects names that are not identifiers, for example "1abc", which starts with a
                // digit.
                if (!CodeGenerator.IsValidLanguageIndependentIdentifier(Name))
                    NameError = Languages.Localization.Wizard_NameIsNotValid;

                if (Name.Length < 3)
                    NameError = Languages.Localization.Wizard_NameIsNotValid;
            }

            // Next needs a clean name, no two rows sharing a name, and no row with an empty or
            // null name. Rows A, B, A group into A×2 and B×1, so AllowNext becomes false.
            AllowNext = string.IsNullOrEmpty(NameError)
                        && Properties.ToList().GroupBy(c => c.Name).ToList().All(c => c.Count() <= 1)
                        && !Properties.ToList().Any(c => string.IsNullOrEmpty(c.Name));

            // On other pages AllowFinish keeps its previous value.
            if (IsFinishPage)
                AllowFinish = AllowNext;
        }

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Nothing is raised when there are no subscribers. Otherwise the literal name passed
            // in is sent to them.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
