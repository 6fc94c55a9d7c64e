/*
 * Maps a WithdrawalStatusEnum binding value to its localized status name from EnumTypeNames,
 * returning null for a null value; as a markup extension it can be created inline in XAML and
 * supports only one-way conversion.
 */
namespace GALNOTIA.Views.Converters
{
    using System;
    using System.Globalization;
    using GALNOTIA.Common.Enums;
    using zaldeMex.Languages;

    internal class MapWithdrawalStatusConverter : MarkupExtensionConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            // The cast throws InvalidCastException for a value of an incompatible type.
            var instrument = (WithdrawalStatusEnum)value;

            switch (instrument)
            {
                case WithdrawalStatusEnum.PROCESSING:
                    return EnumTypeNames.WITHDRAW_STATUS_PROCESSING;
                case WithdrawalStatusEnum.VERIFIED:
                    return EnumTypeNames.WITHDRAW_STATUS_VERIFIED;
                case WithdrawalStatusEnum.CONFIRMED:
                    return EnumTypeNames.WITHDRAW_STATUS_CONFIRMED;
                case WithdrawalStatusEnum.REJECTED:
                    return EnumTypeNames.WITHDRAW_STATUS_REJECTED;
                case WithdrawalStatusEnum.CANCELED:
                    return EnumTypeNames.WITHDRAW_STATUS_CANCELED;
                // Unmatched values show the processing name, the same text PROCESSING gets.
                default:
                    return EnumTypeNames.WITHDRAW_STATUS_PROCESSING;
            }
        }
    }
}
