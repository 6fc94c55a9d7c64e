/*
 * Drives a chart settings dialog with its own preview chart. The constructor loads the scheme that
 * matches the core's price and color themes and edits a clone of it as Settings. Picking a scheme,
 * a price style or Reset changes those settings, and scheme and Reset changes go through
 * ApplyPreview. Once the preview chart has loaded, it is filled with 50 random bars. ApplyPreview
 * does nothing before that, so earlier changes show only when the load handler applies the
 * settings at its end. Ok and Cancel set DialogResult, and Dispose releases the chart.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using GalaSoft.MvvmLight.CommandWpf;
using GALNOTIA.Chart;
using GALNOTIA.Chart.Settings;
using GALNOTIA.Common.Classes;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.StockChartX;
using GALNOTIA.ViewModelInterfaces;
using zaldeMex.Languages;
using zaldeMex.Settings;
namespace GALNOTIA.ViewModels
{
    public class ChartSettingsViewModel : mFViewModelBase, IChartSettingsViewModel
    {
        #region Private fields
        private ChartSettings _selectedScheme;
        private ChartSettings _settings;
        private ObservableCollection<KeyValuePair<ChartPriceStyle, string>> _priceStyles;
        private RelayCommand<ChartPriceStyle> _priceStyleCommand;
        private ICommand _okCommand;
        private ICommand _cancelCommand;
        private ICommand _resetCommand;
        private ChartX _chart;
        private Series[] _priceSeries;
        private bool _isLoaded;

        #endregion

        #region Properties
        public ObservableCollection<KeyValuePair<ChartPriceStyle, string>> PriceStyles
        {
            get { return _priceStyles; }
            private set { _priceStyles = value; }
        }

        public RelayCommand<ChartPriceStyle> PriceStyleCommand
        {
            get { return _priceStyleCommand; }
            private set { _priceStyleCommand = value; }
        }

        /// <summary>
        /// Builds a new collection of the four built-in themes on every read.
        /// </summary>
        public ObservableCollection<ChartSettings> DefaultSchemes
        {
            get
            {
                return new ObservableCollection<ChartSettings>(new[]
                {ChartSettings.mFTheme11, ChartSettings.mFTheme21, ChartSettings.mFTheme12, ChartSettings.mFTheme22});
            }
        }

        public ICommand OkCommand
        {
            get { return _okCommand; }
            private set { _okCommand = value; }
        }
        public ICommand CancelCommand
        {
            get { return _cancelCommand; }
            private set { _cancelCommand = value; }
        }

        public ICommand ResetCommand
        {
            get { return _resetCommand; }
            private set { _resetCommand = value; }
        }

        public ChartSettings Settings
        {
            get { return _settings; }
            set
            {
                // Compares by reference, so assigning an equal but different instance still
                // replaces the field and raises the notification.
                if (ReferenceEquals(value, _settings)) return;
                _settings = value;
                OnPropertyChanged("Settings");
            }
        }

        public ChartSettings SelectedScheme
        {
            // Readers get the result of Clone, not the stored scheme field.
            get { return _selectedScheme.Clone(); }
            set
            {
                // A null value throws NullReferenceException here.
                if (value.Equals(_selectedScheme)) return;
                _selectedScheme = value;
                OnPropertyChanged("SelectedScheme");
                // The chart's current price style is written into the chosen scheme, so switching
                // schemes keeps the style the user picked. Settings is then updated from that
                // scheme and the preview refreshed.
                _selectedScheme.PriceStyle = new PriceStyle(Chart.PriceStyle.Style);
                Settings.Update(_selectedScheme);
                ApplyPreview();
            }
        }

        void Settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ApplyPreview();
        }

        public ChartX Chart
        {
            get { return _chart; }
            private set { _chart = value; }
        }
        #endregion

        #region Constructor
        public ChartSettingsViewModel(ICore core)
            : base(core)
        {
            _isLoaded = false;
            _selectedScheme = ChartSettings.GetChartSettings(_core.Settings.PriceTheme, _core.Settings.ColorTheme);
            _settings = _selectedScheme.Clone();
            // The dialog's own preview chart, with no core; it is filled once it has loaded and is
            // disposed with the dialog.
            Chart = new ChartX(null);
            Chart.ChartLoaded += OnChartLoaded;
            PriceStyles = new ObservableCollection<KeyValuePair<ChartPriceStyle, string>>(EnumTypeNames.GetInstance().GetPriceStyles());
            PriceStyleCommand = new RelayCommand<ChartPriceStyle>(OnPriceStyleSelected);
            OkCommand = new RelayCommand(() => { DialogResult = true; });
            CancelCommand = new RelayCommand(CloseView);
            ResetCommand = new RelayCommand(() =>
            {
                Settings.Update(_selectedScheme);
                ApplyPreview();
            }, () => !_settings.Equals(ChartSettings.GetChartSettings(_core.Settings.PriceTheme, core.Settings.ColorTheme)));
        }
        #endregion

        #region Methods
        private void OnChartLoaded(object sender, EventArgs e)
        {
            // The flag makes the setup run once even if ChartLoaded fires again, and it also lets
            // ApplyPreview start working.
            if (_isLoaded) return;
            _isLoaded = true;

            var quotes = new List<Bar>();
            var r = new Random(Environment.TickCount);

            // Builds 50 one-minute bars ending one minute before now; for i = 0 the time is now
            // minus 50 minutes. Open and Close fall in [4.5, 5.5), High in [6.0, 7.0) and Low in
            // (3.0, 4.0]. So every bar's high lies above, and its low below, its open and close.
            for (int c = 50, i = 0; i < c; i++)
                quotes.Add(new Bar
                {
                    BarTime = DateTime.Now.AddMinutes(-c + i),
                    Open = (decimal)(4.5 + r.NextDouble()),
                    High = (decimal)(6.0 + r.NextDouble()),
                    Low = (decimal)(4.0 - r.NextDouble()),
                    Close = (decimal)(4.5 + r.NextDouble()),
                    Volume = r.Next(1000, 1000000)
                });

            if (Chart == null)
                return;
            Chart.Freeze();
            Chart.ClearAll();
            Chart.Symbol = "Some symbol";
            var panel = Chart.AddChartPanel();
            panel.TitleBarBackground = Brushes.Transparent;

            // The returned series array is kept so its element 3 can get a right-side tick box
            // below.
            _priceSeries = Chart.AddOHLCSeries(Chart.Symbol, panel.Index);

            foreach (var quote in quotes)
                Chart.AppendOHLCValues("Some symbol", quote.BarTime, (double)quote.Open, (double)quote.High, (double)quote.Low, (double)quote.Close);

            Chart.VolumeDivisor = 1;

            _priceSeries[3].TickBox = TickBoxPosition.Right;

            Chart.VerticalGridLinePattern = new DoubleCollection(new[] { 10.0, 10.0 });
            Chart.HorizontalGridLinePattern = new DoubleCollection(new[] { 10.0, 10.0 });
            Chart.RealTimeXLabels = true;
            // Gives the first panel three quarters of the summed panel heights; for panels
            // totalling 400 it is set to 300.
            var total = Chart.PanelsCollection.Sum(c => c.Height);

            Chart.SetPanelHeight(0, total * 0.75);
            Chart.UseVolumeUpDownColors = false;
            Chart.DisableZoomArea = true;
            Chart.ThreeDStyle = false;
            Chart.GridStroke = new SolidColorBrush(Color.FromArgb(0x33, 0xCC, 0xCC, 0xCC));
            Chart.Melt();
            Chart.Update();
            // Now that _isLoaded is true, this applies the edited settings, including changes made
            // before the chart loaded.
            ApplyPreview();
        }

        private void OnPriceStyleSelected(ChartPriceStyle style)
        {
            // Picking the style already shown changes nothing.
            if (Chart.PriceStyle.Style == style) return;
            // Styles with extra properties open a PriceStyleViewModel dialog first. If that dialog
            // is not confirmed, neither the chart nor the settings change.
            if (PriceStyle.HasExtraProperties(style))
            {
                var psvm = new PriceStyleViewModel(_core, new PriceStyle(style));
                var result = _core.ViewFactory.ShowDialogView(psvm);
                if (!result.GetValueOrDefault()) return;
                Chart.PriceStyle = psvm.GetResult();
                _settings.PriceStyle = Chart.PriceStyle;
                psvm.Dispose();
            }
            else
            {
                Chart.PriceStyle = new PriceStyle(style);
                _settings.PriceStyle = Chart.PriceStyle;
            }
            // Redraws the preview with the new style without going through ApplyPreview.
            Chart.Update();
        }

        private void ApplyPreview()
        {
            // Before the preview chart has loaded, changes are kept only in _settings.
            if (!_isLoaded) return;
            Chart.ChartSettings = _settings;
            Chart.Update();
        }

        /// <summary>
        /// The base dispose runs first, and the chart is disposed only when disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (!disposing)
                return;
            Chart.Dispose();
        }

        protected override void CloseView()
        {
            DialogResult = false;
        }

        bool? IDialogSupport.DialogResult { get { return DialogResult; } set { DialogResult = value; } }
        #endregion
    }
}
