namespace GALNOTIA.Views.Converters
{
    using System;
    using System.Windows.Data;

    /// <summary>
    /// Converts some boolean value to one of two objects.
    /// </summary>
    [ValueConversion(typeof(Boolean), typeof(object))]
    public class BoolToObjectConverter : MarkupExtensionConverter
    {
        #region Properties

        /// <summary>
        /// The object returned when receiving True.
        /// </summary>
        public object TrueValue { get; set; }

        /// <summary>
        /// The object returned when receiving False.
        /// </summary>
        public object FalseValue { get; set; }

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
            // A null source gives null, not FalseValue; any non-bool value throws.
            if (value == null) return null;
            if (!(value is Boolean)) throw new ArgumentException();
            // The stored objects are returned as they are, so every binding using this instance
            // shares them.
            return ((bool)value) ? TrueValue : FalseValue;
        }

        #endregion
    }

}
