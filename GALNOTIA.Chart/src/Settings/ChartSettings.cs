/*
 * Holds the colors and price style used to draw a chart, and supplies a fixed set of preset
 * instances that the static constructor builds once. GetChartSettings maps a price theme and a
 * color theme onto one of four theme presets. It returns the shared static object itself, so a
 * caller that changes it changes it for every other caller. Each color property and PriceStyle
 * raise PropertyChanged through OnPropertyChanged only when the assigned value differs from the
 * stored one. Update copies another instance's values through those same setters, and Clone makes
 * a shallow member copy.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Media;

using GALNOTIA.Chart.Properties;
using GALNOTIA.Common;
using zaldeMex.Languages;
using GALNOTIA.UserSettings;

namespace GALNOTIA.Chart.Settings
{
	/// <summary>
	/// Implements user visible chart settings
	/// </summary>
	public class ChartSettings : INotifyPropertyChanged
	{
		/// <summary>
		/// Backing fields for the color properties. The static constructor writes them directly in
		/// object initializers, which bypasses the setters, so no PropertyChanged is raised while
		/// the presets are built.
		/// </summary>
		private Color _askColor;
		private Color _backColor;
		private Color _barDownColor;
		private Color _barUpColor;
		private Color _bearColor;
		private Color _bullColor;
		private Color _foreColor;
		private Color _gridColor;
		private Color _crossHairsColor;
		private Color _lineColor;
		private Color _disclaimerColor;
		private Color _scrollerBackgroundColor;
		/// <summary>
		/// The trend background in every preset repeats the trend stroke's last six hex digits with
		/// a smaller leading alpha pair, so it paints as a see-through tint of the stroke color.
		/// </summary>
		private Color _trendStrokeColor;
		private Color _trendBackgroundColor;
		/// <summary>
		/// Backing field for PriceStyle. Every preset starts as candle style, with the other two
		/// constructor arguments null.
		/// </summary>
		private PriceStyle _priceStyle;
		/// <summary>
		/// Name and DisplayName have plain setters that raise no change notification, unlike the
		/// colors. Only the four theme presets set DisplayName; the other five presets leave it
		/// null.
		/// </summary>
		private String _name;
		private String _displayName;
		/// <summary>
		/// Storage for the static presets. Each is assigned once in the static constructor through
		/// a private static setter, and nothing in this class replaces them afterwards.
		/// </summary>
		private static ChartSettings _defaultSettingsX;
		private static ChartSettings _whiteSettings;
		private static ChartSettings _yellowSettings;
		private static ChartSettings _greenSettings;
		private static ChartSettings _blackSettings;
		private static ChartSettings _mFTheme11;
		private static ChartSettings _mFTheme12;
		private static ChartSettings _mFTheme21;
		private static ChartSettings _mFTheme22;

		/// <summary>
		/// Gets the chart settings for given combination of price and color themes.
		/// </summary>
		/// <param name="priceTheme">The price theme.</param>
		/// <param name="colorTheme">The color theme.</param>
		/// <returns>The chart settings completely defining the combination of price and color themes.</returns>
		public static ChartSettings GetChartSettings(PriceThemeEnum priceTheme, ColorThemeEnum colorTheme)
		{
			// The color theme is checked first. NewAge selects the Theme11/Theme21 pair, and every
			// other color theme value falls through to the Theme12/Theme22 pair below.
			if (colorTheme == ColorThemeEnum.NewAge)
			{
				// Only Trade and Mid are mapped; any other price theme throws instead of returning
				// a fallback preset.
				switch (priceTheme)
				{
					case PriceThemeEnum.Trade:
						// Returns the shared static instance, not a copy. Call Clone on the result
						// before changing it if other users must keep seeing the preset values.
						return mFTheme11;

					case PriceThemeEnum.Mid:
						// Theme21 has the same surface colors as Theme11, with its up/down,
						// bull/bear and line/ask colors swapped, so Mid differs from Trade only in
						// that pairing.
						return mFTheme21;

					default:
						// A plain Exception is thrown here, so callers can only catch this case as
						// Exception, not as a narrower type.
						throw new Exception("Unknown theme type - accepted are: [Mid and Trade]");
				}
			}

			// Reached for any color theme other than NewAge. Example: any such color theme with
			// Mid returns mFTheme22.
			switch (priceTheme)
			{
				case PriceThemeEnum.Trade:
					// Theme12 and Theme22 share their back, fore, grid, scroller and trend strings
					// and differ from each other by the same up/down swap as the NewAge pair.
					return mFTheme12;

				case PriceThemeEnum.Mid:
					return mFTheme22;
				default:
					throw new Exception("Unknown theme type - accepted are: [Mid and Trade]");
			}
		}

		/// <summary>
		/// Runs once, before the first access to any static member, and builds every preset. Each
		/// color string is parsed by ColorConverter in ARGB hex form and cast from object. A string
		/// it cannot parse would throw here and reach the first caller as a
		/// TypeInitializationException.
		/// </summary>
		static ChartSettings()
		{
			// Only Name goes through a property; every other value is written to its field
			// directly, which an initializer inside the class is allowed to do.
			WhiteSettings = new ChartSettings
			{
				Name = "White",
				_disclaimerColor = (Color)ColorConverter.ConvertFromString("#FF808080"),
				_backColor = (Color)ColorConverter.ConvertFromString("#FFFFFFFF"),
				_foreColor = (Color)ColorConverter.ConvertFromString("#FF000000"),
				_gridColor = (Color)ColorConverter.ConvertFromString("#FFD3D3D3"),
				_crossHairsColor = (Color)ColorConverter.ConvertFromString("#FF778899"),
				_barUpColor = (Color)ColorConverter.ConvertFromString("#FF008000"),
				_barDownColor = (Color)ColorConverter.ConvertFromString("#FFFF0000"),
				_bullColor = (Color)ColorConverter.ConvertFromString("#FF008000"),
				_bearColor = (Color)ColorConverter.ConvertFromString("#FFFF0000"),
				_lineColor = (Color)ColorConverter.ConvertFromString("#FF008000"),
				_askColor = (Color)ColorConverter.ConvertFromString("#FFFF0000"),
				_scrollerBackgroundColor = (Color)ColorConverter.ConvertFromString("#FFE0E0E0"),
				_trendStrokeColor = (Color)ColorConverter.ConvertFromString("#FF8A2BE2"),
				_trendBackgroundColor = (Color)ColorConverter.ConvertFromString("#408A2BE2"),
				_priceStyle = new PriceStyle(ChartPriceStyle.Candle, null, null)
			};

			// Default differs from White in its back, fore, grid, bar, bull, bear, line and ask
			// strings. Its disclaimer, crosshair, scroller and trend strings are identical to
			// White's.
			DefaultSettingsX = new ChartSettings
			{
				Name = "Default",
				_disclaimerColor = (Color)ColorConverter.ConvertFromString("#FF808080"),
				_backColor = (Color)ColorConverter.ConvertFromString("#FF101010"),
				_foreColor = (Color)ColorConverter.ConvertFromString("#FFF0F0F0"),
				_gridColor = (Color)ColorConverter.ConvertFromString("#FF404040"),
				_crossHairsColor = (Color)ColorConverter.ConvertFromString("#FF778899"),
				_barUpColor = (Color)ColorConverter.ConvertFromString("#FF00C000"),
				_barDownColor = (Color)ColorConverter.ConvertFromString("#FFC00000"),
				_bullColor = (Color)ColorConverter.ConvertFromString("#FF00C000"),
				_bearColor = (Color)ColorConverter.ConvertFromString("#FFC00000"),
				_lineColor = (Color)ColorConverter.ConvertFromString("#FF00C000"),
				_askColor = (Color)ColorConverter.ConvertFromString("#FFC00000"),
				_scrollerBackgroundColor = (Color)ColorConverter.ConvertFromString("#FFE0E0E0"),
				_trendStrokeColor = (Color)ColorConverter.ConvertFromString("#FF8A2BE2"),
				_trendBackgroundColor = (Color)ColorConverter.ConvertFromString("#408A2BE2"),
				_priceStyle = new PriceStyle(ChartPriceStyle.Candle, null, null)
			};

			// Bar up and bar down get the same color here, so in this preset the bar color alone
			// does not separate up from down bars. Bull and bear colors still differ.
			YellowSettings = new ChartSettings
			{
				Name = "Yellow",
				_disclaimerColor = (Color)ColorConverter.ConvertFromString("#FF808080"),
				_backColor = Colors.Black,
				_foreColor = Colors.White,
				_gridColor = Colors.LightSlateGray,
				_crossHairsColor = (Color)ColorConverter.ConvertFromString("#FF778899"),
				_barUpColor = Colors.Yellow,
				_barDownColor = Colors.Yellow,
				_bullColor = Colors.White,
				_bearColor = Colors.Black,
				_lineColor = Colors.Yellow,
				_askColor = Colors.Red,
				_scrollerBackgroundColor = (Color)ColorConverter.ConvertFromString("#FFE0E0E0"),
				_trendStrokeColor = (Color)ColorConverter.ConvertFromString("#FF8A2BE2"),
				_trendBackgroundColor = (Color)ColorConverter.ConvertFromString("#408A2BE2"),
				_priceStyle = new PriceStyle(ChartPriceStyle.Candle, null, null)
			};

			// Black reverses the Yellow and Green layout: a white back color with a black
			// foreground, and black bars and line.
			BlackSettings = new ChartSettings
			{
				Name = "Black",
				_disclaimerColor = (Color)ColorConverter.ConvertFromString("#FF808080"),
				_backColor = Colors.White,
				_foreColor = Colors.Black,
				_gridColor = Colors.LightSlateGray,
				_crossHairsColor = (Color)ColorConverter.ConvertFromString("#FF778899"),
				_barUpColor = Colors.Black,
				_barDownColor = Colors.Black,
				_bullColor = Colors.White,
				_bearColor = Colors.Black,
				_lineColor = Colors.Black,
				_askColor = Colors.Red,
				_scrollerBackgroundColor = (Color)ColorConverter.ConvertFromString("#FFE0E0E0"),
				_trendStrokeColor = (Color)ColorConverter.ConvertFromString("#FF8A2BE2"),
				_trendBackgroundColor = (Color)ColorConverter.ConvertFromString("#408A2BE2"),
				_priceStyle = new PriceStyle(ChartPriceStyle.Candle, null, null)
			};

			// Same layout as Yellow, with only the bar and line color changed.
			GreenSettings = new ChartSettings
			{
				Name = "Green",
				_disclaimerColor = (Color)ColorConverter.ConvertFromString("#FF808080"),
				_backColor = Colors.Black,
				_foreColor = Colors.White,
				_gridColor = Colors.LightSlateGray,
				_crossHairsColor = (Color)ColorConverter.ConvertFromString("#FF778899"),
				_barUpColor = Colors.LimeGreen,
				_barDownColor = Colors.LimeGreen,
				_bullColor = Colors.White,
				_bearColor = Colors.Black,
				_lineColor = Colors.LimeGreen,
				_askColor = Colors.Red,
				_scrollerBackgroundColor = (Color)ColorConverter.ConvertFromString("#FFE0E0E0"),
				_trendStrokeColor = (Color)ColorConverter.ConvertFromString("#FF8A2BE2"),
				_trendBackgroundColor = (Color)ColorConverter.ConvertFromString("#408A2BE2"),
				_priceStyle = new PriceStyle(ChartPriceStyle.Candle, null, null)
			};

			// The theme presets are the only ones with a DisplayName and the only ones
			// GetChartSettings returns. The five older presets are reachable only through their
			// own static properties.
			mFTheme11 = new ChartSettings
			{
				Name = "Theme11",
				DisplayName = EnumTypeNames.CHART_THEME11,
				_disclaimerColor = (Color)ColorConverter.ConvertFromString("#FF606060"),
				_backColor = (Color)ColorConverter.ConvertFromString("#FF202020"),
				_foreColor = (Color)ColorConverter.ConvertFromString("#FFFFFFFF"),
				_gridColor = (Color)ColorConverter.ConvertFromString("#FF404040"),
				_crossHairsColor = (Color)ColorConverter.ConvertFromString("#FF778899"),
				_barUpColor = (Color)ColorConverter.ConvertFromString("#FF2E8B57"),
				_barDownColor = (Color)ColorConverter.ConvertFromString("#FFB22222"),
				_bullColor = (Color)ColorConverter.ConvertFromString("#FF2E8B57"),
				_bearColor = (Color)ColorConverter.ConvertFromString("#FFB22222"),
				_lineColor = (Color)ColorConverter.ConvertFromString("#FF2E8B57"),
				_askColor = (Color)ColorConverter.ConvertFromString("#FFB22222"),
				_scrollerBackgroundColor = (Color)ColorConverter.ConvertFromString("#FFE0E0E0"),
				_trendStrokeColor = (Color)ColorConverter.ConvertFromString("#FF8A2BE2"),
				_trendBackgroundColor = (Color)ColorConverter.ConvertFromString("#408A2BE2"),
				_priceStyle = new PriceStyle(ChartPriceStyle.Candle, null, null)
			};

			mFTheme21 = new ChartSettings
			{
				Name = "Theme21",
				DisplayName = EnumTypeNames.CHART_THEME21,
				_disclaimerColor = (Color)ColorConverter.ConvertFromString("#FF606060"),
				_backColor = (Color)ColorConverter.ConvertFromString("#FF202020"),
				_foreColor = (Color)ColorConverter.ConvertFromString("#FFFFFFFF"),
				_gridColor = (Color)ColorConverter.ConvertFromString("#FF404040"),
				_crossHairsColor = (Color)ColorConverter.ConvertFromString("#FF778899"),
				_barUpColor = (Color)ColorConverter.ConvertFromString("#FFB22222"),
				_barDownColor = (Color)ColorConverter.ConvertFromString("#FF2E8B57"),
				_bullColor = (Color)ColorConverter.ConvertFromString("#FFB22222"),
				_bearColor = (Color)ColorConverter.ConvertFromString("#FF2E8B57"),
				_lineColor = (Color)ColorConverter.ConvertFromString("#FFB22222"),
				_askColor = (Color)ColorConverter.ConvertFromString("#FF2E8B57"),
				_scrollerBackgroundColor = (Color)ColorConverter.ConvertFromString("#FFE0E0E0"),
				_trendStrokeColor = (Color)ColorConverter.ConvertFromString("#FF8A2BE2"),
				_trendBackgroundColor = (Color)ColorConverter.ConvertFromString("#408A2BE2"),
				_priceStyle = new PriceStyle(ChartPriceStyle.Candle, null, null)
			};

			// Theme12 takes its up/down, bull/bear and line/ask colors from Theme11 but has its
			// own back, fore, disclaimer, scroller and trend strings.
			mFTheme12 = new ChartSettings
			{
				Name = "Theme12",
				DisplayName = EnumTypeNames.CHART_THEME12,
				_disclaimerColor = (Color)ColorConverter.ConvertFromString("#FF808080"),
				_backColor = (Color)ColorConverter.ConvertFromString("#FFF5F5F5"),
				_foreColor = (Color)ColorConverter.ConvertFromString("#FF303030"),
				_gridColor = (Color)ColorConverter.ConvertFromString("#FF404040"),
				_crossHairsColor = (Color)ColorConverter.ConvertFromString("#FF778899"),
				_barUpColor = (Color)ColorConverter.ConvertFromString("#FF2E8B57"),
				_barDownColor = (Color)ColorConverter.ConvertFromString("#FFB22222"),
				_bullColor = (Color)ColorConverter.ConvertFromString("#FF2E8B57"),
				_bearColor = (Color)ColorConverter.ConvertFromString("#FFB22222"),
				_lineColor = (Color)ColorConverter.ConvertFromString("#FF2E8B57"),
				_askColor = (Color)ColorConverter.ConvertFromString("#FFB22222"),
				_scrollerBackgroundColor = (Color)ColorConverter.ConvertFromString("#FFDCDCDC"),
				_trendStrokeColor = (Color)ColorConverter.ConvertFromString("#FF606060"),
				_trendBackgroundColor = (Color)ColorConverter.ConvertFromString("#40606060"),
				_priceStyle = new PriceStyle(ChartPriceStyle.Candle, null, null)
			};

			// Theme22 relates to Theme12 as Theme21 relates to Theme11: the same surfaces with the
			// up/down, bull/bear and line/ask colors swapped.
			mFTheme22 = new ChartSettings
			{
				Name = "Theme22",
				DisplayName = EnumTypeNames.CHART_THEME22,
				_disclaimerColor = (Color)ColorConverter.ConvertFromString("#FF808080"),
				_backColor = (Color)ColorConverter.ConvertFromString("#FFF5F5F5"),
				_foreColor = (Color)ColorConverter.ConvertFromString("#FF303030"),
				_gridColor = (Color)ColorConverter.ConvertFromString("#FF404040"),
				_crossHairsColor = (Color)ColorConverter.ConvertFromString("#FF778899"),
				_barUpColor = (Color)ColorConverter.ConvertFromString("#FFB22222"),
				_barDownColor = (Color)ColorConverter.ConvertFromString("#FF2E8B57"),
				_bullColor = (Color)ColorConverter.ConvertFromString("#FFB22222"),
				_bearColor = (Color)ColorConverter.ConvertFromString("#FF2E8B57"),
				_lineColor = (Color)ColorConverter.ConvertFromString("#FFB22222"),
				_askColor = (Color)ColorConverter.ConvertFromString("#FF2E8B57"),
				_scrollerBackgroundColor = (Color)ColorConverter.ConvertFromString("#FFDCDCDC"),
				_trendStrokeColor = (Color)ColorConverter.ConvertFromString("#FF606060"),
				_trendBackgroundColor = (Color)ColorConverter.ConvertFromString("#40606060"),
				_priceStyle = new PriceStyle(ChartPriceStyle.Candle, null, null)
			};
		}

		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>The name of the chart setting.</value>
		public String Name
		{
			get { return _name; }
			set { _name = value; }
		}

		/// <summary>
		/// the display name
		/// </summary>
		public String DisplayName
		{
			get { return _displayName; }
			set { _displayName = value; }
		}

		/// <summary>
		/// Gets or sets the back color.
		/// </summary>
		/// <value>The color of the back.</value>
		public Color BackColor
		{
			get { return _backColor; }
			set
			{
				// The value comparison skips the event when the same color is assigned again, so
				// reapplying unchanged values through Update raises nothing for this property.
				// Every color setter below follows the same pattern.
				if (value.Equals(_backColor)) return;

				_backColor = value;
				// The literal must match the property name exactly, because WPF bindings pick
				// listeners by that name. Renaming the property without changing this string
				// silently stops its bound views from updating.
				OnPropertyChanged("BackColor");
			}
		}

		/// <summary>
		/// Gets or sets the fore color.
		/// </summary>
		/// <value>The color of the fore.</value>
		public Color ForeColor
		{
			get { return _foreColor; }
			set
			{
				if (value.Equals(_foreColor)) return;

				_foreColor = value;
				OnPropertyChanged("ForeColor");
			}
		}

		/// <summary>
		/// Gets or sets the color of the grid.
		/// </summary>
		/// <value>The color of the grid.</value>
		public Color GridColor
		{
			get { return _gridColor; }
			set
			{
				if (value.Equals(_gridColor)) return;

				_gridColor = value;
				OnPropertyChanged("GridColor");
			}
		}

		/// <summary>
		/// Gets or sets the cross hairs color.
		/// </summary>
		/// <value>The color of the cross hairs.</value>
		public Color CrossHairsColor
		{
			get { return _crossHairsColor; }
			set
			{
				if (value.Equals(_crossHairsColor)) return;

				_crossHairsColor = value;
				OnPropertyChanged("CrossHairsColor");
			}
		}

		/// <summary>
		/// Gets or sets the disclaimer color.
		/// </summary>
		/// <value>The color of the disclaimer.</value>
		public Color DisclaimerColor
		{
			get { return _disclaimerColor; }
			set
			{
				if (value.Equals(_disclaimerColor)) return;

				_disclaimerColor = value;
				OnPropertyChanged("DisclaimerColor");
			}
		}

		/// <summary>
		/// Gets or sets the scroller background color.
		/// </summary>
		/// <value>The color of the scroller background.</value>
		public Color ScrollerBackgroundColor
		{
			get { return _scrollerBackgroundColor; }
			set
			{
				if (value.Equals(_scrollerBackgroundColor)) return;

				_scrollerBackgroundColor = value;
				OnPropertyChanged("ScrollerBackgroundColor");
			}
		}

        /// <summary>
        /// Gets or sets the color of the trend stroke.
        /// </summary>
        /// <value>The color of the trend stroke.</value>
        public Color TrendStrokeColor
        {
            get { return _trendStrokeColor; }
            set
            {
                if (value.Equals(_trendStrokeColor)) return;

                _trendStrokeColor = value;
                OnPropertyChanged("TrendStrokeColor");
            }
        }


        /// <summary>
        /// Gets or sets the color of the trend background.
        /// </summary>
        /// <value>The color of the trend background.</value>
        public Color TrendBackgroundColor
        {
            get { return _trendBackgroundColor; }
            set
            {
                if (value.Equals(_trendBackgroundColor)) return;

                _trendBackgroundColor = value;
                OnPropertyChanged("TrendBackgroundColor");
            }
        }

        /// <summary>
        /// Gets or sets the color of the bar for bull candles.
        /// </summary>
        /// <value>The color of the bar up.</value>
        public Color BarUpColor
        {
            get { return _barUpColor; }
            set
            {
                if (value.Equals(_barUpColor)) return;

                _barUpColor = value;
                OnPropertyChanged("BarUpColor");
            }
        }

        /// <summary>
        /// Gets or sets the color of the bar down.
        /// </summary>
        /// <value>The color of the bar down.</value>
        public Color BarDownColor
        {
            get { return _barDownColor; }
            set
            {
                if (value.Equals(_barDownColor)) return;

                _barDownColor = value;
                OnPropertyChanged("BarDownColor");
            }
        }

        /// <summary>
        /// Gets or sets the color of the bull.
        /// </summary>
        /// <value>The color of the bull.</value>
        public Color BullColor
        {
            get { return _bullColor; }
            set
            {
                if (value.Equals(_bullColor)) return;

                _bullColor = value;
                OnPropertyChanged("BullColor");
            }
        }

        /// <summary>
        /// Gets or sets the color of the bear.
        /// </summary>
        /// <value>The color of the bear.</value>
        public Color BearColor
        {
            get { return _bearColor; }
            set
            {
                if (value.Equals(_bearColor)) return;

                _bearColor = value;
                OnPropertyChanged("BearColor");
            }
        }

        /// <summary>
        /// Gets or sets the color of the line.
        /// </summary>
        /// <value>The color of the line.</value>
        public Color LineColor
        {
            get { return _lineColor; }
            set
            {
                if (value.Equals(_lineColor)) return;

                _lineColor = value;
                OnPropertyChanged("LineColor");
            }
        }

        /// <summary>
        /// Gets or sets the color of the ask.
        /// </summary>
        /// <value>The color of the ask.</value>
        public Color AskColor
        {
            get { return _askColor; }
            set
            {
                if (value.Equals(_askColor)) return;

                _askColor = value;
                OnPropertyChanged("AskColor");
            }
        }

		/// <summary>
		/// Gets or sets the bull bar and filling price style.
		/// </summary>
		/// <value>The price style for bulls.</value>
		public PriceStyle PriceStyle
		{
			get { return _priceStyle; }
			set
			{
				// Change detection relies on PriceStyle's own Equals, so whatever equality that
				// type defines decides whether PropertyChanged fires.
				if (value.Equals(_priceStyle)) return;

				_priceStyle = value;
				OnPropertyChanged("PriceStyle");
			}
		}

		/// <summary>
		/// Preset accessors. The setters are private, so only this class can replace a preset, but
		/// the returned objects stay mutable through their public instance setters.
		/// </summary>
		public static ChartSettings DefaultSettingsX
		{
			get { return _defaultSettingsX; }
			private set { _defaultSettingsX = value; }
		}

		public static ChartSettings WhiteSettings
		{
			get { return _whiteSettings; }
			private set { _whiteSettings = value; }
		}

		public static ChartSettings YellowSettings
		{
			get { return _yellowSettings; }
			private set { _yellowSettings = value; }
		}

		public static ChartSettings GreenSettings
		{
			get { return _greenSettings; }
			private set { _greenSettings = value; }
		}

		public static ChartSettings BlackSettings
		{
			get { return _blackSettings; }
			private set { _blackSettings = value; }
		}

		/// <summary>
		/// These four instances are the only ones GetChartSettings chooses between.
		/// </summary>
		public static ChartSettings mFTheme11
		{
			get { return _mFTheme11; }
			private set { _mFTheme11 = value; }
		}

		public static ChartSettings mFTheme12
		{
			get { return _mFTheme12; }
			private set { _mFTheme12 = value; }
		}

		public static ChartSettings mFTheme21
		{
			get { return _mFTheme21; }
			private set { _mFTheme21 = value; }
		}

		public static ChartSettings mFTheme22
		{
			get { return _mFTheme22; }
			private set { _mFTheme22 = value; }
		}

		/// <summary>
		/// Occurs when a property value changes.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Updates the specified other.
		/// </summary>
		/// <param name="other">The other settings.</param>
		public void Update([NotNull]ChartSettings other)
		{
			// Null is rejected before any assignment, so a failed call leaves every property of
			// this instance unchanged.
			if (other == null) throw new ArgumentNullException("other");

			// A color equal to default(Color) is treated as absent, and the current value stays in
			// place. Example: copying from a new ChartSettings whose scroller color was never
			// assigned keeps this instance's scroller color and raises no event for it.
			if (other.ScrollerBackgroundColor != default(Color))
				ScrollerBackgroundColor = other.ScrollerBackgroundColor;

			if (other.TrendBackgroundColor != default(Color))
				TrendBackgroundColor = other.TrendBackgroundColor;

			if (other.TrendStrokeColor != default(Color))
				TrendStrokeColor = other.TrendStrokeColor;

			if (other.DisclaimerColor != default(Color))
				DisclaimerColor = other.DisclaimerColor;

			// Back, fore and grid colors are copied without the default check. A default color in
			// other does overwrite them, unlike the guarded colors above.
			BackColor = other.BackColor;
			ForeColor = other.ForeColor;
			GridColor = other.GridColor;

			if (other.DisclaimerColor != default(Color))
				DisclaimerColor = other.DisclaimerColor;

			// The crosshair color gets the same default guard as the scroller, trend and
			// disclaimer colors.
			if (other.CrossHairsColor != default(Color))
				CrossHairsColor = other.CrossHairsColor;

			// The bar, bull, bear, line and ask colors are also copied unguarded. Each assignment
			// runs its setter, so subscribers get one PropertyChanged per property that actually
			// changed, in the order of these lines.
			BarUpColor = other.BarUpColor;
			BarDownColor = other.BarDownColor;
			BullColor = other.BullColor;
			BearColor = other.BearColor;
			LineColor = other.LineColor;
			AskColor = other.AskColor;

			// PriceStyle is assigned last and as is, so both instances then hold the same
			// PriceStyle value. If PriceStyle is a reference type, they share one object.
			PriceStyle = other.PriceStyle;
		}

		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <returns>A clone of this instance.</returns>
		public ChartSettings Clone()
		{
			// MemberwiseClone makes a shallow copy. Colors and strings are copied, and PriceStyle
			// is copied as a reference if it is a class. The PropertyChanged backing delegate is
			// copied too, so the clone notifies the handlers that were subscribed to the original
			// when it was cloned.
			return (ChartSettings) MemberwiseClone();
		}

		/// <summary>
		/// Called when [property changed].
		/// </summary>
		/// <param name="propertyName">Name of the property.</param>
		protected virtual void OnPropertyChanged(String propertyName)
		{
			// Reading the event into a local first means that a handler removed by another thread
			// between the null check and the call cannot cause a null invocation.
			var handler = PropertyChanged;
			if (handler != null)
			{
				// The sender is this instance, so a listener bound to several settings objects can
				// tell which one changed, and the argument carries the exact name string the
				// setter passed.
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
