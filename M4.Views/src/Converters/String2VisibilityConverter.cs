/*
 * Maps a string to a Visibility, with separate configurable results for null, empty and non-empty
 * text. By default only non-empty text is visible, and both null and empty collapse the element.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace GALNOTIA.Views.Converters
{
    [ValueConversion(typeof(string), typeof(Visibility))]
    public class String2VisibilityConverter : MarkupExtensionConverter
    {
        public String2VisibilityConverter()
        {
            EmptyValue = Visibility.Collapsed;
            NullValue = Visibility.Collapsed;
            NonEmptyValue = Visibility.Visible;
        }

        public Visibility EmptyValue { get; set; }

        public Visibility NullValue { get; set; }

        public Visibility NonEmptyValue { get; set; }

        #region Implementation of IValueConverter

        public override object Convert(object value, Type targetType, object parameter,
                                       System.Globalization.CultureInfo culture)
        {
            // Null is checked first so that NullValue and EmptyValue can differ; after this, the
            // IsNullOrEmpty test below only ever sees non-null strings.
            if (value == null) return NullValue;

            // Input that is not a string throws rather than being mapped to a visibility.
            if (!(value is string)) throw new ArgumentException();

            var str = (string)value;

            return string.IsNullOrEmpty(str) ? EmptyValue : NonEmptyValue;
        }

        #endregion
    }
}
