/*
 * Formats a price from four bound values: the price, the instrument's digit count, a delta value
 * and a flag that decides whether the delta is appended. The digit count selects a format through
 * ConverterHelper.GetFormat, and the price and the delta both use that format. ProvideValue
 * returns the converter itself, so it can be declared inline in XAML, and it converts one way
 * only.
 */
using System;
using System.Windows.Data;
using System.Windows.Markup;
using GALNOTIA.Common.Enums;
using GALNOTIA.Interfaces.UserCode;

namespace GALNOTIA.Views.Converters
{
    internal class InstrumentDigitsToHighLowFormatConverter : MarkupExtension, IMultiValueConverter
    {
        /// <summary>
        /// When set, a price of exactly zero is shown as this text instead of being formatted; when
        /// null, zero is formatted like any other price.
        /// </summary>
        public string ZeroEqualsPresentation { get; set; }

        #region Implementation of IMultiValueConverter

        public object Convert(object[] values, Type targetType, object parameter,
                              System.Globalization.CultureInfo culture)
        {
            if (values == null) return null;

            // Any other count or mix of types yields null, for example a boxed double as the price
            // or values not yet set during binding.
            if (values.Length == 4 &&
                values[0] is decimal && values[1] is int && values[2] is decimal && values[3] is bool)
            {
                var value = (decimal)values[0];
                var digits = (int)values[1];
                var deltaValue = (decimal)values[2];
                var showDelta = (bool) values[3];

                if (value == 0M && ZeroEqualsPresentation != null) return ZeroEqualsPresentation;

                var format = ConverterHelper.GetFormat(digits);

                var deltaString = deltaValue.ToString(format).Replace(".", "");

                // Only the last two characters of the delta are kept. For example, a delta
                // formatted as 1.2345 becomes 12345 once the point is dropped, and then 45.
                if (deltaString.Length > 2)
                {
                    deltaString = deltaString.Substring(deltaString.Length -2);
                }

                if (showDelta)
                {
                    return value.ToString(format) + "  " + deltaString;    
                }
                
                return value.ToString(format);
            }

            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
                                    System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException("HighLowFormatConverter is one way only");
        }

        #endregion

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
