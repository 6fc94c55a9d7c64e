/*
 * Maps an EventSoundEnum binding value to its localized display name from EnumTypeNames, returning
 * null for a null value.
 */
namespace GALNOTIA.Views.Converters
{
    using System;
    using System.Globalization;
    using GALNOTIA.Common.Enums;
    using zaldeMex.Languages;

    /// <summary>
    /// Converts the events sounds for the combobox
    /// </summary>
    internal class MapEventSoundConverter : MarkupExtensionConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            // This unboxing cast throws InvalidCastException when the value's type is incompatible
            // with EventSoundEnum.
            var instrument = (EventSoundEnum)value;

            switch (instrument)
            {
                case EventSoundEnum.DEAL_EVENT:
                    return EnumTypeNames.DEAL_EVENT;
                case EventSoundEnum.ORDER_EVENT:
                    return EnumTypeNames.ORDER_EVENT;
                case EventSoundEnum.ASK_ALERT_EVENT:
                    return EnumTypeNames.ASK_ALERT_EVENT;
                case EventSoundEnum.BID_ALERT_EVENT:
                    return EnumTypeNames.BID_ALERT_EVENT;
                case EventSoundEnum.LOST_CONNECTION:
                    return EnumTypeNames.LOST_CONNECTION;
                // Any value without its own case, such as an undefined number cast to the enum,
                // falls back to the deal-event name.
                default:
                    return EnumTypeNames.DEAL_EVENT;
            }
        }
    }
}
