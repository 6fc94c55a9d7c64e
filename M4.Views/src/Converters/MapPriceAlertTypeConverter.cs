/*
 * Maps a PriceAlertTypeEnum binding value to its localized display name from EnumTypeNames,
 * returning null for a null value.
 */
namespace GALNOTIA.Views.Converters
{
    using System;
    using System.Globalization;
    using GALNOTIA.Common.Enums;
    using zaldeMex.Languages;

    /// <summary>
    /// Converts PriceAlert Type enum to viewmodel property
    /// </summary>
    internal class MapPriceAlertTypeConverter : MarkupExtensionConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            // The cast throws InvalidCastException for a value of an incompatible type.
            var instrument = (PriceAlertTypeEnum)value;

            switch (instrument)
            {
                // The plain HIGHER and LOWER members map to bid names, while the _ASK members map
                // to ask names.
                case PriceAlertTypeEnum.PRICE_HIGHER:
                    return EnumTypeNames.PRICEALERT_BID_HIGHER;
                case PriceAlertTypeEnum.PRICE_LOWER:
                    return EnumTypeNames.PRICEALERT_BID_LOWER;
                case PriceAlertTypeEnum.PRICE_HIGHER_ASK:
                    return EnumTypeNames.PRICEALERT_ASK_HIGHER;
                case PriceAlertTypeEnum.PRICE_LOWER_ASK:
                    return EnumTypeNames.PRICEALERT_ASK_LOWER;
                // Unmatched values display as the bid-higher name, indistinguishable from
                // PRICE_HIGHER.
                default:
                    return EnumTypeNames.PRICEALERT_BID_HIGHER;
            }
        }
    }
}
