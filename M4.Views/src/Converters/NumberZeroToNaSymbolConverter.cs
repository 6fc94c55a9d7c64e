/*
 * Shows positive numbers and blanks out zero, negative and non-numeric values by returning an
 * empty string. Converting back parses the text and turns anything empty, unparsable or not
 * positive into 0. Double and int inputs are widened to decimal first, so a value that is not
 * blank is always returned as a decimal.
 */
using System;
using System.Windows.Data;

namespace GALNOTIA.Views.Converters
{
    public class NumberZeroToNaSymbolConverter : ParameterlessConverter<NumberZeroToNaSymbolConverter>
    {
        #region Implementation of IValueConverter
        
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return null;

            if(! (value is double || value is decimal || value is int))
                return "";

            decimal decimalValue;

            if (value is decimal)
                decimalValue = (decimal)value;
            else if (value is double)
                decimalValue = (decimal)(double)value;
            else
                decimalValue = (decimal)(int)value;

            // Zero and negatives blank alike; for example -5 and 0 both display as an empty
            // string.
            if (decimalValue <= 0M)
                return "";

            return decimalValue;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null) return 0M;

            var s = (string)value;

            if (s == String.Empty) return 0M;

            decimal d;
            // TryParse uses the current culture. Input such as -3 parses but is clamped to 0, so
            // the source never receives a negative value.
            if (decimal.TryParse(s, out d))
                return d > 0M ? d : 0M;

            return 0M;
        }

        #endregion
    }
}
