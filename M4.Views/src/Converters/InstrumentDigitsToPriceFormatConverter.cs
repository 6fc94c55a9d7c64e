namespace GALNOTIA.Views.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using System.Windows.Markup;

    /// <summary>
    /// Formats the price by using the instrument digits.
    /// </summary>
    internal class InstrumentDigitsToPriceFormatConverter : MarkupExtension, IMultiValueConverter
    {
        /// <summary>
        /// Gets or sets the zero equals presentation.
        /// </summary>
        /// <value>
        /// The zero equals presentation.
        /// </value>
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
            if (values == null)
            {
                return null;
            }

            // Expects exactly [decimal price, int instrument digits]; anything else yields null
            // rather than throwing.
            if (values.Length != 2 || !(values[0] is decimal) || !(values[1] is int))
            {
                return null;
            }

            var price = (decimal)values[0];
            var instrumentDigits = (int)values[1];

            // A zero price shows ZeroEqualsPresentation when it is set, even to an empty string;
            // when it is null, zero is formatted like any other price.
            if (price == 0 && this.ZeroEqualsPresentation != null)
            {
                return this.ZeroEqualsPresentation;
            }

            // The digit count picks the format string, so prices of one instrument line up to the
            // same number of decimals.
            var format = ConverterHelper.GetFormat(instrumentDigits);

            // Formatting uses the current thread culture rather than the culture argument.
            return price.ToString(format);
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
            // One-way only; two-way bindings with this converter throw.
            throw new NotSupportedException("Method is not supported.");
        }

        /// <summary>
        /// When implemented in a derived class, returns an object that is provided as the value of the target property for this markup extension.
        /// </summary>
        /// <param name="serviceProvider">A service provider helper that can provide services for the markup extension.</param>
        /// <returns>
        /// The object value to set on the property where the extension is applied.
        /// </returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Returning itself lets XAML use the converter inline without a resource entry.
            return this;
        }
    }
}
