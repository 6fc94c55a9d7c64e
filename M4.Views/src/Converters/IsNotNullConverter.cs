namespace GALNOTIA.Views.Converters
{
    /// <summary>
    /// Converter that returns True when the element is set, and False when it's not.
    /// </summary>
    public class IsNotNullConverter : ParameterlessConverter<IsNotNullConverter>
    {
        #region IValueConverter Members

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        public override object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // This never returns null, so the target always gets a bool, even for a null source.
            return value != null;
        }

        #endregion
    }

}
