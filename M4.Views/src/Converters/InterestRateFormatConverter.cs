namespace GALNOTIA.Views.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using System.Windows.Markup;

    /// <summary>
    /// Formats the interest rate.
    /// </summary>
    internal class InterestRateFormatConverter : MarkupExtension, IMultiValueConverter
    {
        /// <summary>
        /// Gets or sets the zero equals presentation.
        /// </summary>
        public string ZeroEqualsPresentation { get; set; }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A null values array, or any mismatch below, yields null so the binding falls back to
            // its null value.
            if (values == null)
            {
                return null;
            }

            // Expects exactly [decimal rate, int unit]; boxed numbers of other types, such as
            // double, also yield null.
            if (values.Length != 2 || !(values[0] is decimal) || !(values[1] is int))
            {
                return null;
            }

            var considerationRate = (decimal)values[0];
            var unit = (int)values[1];

            // Unit 2 appends a percent sign: rate 1.5 gives "1.5%"; any other unit gives "1.5".
            if (unit == 2)
            {
                // ToString uses the current thread culture, not the culture argument, so the
                // decimal separator follows the thread.
                return considerationRate.ToString() + "%";
            }

            return considerationRate.ToString();
        }

        /// <summary>
        /// Converts the back.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>An object.</returns>
        /// <exception cref="NotSupportedException">Method is not supported.</exception>
        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            // One-way only; any two-way binding using this converter throws.
            throw new NotSupportedException("Method is not supported.");
        }

        /// <summary>
        /// Provides the value.
        /// </summary>
        /// <param name="serviceProvider">The service provider.</param>
        /// <returns>The object value to set on the property where the extension is applied.</returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // The converter is its own markup value, so each XAML use creates a separate instance.
            return this;
        }
    }
}
