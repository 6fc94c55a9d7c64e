/*
 * Maps a PriceAlertGoodTill binding value to its localized display name from EnumTypeNames,
 * returning null for a null value.
 */
namespace GALNOTIA.Views.Converters
{
    using System;
    using System.Globalization;
    using GALNOTIA.Common.Enums;
    using zaldeMex.Languages;

    /// <summary>
    /// Converts the Goodtill enum to viewmodel
    /// </summary>
    internal class MapPriceAlertGoodTillConverter : MarkupExtensionConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            // The cast throws InvalidCastException for a value of an incompatible type.
            var instrument = (PriceAlertGoodTill)value;

            switch (instrument)
            {
                case PriceAlertGoodTill.Day:
                    return EnumTypeNames.GOODTILL_TODAY;
                case PriceAlertGoodTill.Week:
                    return EnumTypeNames.GOODTILL_WEEK;
                case PriceAlertGoodTill.Month:
                    return EnumTypeNames.GOODTILL_MONTH;
                // Unmatched values show the month name, the same text Month itself gets.
                default:
                    return EnumTypeNames.GOODTILL_MONTH;
            }
        }
    }
}
