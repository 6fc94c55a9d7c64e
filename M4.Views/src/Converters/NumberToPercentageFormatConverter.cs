namespace GALNOTIA.Views.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using System.Windows.Markup;

    /// <summary>
    /// Converts a number to a percentage format.
    /// </summary>
    internal class NumberToPercentageFormatConverter : MarkupExtension, IMultiValueConverter
    {
        #region Properties

        /// <summary>
        /// Gets or sets the zero == presentation.
        /// </summary>
        public string ZeroEqualsPresentation { get; set; }
        #endregion

        #region Implementations of IMultiValueConverter

        /// <summary>
        /// Converts source values to a value for the binding target object. The data binding engine calls this method when it propagates the values from source bindings to the binding target.
        /// </summary>
        /// <returns>
        /// A converted value.If the method returns null, the valid null value is used.
        /// </returns>
        /// <param name="values">The array of values that the source bindings in the <see cref="T:System.Windows.Data.MultiBinding"/> produces. The value <see cref="F:System.Windows.DependencyProperty.UnsetValue"/> indicates that the source binding has no value to provide for conversion.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Unlike the other converters, bad input returns null instead of throwing.
            if (values == null) return null;

            // Exactly one value is expected, boxed as decimal; a double or int binding returns
            // null.
            if (values.Length != 1 || !(values[0] is decimal))
            {
                return null;
            }

            var num = (decimal)values[0];

            // The precision is fixed at two decimals.
            var i_Digits = 2;

            // A zero value shows the custom text only when ZeroEqualsPresentation is set.
            // Otherwise it is formatted like any other number.
            if (num == 0 && ZeroEqualsPresentation != null)
            {
                return ZeroEqualsPresentation;
            }

            var format = ConverterHelper.GetFormat(i_Digits);
            // The number is already a percentage and is not multiplied by 100, unlike the "P"
            // format. For example, 12.345 gives "12.35%" under the current thread culture, since
            // the culture argument is not used.
            return num.ToString(format) + "%";
        }

        /// <summary>
        /// Converts a binding target value to the source binding values.
        /// </summary>
        /// <returns>
        /// An array of values that have been converted from the target value back to the source values.
        /// </returns>
        /// <param name="value">The value that comes from the binding target.</param>
        /// <param name="targetTypes">The array of types to convert to. The array length indicates the number and types of values that are suggested for the method to return.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // This converter is display-only, so two-way bindings cannot use it.
            throw new NotSupportedException("UI - style conversion.");
        }
        /// <summary>
        /// Provides value for <see cref="IMultiValueConverter"/> instances
        /// </summary>
        /// <param name="serviceProvider"></param>
        /// <returns></returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Returns this same instance, so XAML can use the converter inline as a markup
            // extension.
            return this;
        }

        #endregion
    }

}
