/*
 * Turns a chart price style into its display name from the localized EnumTypeNames table, and
 * turns a style/name pair back into the style.
 */
using System;
using System.Globalization;
using GALNOTIA.Chart.Settings;
using zaldeMex.Languages;

namespace GALNOTIA.Views.Converters
{
    class MapPriceStyleConverter : MarkupExtensionConverter
    {
        #region Implementation of IValueConverter

        public override object Convert(object ivValue, Type teType, object ipParameter, CultureInfo clCulture)
        {
            if (ivValue == null)
            {
                return null;
            }

            // A non-null value that cannot be unboxed to ChartPriceStyle throws
            // InvalidCastException here.
            var ps = (ChartPriceStyle) ivValue;
            switch (ps)
            {
                case ChartPriceStyle.Bar:
                    return EnumTypeNames.PRICE_STYLE_Bar;
                case ChartPriceStyle.BarHLC:
                    return EnumTypeNames.PRICE_STYLE_BarHLC;
                case ChartPriceStyle.Candle:
                    return EnumTypeNames.PRICE_STYLE_Candle;
                case ChartPriceStyle.HeikinAshi:
                    return EnumTypeNames.PRICE_STYLE_HeikinAshi;
                case ChartPriceStyle.Line:
                    return EnumTypeNames.PRICE_STYLE_Line;
            }

            // Styles not listed above map to an empty string, not to null.
            return string.Empty;
        }

        public override object ConvertBack(object ivValue, Type teType, object ipParameter, CultureInfo clCulture)
        {
            // ConvertBack expects the whole key/value pair rather than the display string, and
            // returns only its key; any other value makes this cast throw.
            var kvp = (System.Collections.Generic.KeyValuePair<ChartPriceStyle, string>) ivValue;
            return kvp.Key;
        }

        #endregion

    }
}
