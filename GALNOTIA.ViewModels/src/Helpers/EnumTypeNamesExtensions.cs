using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GALNOTIA.Chart.Settings;
using zaldeMex.Languages;

namespace GALNOTIA.ViewModels
{
    /// <summary>
    /// Lists of enum values with their localized names.
    /// </summary>
    public static class EnumTypeNamesExtensions
    {
        /// <summary>
        /// Each chart price style with the name its LocalizableDescription gives it.
        /// </summary>
        public static IEnumerable<KeyValuePair<ChartPriceStyle, string>> GetPriceStyles(this EnumTypeNames names)
        {
            return Enum.GetValues(typeof(ChartPriceStyle)).Cast<ChartPriceStyle>().Select(style =>
            {
                var description = (DescriptionAttribute)Attribute.GetCustomAttribute(typeof(ChartPriceStyle).GetField(style.ToString()), typeof(DescriptionAttribute));
                return new KeyValuePair<ChartPriceStyle, string>(style, description != null ? description.Description : style.ToString());
            });
        }
    }
}
