/*
 * Builds a window title from a name and a flag, marking the name when the flag is set.
 */
namespace GALNOTIA.Views.Converters
{
    using System;
    using System.Globalization;

    public class DocumentTitleConverter : MultiConverterBase<DocumentTitleConverter>
    {
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null) return null; // It's OK to have nulls. Just ignore.
            if (values.Length != 2) throw new ArgumentException();
            // Exactly two values are accepted, the title string first and the bool second;
            // anything else throws.
            if (!(values[0] is string) || !(values[1] is bool)) throw new ArgumentException();
            if ((bool)values[1])
            {
                // For example, "Report" with true gives "Report *".
                return values[0] + " *";
            } 
            return values[0];
        }
    }
}
