namespace GALNOTIA.Views.Converters
{
    using System;

    public class InverseBooleanConverter : ParameterlessConverter<InverseBooleanConverter>
    {
        #region IValueConverter Members
        /// <summary>
        /// Convert method
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType"></param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns></returns>
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null is passed through as null, not inverted.
            if (value == null) return null;
            // Only bool is accepted; a string such as "True" throws.
            if (!(value is bool)) throw new ArgumentException();
            return !((bool)value);
        }
        /// <summary>
        /// Cponvert back method
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType"></param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns></returns>
        public override object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null) return null;
            if (!(value is bool)) throw new ArgumentException();
            // Negation is its own inverse, so ConvertBack repeats Convert exactly.
            return !((bool)value);
        }

        #endregion
    }
}
