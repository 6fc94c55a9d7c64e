/*
 * Wraps a string in TitleFormat, which by default puts a tilde in front, so Chart becomes ~Chart.
 * The format can be replaced in markup, and the value only appears if the format contains a {0}
 * placeholder.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace GALNOTIA.Views.Converters
{
    [ValueConversion(typeof(string), typeof(string))]
    public class TitleStringConverter : MarkupExtensionConverter
    {
        public TitleStringConverter()
        {
            TitleFormat = "~{0}";
        }

        public string TitleFormat { get; set; }

        public override object Convert(object value, Type targetType, object parameter,
                                       System.Globalization.CultureInfo culture)
        {
            if (value == null) return null;

            // Values that are not strings throw instead of being formatted.
            if (!(value is string)) throw new ArgumentException();

            return string.Format(TitleFormat, value);
        }
    }
}
