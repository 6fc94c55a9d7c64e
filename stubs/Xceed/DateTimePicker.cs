// Stand-in for Xceed Extended WPF Toolkit's DateTimePicker and DateTimeFormat (Xceed.Wpf.Toolkit):
// a date-time text field whose Custom format is FormatString. It shows InputBase's text box.
using System;
using System.Globalization;
using Xceed.Wpf.Toolkit.Primitives;

namespace Xceed.Wpf.Toolkit
{
    public enum DateTimeFormat
    {
        Custom
    }

    public class DateTimePicker : UpDownBase<DateTime?>
    {
        public DateTimeFormat Format { get; set; }

        protected override DateTime? ConvertTextToValue(string text)
        {
            return string.IsNullOrEmpty(FormatString)
                ? DateTime.Parse(text, CultureInfo.CurrentCulture)
                : DateTime.ParseExact(text, FormatString, CultureInfo.CurrentCulture);
        }
    }
}
