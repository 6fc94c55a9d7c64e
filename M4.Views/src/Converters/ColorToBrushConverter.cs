/*
 * Turns a Color into a new SolidColorBrush, and reads the Color back out of such a brush.
 */
namespace GALNOTIA.Views.Converters
{
    using System;
    using System.Windows.Data;
    using System.Windows.Media;

    public class ColorToBrushConverter : IValueConverter
    {

        public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            var source = (Color)value;
            return new SolidColorBrush(source);
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // Null or any other brush type makes this cast throw, so the target must hold a
            // SolidColorBrush.
            var source = (SolidColorBrush)value;
            return source.Color;
        }
    }
}
