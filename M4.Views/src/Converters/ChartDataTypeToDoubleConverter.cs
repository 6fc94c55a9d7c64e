/*
 * Maps a numeric binding value to a ChartDataType and back, converting through int in both
 * directions.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Windows.Data;
using GALNOTIA.StockChartX;

namespace GALNOTIA.Views.Converters
{
    [Obfuscation(Exclude = true)]
    [ValueConversion(typeof(double), typeof(ChartDataType))]
    class ChartDataTypeToDoubleConverter : ParameterlessConverter<ChartDataTypeToDoubleConverter>
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The double is truncated before the enum cast, so 2.7 becomes member 2; a null source
            // yields the boxed int 1.
            return value == null ? (object)1 : (ChartDataType)(int)(double)value;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Value must be a ChartDataType; the result is an int, not a double.
            return (int)(ChartDataType)value;
        }
    }
}
