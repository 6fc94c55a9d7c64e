/*
 * Maps an integer digit count to the format string that ConverterHelper.GetFormat builds for it,
 * so bound prices can be shown with the instrument's precision; a null input passes through as
 * null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using GALNOTIA.Common.Enums;
using GALNOTIA.Interfaces.UserCode;

namespace GALNOTIA.Views.Converters
{
    internal class InstrumentDigitsToFormatConverter : ParameterlessConverter<InstrumentDigitsToFormatConverter>
    {
        #region Implementation of IValueConverter
        
        public override object Convert(object value, Type targetType, object parameter,
                                       System.Globalization.CultureInfo culture)
        {
            if (value == null) return null;

            // Anything other than a boxed int is rejected with an exception rather than silently
            // formatted, including a long or a count stored as text.
            if (!(value is int)) throw new ArgumentException();

            var digits = (int)value;

            return ConverterHelper.GetFormat(digits);
        }

        #endregion
    }
}
