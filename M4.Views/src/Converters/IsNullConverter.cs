/*
 * Binding converter returning true for a null value and false otherwise, served as one shared
 * instance.
 */
namespace GALNOTIA.Views.Converters
{
    using System.Globalization;

    public class IsNullConverter : ParameterlessConverter<IsNullConverter>
    {
        public override object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            return value == null;
        }
    }
}
