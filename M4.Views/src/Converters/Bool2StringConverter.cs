/*
 * Converts between a bool and one of two strings given to the constructor, in both directions, for
 * WPF bindings.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace GALNOTIA.Views.Converters
{
    [ValueConversion(typeof(bool), typeof(string))]
    public class Bool2StringConverter : MarkupExtensionConverter
    {

        public Bool2StringConverter(string value1, string value2)
        {
            this.TrueValue = value1;
            this.FalseValue = value2;
        }

        public String TrueValue
        {
            get;
            set;
        }

        public String FalseValue
        {
            get;
            set;
        }


        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null source is treated as false, so it shows FalseValue instead of failing.
            if (value == null)
                return FalseValue;

            if (!(value is bool))
                throw new ArgumentException();

            bool v = (bool)value;
            if (!v)
                return FalseValue;
            else
                return TrueValue;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;

            if (!(value is String))
                throw new ArgumentException();

            String v = (String)value;

            // Matching is exact and case-sensitive, and TrueValue is tested first, so if both
            // strings are equal the result is true; with ("Yes","No"), "yes" matches neither.
            if (v == TrueValue)
                return true;

            if (v == FalseValue)
                return false;

            // Any string other than the two configured ones is rejected.
            throw new ArgumentException();
        }
    }
}
