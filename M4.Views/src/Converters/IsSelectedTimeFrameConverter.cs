/*
 * Returns true when two bound TimeFrame values are equal, which lets an entry tell whether it
 * matches the selected time frame.
 */
using System;
using GALNOTIA.Common.Enums;
using GALNOTIA.Chart.Settings;

namespace GALNOTIA.Views.Converters
{
    [System.Reflection.Obfuscation(Exclude = true, Feature = "default", StripAfterObfuscation = false)]
    internal class IsSelectedTimeFrameConverter : MultiConverterBase<IsSelectedTimeFrameConverter>
    {
        public override object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values == null) return false;

            if ( values.Length != 2 ) throw new ArgumentException();

            // Null or non-TimeFrame values, such as an unset binding, give false instead of an
            // error; only a wrong value count throws.
            if (values[0] == null || values[1] == null) return false;

            if (! (values[0] is TimeFrame) || ! (values[1] is TimeFrame) ) return false;

            var timeframe1 = (TimeFrame)values[0];
            var timeframe2 = (TimeFrame)values[1];

            return timeframe1 == timeframe2;
        }
    }
}
