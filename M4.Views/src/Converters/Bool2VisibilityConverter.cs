namespace GALNOTIA.Views.Converters
{
    using System;
    using System.Windows;
    using System.Windows.Data;

    /// <summary>
    /// Converts some boolean value to true or false (Visible or Hidden).
    /// </summary>
    [ValueConversion(typeof(Boolean), typeof(Visibility))]
    public class Bool2VisibilityConverter : MarkupExtensionConverter
    {
        public Bool2VisibilityConverter()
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
            // Null passes through as null instead of being treated as false.
            if (value == null) return null;
            // Only a boxed bool is accepted; a nullable bool with a value boxes to bool and
            // passes.
            if ( !(value is bool) ) throw new ArgumentException();
            var val = (bool)value;
            return val ? TrueValue : FalseValue;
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
            if (value == null) return null;
            if (!(value is Visibility)) throw new ArgumentException();
            var val = (Visibility)value;
            // If TrueValue and FalseValue are equal, this check always wins and false is never
            // returned.
            if (val == TrueValue) return true;
            if (val == FalseValue) return false;
            // Any Visibility other than the two configured ones throws.
            throw new ArgumentException();
        }
        #endregion
    }
}
