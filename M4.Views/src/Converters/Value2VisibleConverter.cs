namespace GALNOTIA.Views.Converters
{
    using System;
    using System.Windows;
    using System.Windows.Data;

    /// <summary>
    /// Converts some value to true or false (Visible or Hidden).
    /// </summary>
    [ValueConversion(typeof(String), typeof(Visibility))]
    public class Value2VisibleConverter : MarkupExtensionConverter
    {
        /// <summary>
        /// The defaults match the documented fallbacks; XAML may override either property after
        /// construction.
        /// </summary>
        public Value2VisibleConverter()
        {
            TrueValue = Visibility.Visible;
            FalseValue = Visibility.Collapsed;
        }

        #region Properties

        /// <summary>
        /// When TrueValue is provided, the method will return it when receiving True. If not, it will return Visibility.Visible.
        /// </summary>
        public Visibility TrueValue { get; set; }

        /// <summary>
        /// When FalseValue is provided, the method will return it when receiving False. If not, it will return Visibility.Collapsed.
        /// </summary>
        public Visibility FalseValue { get; set; }

        /// <summary>
        /// Value to compare with
        /// </summary>
        public string ExpectedValue { get; set; }

        #endregion

        #region IValueConverter Members

        /// <summary>
        /// Value to convert
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns></returns>
        public override object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null source yields null rather than FalseValue, so the binding falls back to the
            // target's default.
            if (value == null) return null;
            // ExpectedValue must be set before the first non-null value arrives, and the source
            // must be a string; any other type throws on the cast.
            bool equal = ExpectedValue.Equals((string)value);
            return equal ? TrueValue : FalseValue;
        }

        /// <summary>
        /// Convert back method
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns></returns>
        public override object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // ConvertBack yields a bool, not the compared string, so a two-way binding hands the
            // source true or false.
            if (value == null) return null;
            if (!(value is Visibility)) throw new ArgumentException();
            var val = (Visibility)value;
            // TrueValue is checked first, so when both properties hold the same Visibility the
            // result is always true.
            if (val == TrueValue) return true;
            if (val == FalseValue) return false;
            // A Visibility matching neither configured value, such as Hidden with the defaults,
            // cannot be mapped back.
            throw new ArgumentException();
        }
        #endregion
    }
}
