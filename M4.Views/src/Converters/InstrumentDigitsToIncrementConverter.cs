/*
 * Turns an instrument's digit count into the smallest price step it can express, which is ten to
 * the power of minus the digit count, returned as a double.
 */
using System;
using System.Windows.Data;
using System.Windows.Markup;
using GALNOTIA.Common.Enums;
using GALNOTIA.Interfaces.UserCode;

namespace GALNOTIA.Views.Converters
{
    [System.Reflection.Obfuscation(Exclude=true, Feature="default", StripAfterObfuscation=false)]
    internal class InstrumentDigitsToIncrementConverter : ParameterlessConverter<InstrumentDigitsToIncrementConverter>
    {
        #region Implementation of IValueConverter

        public override object Convert(object value, Type targetType, object parameter,
                                       System.Globalization.CultureInfo culture)
        {
            if (value == null) return null;

            if (!(value is int)) throw new ArgumentException();

            var digits = (int)value;

            // For example, 5 digits gives 10^-5 = 0.00001 and 0 digits gives 1, while a negative
            // count gives steps larger than 1.
            return Math.Pow(10, -1 * digits);
        }

        #endregion
    }
}
