/*
 * Passes a value through only if it is an instance of the configured Type, which includes
 * subclasses and interface implementations, and otherwise substitutes NotOfTypeValue. ConvertBack
 * applies the same filter in the other direction.
 */
using System;
using System.Windows.Data;

namespace GALNOTIA.Views.Converters
{
    [ValueConversion(typeof(object), typeof(object))]
    public class OfTypeConverter : MarkupExtensionConverter
    {
        public Type Type { get; set; }

        /// <summary>
        /// This is returned for values that fail the type test, and it is null if left unset.
        /// </summary>
        public object NotOfTypeValue { get; set; }

        #region Implementation of IValueConverter

        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null) return null;

            // Type must be set in markup before the first non-null value arrives, otherwise
            // conversion throws.
            if (Type == null) throw new ArgumentException("Type has to be specified");

            if (Type.IsInstanceOfType(value))
            {
                return value;
            }

            return NotOfTypeValue;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return Convert(value, targetType, parameter, culture);
        }

        #endregion
    }
}
