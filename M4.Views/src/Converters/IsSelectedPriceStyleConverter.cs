/*
 * Compares two bound ChartPriceStyle values and returns true when they are equal, which lets an
 * item tell whether its price style matches the current one.
 */
using System;
using GALNOTIA.Chart.Settings;

namespace GALNOTIA.Views.Converters
{
    [System.Reflection.Obfuscation(Exclude = true, Feature = "default", StripAfterObfuscation = false)]
    internal class IsSelectedPriceStyleConverter : MultiConverterBase<IsSelectedPriceStyleConverter>
    {
        public override object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values == null) return false;

            // A binding with other than two values is treated as a setup error and throws, while
            // two values of the wrong type simply give false.
            if ( values.Length != 2 ) throw new ArgumentException();

            if( ! (values[0] is ChartPriceStyle) || ! (values[1] is ChartPriceStyle) ) return false;

            var priceStyle1 = (ChartPriceStyle)values[0];
            var priceStyle2 = (ChartPriceStyle)values[1];

            return priceStyle1 == priceStyle2;
        }
    }
}
