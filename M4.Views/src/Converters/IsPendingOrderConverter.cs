/*
 * Reports whether a trade type counts as pending, and here only the two market-if-touched types
 * do. Passing the string Inverse as the converter parameter flips the result, so one converter can
 * give both the flag and its opposite.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using GALNOTIA.Common.Enums;

namespace GALNOTIA.Views.Converters
{
    [ValueConversion(typeof(TradeType), typeof(bool))]
    internal class IsPendingOrderConverter : ParameterlessConverter<IsPendingOrderConverter>
    {
        /// <summary>
        /// This is compared with the parameter ignoring case, so "inverse" also flips the result; a
        /// parameter that is not a string is ignored.
        /// </summary>
        public static string Inverse = "Inverse";

        #region Implementation of IValueConverter

        public override object Convert(
            object value, Type targetType, object parameter, 
            System.Globalization.CultureInfo culture)
        {
            if (value == null) return null;

            if (!(value is TradeType)) throw new ArgumentException();

            var status = false;

            var tradeType = (TradeType)value;

            // Every other TradeType, including any added later, leaves status false.
            if (tradeType == TradeType.MarketIfTouched || tradeType == TradeType.MarketIfTouchedMarketClose)
            {
                status = true;
            }

            if (parameter is string && ((string)parameter).Equals(Inverse, StringComparison.InvariantCultureIgnoreCase))
            {
                return !status;
            }
            return status;
        }

        #endregion
    }
}
