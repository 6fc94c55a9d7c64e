/*
 * Edits the series list of indicator code settings on a wizard page. Each WizardSeries shown in
 * the UI is paired with an IndicatorSeries in the settings through a dictionary. Existing settings
 * series are wrapped in the constructor. Later adds and removes on Series reach the settings
 * through the CollectionChanged handler, and property edits on a series are copied over by its
 * PropertyChanged handler. Scalar options (separate window, min and max) are stored as strings in
 * the settings' default properties, which are created on first access. AllowFinish is recomputed
 * after edits and removals so that duplicate or empty series names block finishing.
 */
namespace GALNOTIA.ViewModels.Wizard
{
    #region Using
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Input;
    using AvalonWizard.Mvvm;

    using GalaSoft.MvvmLight.CommandWpf;

    using GALNOTIA.MVVM.Properties;
    using GALNOTIA.Interfaces.UserCode;
    using GALNOTIA.ViewModelInterfaces.WizardPages;
    #endregion

    public class SeriesPageViewModel : ISeriesPageViewModel, IWizardPageViewModel, INotifyPropertyChanged
    {
        #region Fields
        /// <summary>
        /// Shared settings object; the series list and the default properties are both read from
        /// and written back into it.
        /// </summary>
        private readonly WizardSettings _wizardSettings;
        /// <summary>
        /// Pairs each UI series with the settings series it edits. A series has an entry only from
        /// the moment Series_CollectionChanged (or the constructor) adds it until it is removed
        /// from Series. The handlers ignore series without an entry.
        /// </summary>
        private readonly Dictionary<WizardSeries, IndicatorSeries> _dictionary;

        /// <summary>
        /// All navigation flags start enabled; the constructor then sets some of them again through
        /// the properties, which only raise PropertyChanged if a value actually changes.
        /// </summary>
        private bool _allowBack = true;
        private bool _allowCancel = true;
        private bool _allowFinish = true;
        private bool _allowNext = true;

        private object _header;
        private System.Windows.Media.ImageSource _icon;
        private bool _isFinishPage;
        private object _nextPage;
        private bool _showBack = true;
        private bool _showCancel = true;
        private bool _showNext = true;
        private string _subtitle;
        #endregion
        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        /// <summary>
        /// The setter's equality guard is reference equality on object, so assigning an equal but
        /// distinct instance still raises PropertyChanged.
        /// </summary>
        public object Header
        {
            get {
                return _header;
            }
            set {
                if (_header == value)
                    return;
                _header = value;
                OnPropertyChanged("Header");
            }
        }
        public string Subtitle {
            get {
                return _subtitle;
            }
            set {
                if (_subtitle == value)
                    return;
                _subtitle = value;
                OnPropertyChanged("Subtitle");
            }
        }   

        public System.Windows.Media.ImageSource Icon {
            get { return _icon; }
            set {
                if (_icon == value)
                    return;
                _icon = value;
                OnPropertyChanged("Icon");
            }
        }

        public bool IsFinishPage
        {
            get { return _isFinishPage; }
            set {
                // Value types use Equals so that setting the current value is a no-op with no
                // notification.
                if (_isFinishPage.Equals(value))
                    return;
                _isFinishPage = value;
                OnPropertyChanged("IsFinishPage");
            }
        }

        public bool AllowCancel {
            get { return _allowCancel; }
            set {
                if (_allowCancel.Equals(value))
                    return;
                _allowCancel = value;
                OnPropertyChanged("AllowCancel");
            }
        }

        public bool AllowNext {
            get { return _allowNext; }
            set {
                if (_allowNext.Equals(value))
                    return;
                _allowNext = value;
                OnPropertyChanged("AllowNext");
            }
        }

        public bool AllowBack {
            get { return _allowBack; }
            set {
                if (_allowBack.Equals(value))
                    return;
                _allowBack = value;
                OnPropertyChanged("AllowBack");
            }
        }

        public bool AllowFinish
        {
            get { return _allowFinish; }
            set {
                if (_allowFinish.Equals(value))
                    return;
                _allowFinish = value;
                OnPropertyChanged("AllowFinish");
            }
        }

        public bool ShowCancel
        {
            get { return _showCancel; }
            set {
                if (_showCancel.Equals(value))
                    return;
                _showCancel = value;
                OnPropertyChanged("ShowCancel");
            }
        }

        public bool ShowNext
        {
            get { return _showNext; }
            set {
                if (_showNext.Equals(value))
                    return;
                _showNext = value;
                OnPropertyChanged("ShowNext");
            }
        }

        public bool ShowBack
        {
            get { return _showBack; }
            set {
                if (_showBack.Equals(value))
                    return;
                _showBack = value;
                OnPropertyChanged("ShowBack");
            }
        }

        public object NextPage {
            get {
                return _nextPage;
            }
            set {
                if (_nextPage == value)
                    return;
                _nextPage = value;
                OnPropertyChanged("NextPage");
            }
        }

        public ICommand CommitCommand { get; private set; }
        public ICommand RollbackCommand { get; private set; }
        public ICommand InitializeCommand { get; private set; }

        /// <summary>
        /// Choices offered to the series editors; filled once in the constructor.
        /// </summary>
        public ObservableCollection<SeriesType> AllowedSeriesTypes { get; set; }
        public ObservableCollection<MqlDashStyle> AllowedSeriesStyles { get; set; }
        public ObservableCollection<char> AllowedArrows { get; set; }

        #region ISeriesPageViewModel members

        /// <summary>
        /// Plain auto-property with no change notification; RemoveSeriesCommand can only execute
        /// while it is non-null.
        /// </summary>
        public WizardSeries SelectedSeries { get; set; }
        public ObservableCollection<WizardSeries> Series { get; set; }

        /// <summary>
        /// Backed by a string default property rather than a field. A missing, empty or unparseable
        /// value reads as false. GetProperty adds an empty entry on first access, so even a read
        /// adds the entry to the settings.
        /// </summary>
        public bool InSeparateWindow
        {
            get
            {
                var prop = GetProperty(DefaultPropertyNames.InSeparateWindow);
                string val = prop.Value;
                bool isSeparateWindow;

                if (string.IsNullOrEmpty(val) || !bool.TryParse(val, out isSeparateWindow))
                    return false;

                return isSeparateWindow;
            }

            set
            {
                // Writes only when the stored text means something different. For example, if
                // "True" is stored and true is assigned, it returns without notifying, but an
                // unparseable "yes" is overwritten with "True". bool.ToString yields
                // "True"/"False", which bool.TryParse reads back.
                var prop = GetProperty(DefaultPropertyNames.InSeparateWindow);
                if (string.IsNullOrEmpty(prop.Value))
                    prop.Value = value.ToString();
                else
                {
                    bool parsed;
                    if (!bool.TryParse(prop.Value, out parsed))
                        prop.Value = value.ToString();
                    else
                        if (value == parsed)
                            return;
                        else
                            prop.Value = value.ToString();
                }

                OnPropertyChanged("InSeparateWindow");
            }
        }

        /// <summary>
        /// Same string-backed pattern as InSeparateWindow: a missing or invalid value reads as
        /// false, and the setter only writes and notifies when the parsed value differs.
        /// </summary>
        public bool UseMin
        {
            get
            {
                var prop = GetProperty(DefaultPropertyNames.UseMin);
                string val = prop.Value;
                bool useMin;

                if (string.IsNullOrEmpty(val) || !bool.TryParse(val, out useMin))
                    return false;

                return useMin;
            }

            set
            {
                var prop = GetProperty(DefaultPropertyNames.UseMin);
                if (string.IsNullOrEmpty(prop.Value))
                    prop.Value = value.ToString();
                else
                {
                    bool parsed;
                    if (!bool.TryParse(prop.Value, out parsed))
                        prop.Value = value.ToString();
                    else
                        if (value == parsed)
                            return;
                    else
                            prop.Value = value.ToString();
                }

                OnPropertyChanged("UseMin");
            }
        }

        /// <summary>
        /// Same string-backed pattern; defaults to false when absent or unparseable.
        /// </summary>
        public bool UseMax
        {
            get
            {
                var prop = GetProperty(DefaultPropertyNames.UseMax);
                string val = prop.Value;
                bool useMax;

                if (string.IsNullOrEmpty(val) || !bool.TryParse(val, out useMax))
                    return false;

                return useMax;
            }

            set
            {
                var prop = GetProperty(DefaultPropertyNames.UseMax);
                if (string.IsNullOrEmpty(prop.Value))
                    prop.Value = value.ToString();
                else
                {
                    bool parsed;
                    if (!bool.TryParse(prop.Value, out parsed))
                        prop.Value = value.ToString();
                    else
                        if (value == parsed)
                            return;
                        else
                            prop.Value = value.ToString();
                }

                OnPropertyChanged("UseMax");
            }
        }

        /// <summary>
        /// Reads as 1 when the stored text is missing or not an integer, so the page shows a usable
        /// default before anything is saved.
        /// </summary>
        public int Min
        {
            get
            {
                var prop = GetProperty(DefaultPropertyNames.Min);
                string val = prop.Value;
                int minVal;

                if (string.IsNullOrEmpty(val) || !int.TryParse(val, out minVal))
                    return 1;

                return minVal;
            }

            set
            {
                var prop = GetProperty(DefaultPropertyNames.Min);
                // Values are written with the invariant culture so the stored text does not depend
                // on the user's locale; for example, -5 is stored as "-5".
                if (string.IsNullOrEmpty(prop.Value))
                    prop.Value = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
                else
                {
                    int parsed;
                    if (!int.TryParse(prop.Value, out parsed))
                        prop.Value = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    else
                        if (value == parsed)
                            return;
                    else
                            prop.Value = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }

                OnPropertyChanged("Min");
            }
        }

        /// <summary>
        /// Same pattern as Min, but it falls back to 10 when the value is missing or invalid.
        /// </summary>
        public int Max
        {
            get
            {
                var prop = GetProperty(DefaultPropertyNames.Max);
                string val = prop.Value;
                int maxVal;

                if (string.IsNullOrEmpty(val) || !int.TryParse(val, out maxVal))
                    return 10;

                return maxVal;
            }

            set
            {
                var prop = GetProperty(DefaultPropertyNames.Max);
                if (string.IsNullOrEmpty(prop.Value))
                    prop.Value = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
                else
                {
                    int parsed;
                    if (!int.TryParse(prop.Value, out parsed))
                        prop.Value = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    else
                        if (value == parsed)
                            return;
                    else
                            prop.Value = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }

                OnPropertyChanged("Max");
            }
        }

        public ICommand AddSeriesCommand { get; set; }
        public ICommand RemoveSeriesCommand { get; set; }

        #endregion

        /// <summary>
        /// The order of steps matters here. Existing settings series are put into the dictionary
        /// and into Series before the CollectionChanged handler is attached. Without that order
        /// they would be copied into settings.Series a second time.
        /// </summary>
        public SeriesPageViewModel(WizardSettings wizardSettings)
        {
            _wizardSettings = wizardSettings;

            AllowCancel = true;
            ShowCancel = true;
            ShowNext = true;
            ShowBack = true;
            AllowBack = true;

            Header = "Series";
            // This page can finish the wizard directly; AllowFinish decides whether that is
            // currently permitted.
            IsFinishPage = true;

            _dictionary = new Dictionary<WizardSeries, IndicatorSeries>();

            Series = new ObservableCollection<WizardSeries>();
            AllowedSeriesTypes = new ObservableCollection<SeriesType>(new[] { SeriesType.Arrow, SeriesType.Histogram, SeriesType.Line, SeriesType.Section, SeriesType.Zigzag, SeriesType.None });
            AllowedSeriesStyles = new ObservableCollection<MqlDashStyle>(new[]
                                                                             {
                                                                                 MqlDashStyle.Solid, MqlDashStyle.Dot, MqlDashStyle.Dash, MqlDashStyle.DashDot, MqlDashStyle.DashDotDot
                                                                             });
            AllowedArrows = new ObservableCollection<char>();
            // Offers character codes 33 through 254, which is 222 entries, as arrow choices.
            for (int i = 33; i < 255; i++)
            {
                AllowedArrows.Add((char)i);
            }

            AddSeriesCommand = new RelayCommand(AddSeries);
            // The second delegate is CanExecute, so removal is only available while a series is
            // selected.
            RemoveSeriesCommand = new RelayCommand(RemoveSeries, () => SelectedSeries != null);

            // If the settings are not indicator settings, no series are loaded.
            // Series_CollectionChanged also returns early in that case, so the dictionary stays
            // empty and edits are not mirrored.
            var settings = _wizardSettings.Settings as IndicatorCodeSettings;

            if (settings != null)
            {
                foreach (var s in settings.Series)
                {
                    // Converts each stored series into its UI form; the enum and color casts are
                    // reversed when values are copied back.
                    var wizardSeries = new WizardSeries
                                           {
                                               Arrow = (char)s.ArrowType,
                                               Color = (System.Windows.Media.Color)s.Color,
                                               Name = s.Name,
                                               Style = (MqlDashStyle)s.Style,
                                               SeriesType = (SeriesType)s.Type,
                                               Width = s.Width
                                           };
                    _dictionary.Add(wizardSeries, s);
                    // The subscription lets edits made in the UI flow back to the paired settings
                    // series.
                    wizardSeries.PropertyChanged += series_PropertyChanged;
                    Series.Add(wizardSeries);
                }
            }

            Series.CollectionChanged += Series_CollectionChanged;
        }


        /// <summary>
        /// Unsubscribes first so the detached series no longer reaches series_PropertyChanged.
        /// Removing it from Series raises CollectionChanged, which drops the settings entry and the
        /// dictionary pair, and then AllowFinish is recomputed.
        /// </summary>
        private void RemoveSeries()
        {
            if (SelectedSeries == null)
                return;

            SelectedSeries.PropertyChanged -= series_PropertyChanged;

            Series.Remove(SelectedSeries);
            CheckFinishPermition();
        }

        /// <summary>
        /// Picks the lowest unused default name. For example, with Series1 and Series3 present,
        /// index stops at 2 and the new series is named Series2. Adding it to Series raises
        /// CollectionChanged, which creates and registers the matching IndicatorSeries.
        /// </summary>
        private void AddSeries()
        {
            int index = 1;
            while (Series.ToList().Any(p => p.Name.Equals(string.Format("Series{0}", index))))
                index++;

            var series = new WizardSeries { Name = string.Format("Series{0}", index) };

            // Subscribing before Add is harmless: until the CollectionChanged handler registers
            // the pair, the property handler finds no dictionary entry and returns.
            series.PropertyChanged += series_PropertyChanged;
            Series.Add(series);
        }

        /// <summary>
        /// Copies every field of the edited UI series onto its paired settings series. Each field
        /// is assigned only when it differs, so unchanged values are not written again. Series
        /// without a pair return early, and in that case AllowFinish is not recomputed.
        /// </summary>
        private void series_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var wizardSeries = sender as WizardSeries;

            if (wizardSeries == null || !_dictionary.ContainsKey(wizardSeries))
                return;
            var series = _dictionary[wizardSeries];

            if (series == null)
                return;

            if (series.Name != wizardSeries.Name)
                series.Name = wizardSeries.Name;
            if (series.Style != (int)wizardSeries.Style)
                series.Style = (int)wizardSeries.Style;
            if (series.Type != (int)wizardSeries.SeriesType)
                series.Type = (int)wizardSeries.SeriesType;
            if (series.Width != wizardSeries.Width)
                series.Width = wizardSeries.Width;
            // The colors are compared in their WPF form and converted back to the settings color
            // type only when they differ.
            if ((System.Windows.Media.Color)series.Color != wizardSeries.Color)
                series.Color = (color)wizardSeries.Color;
            // The arrow char is compared with the stored int through its numeric code.
            if (series.ArrowType != wizardSeries.Arrow)
                series.ArrowType = (int)wizardSeries.Arrow;

            CheckFinishPermition();
        }

        /// <summary>
        /// Keeps settings.Series in step with Series. Only Add and Remove are handled; any other
        /// action leaves the settings and the dictionary untouched.
        /// </summary>
        private void Series_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            var indicatorSettings = _wizardSettings.Settings as IndicatorCodeSettings;
            if (indicatorSettings == null)
                return;

            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    {
                        if (e.NewItems == null)
                            return;

                        foreach (var item in e.NewItems)
                        {
                            var wizardSeries = item as WizardSeries;
                            if (wizardSeries == null)
                                continue;

                            // Builds the settings series from the UI values, using the reverse of
                            // the conversions made in the constructor.
                            var indicatorSeries = new IndicatorSeries
                                                      {
                                                          Name = wizardSeries.Name,
                                                          ArrowType = (int)wizardSeries.Arrow,
                                                          Color = (color)wizardSeries.Color,
                                                          Width = wizardSeries.Width,
                                                          Style = (int)wizardSeries.Style,
                                                          Type = (int)wizardSeries.SeriesType
                                                      };

                            // Dictionary.Add throws if the same WizardSeries is already a key, so
                            // each UI series instance can be added to Series only once while it is
                            // paired.
                            _dictionary.Add(wizardSeries, indicatorSeries);

                            indicatorSettings.Series.Add(indicatorSeries);
                        }
                    } break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    {
                        if (e.OldItems == null)
                            return;

                        foreach (var item in e.OldItems)
                        {
                            var wsItem = item as WizardSeries;

                            if (wsItem == null || !_dictionary.ContainsKey(wsItem))
                                continue;

                            // The settings entry is removed before the pair, because the lookup
                            // that finds it depends on the dictionary entry.
                            indicatorSettings.Series.Remove(_dictionary[wsItem]);
                            _dictionary.Remove(wsItem);
                        }
                    } break;
            }
        }

        /// <summary>
        /// Permits finishing only when every series name is non-empty and unique. For example,
        /// names Series1, Series1, Series2 form a group of two, so AllowFinish becomes false. A
        /// name of "" or null also gives false, and an empty list gives true.
        /// </summary>
        private void CheckFinishPermition()
        {
            var emptySeries = Series.ToList().GroupBy(c => c.Name).ToList();
            AllowFinish = !emptySeries.Any(c => c.Count() > 1) && !Series.ToList().Any(c => string.IsNullOrEmpty(c.Name));
        }

        /// <summary>
        /// Looks up a default property by exact, case-sensitive name. If it is missing, an entry
        /// with an empty value is added first, so the call always returns an entry and the property
        /// getters never see null from it.
        /// </summary>
        private DefaultProperty GetProperty(string name)
        {
            if (!_wizardSettings.Settings.DefaultProperties.Any(p => p.Name.Equals(name)))
                _wizardSettings.Settings.DefaultProperties.Add(new DefaultProperty(name, string.Empty));

            return _wizardSettings.Settings.DefaultProperties.First(p => p.Name.Equals(name));
        }

        /// <summary>
        /// Copies the handler to a local so that an unsubscribe between the null check and the call
        /// cannot lead to invoking null.
        /// </summary>
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
