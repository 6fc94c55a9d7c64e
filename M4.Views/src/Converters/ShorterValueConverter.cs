/*
 * Shortens large decimals for display: values above one million become millions with a trailing M,
 * and values above one thousand become thousands with a trailing K, each rounded to two decimals.
 * Smaller values and values that are not decimals pass through unchanged.
 */
using System;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows;
using System.Runtime;

namespace GALNOTIA.Views.Converters
{
    public class ShorterValueConverter : ParameterlessConverter<ShorterValueConverter>
    {
        #region Implementation of IValueConverter

        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null) return null;

            if (!(value is decimal)) return value;

            var val = (decimal) value;

            const int KboundaryCond = 1000000;

            if (val > KboundaryCond)
            {
                // For example, 2,345,678 gives 2.35M, while exactly 1,000,000 is not above the
                // bound and shows as 1000K.
                return Math.Round(val / KboundaryCond, 2).ToString() + "M";
            }

            if (val > 1000)
            {
                return Math.Round(val / 1000, 2) + "K";
            }

            return value;
        }

        #endregion
    }
}
