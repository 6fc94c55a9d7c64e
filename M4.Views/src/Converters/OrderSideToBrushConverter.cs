/*
 * Picks one of three configurable brushes for a trade side: Buy, Sell, or Unknown for any other
 * TradeSide value. All three start as WhiteSmoke, so the sides look the same until markup assigns
 * other brushes.
 */
using System;
using System.Windows.Media;
using GALNOTIA.Common.Enums;

namespace GALNOTIA.Views.Converters
{
    [System.Reflection.Obfuscation(Exclude = true, Feature = "default", StripAfterObfuscation = false)]
    internal class OrderSideToBrushConverter : MarkupExtensionConverter
    {
        public OrderSideToBrushConverter()
        {
            Buy = Sell = Unknown = Brushes.WhiteSmoke;
        }

        public Brush Buy { get; set; }

        public Brush Sell { get; set; }

        public Brush Unknown { get; set; }

        #region Implementation of IValueConverter

        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null) return null;

            // A null value passes through as null, but any value that is not a TradeSide throws.
            if (!(value is TradeSide)) throw new ArgumentException();

            var orderSide = (TradeSide)value;

            switch (orderSide)
            {
                case TradeSide.Buy:
                    return Buy;
                case TradeSide.Sell:
                    return Sell;
                // Any TradeSide other than Buy and Sell falls through to the Unknown brush,
                // including undefined numeric enum values.
                default:
                    return Unknown;
            }
        }

        #endregion
    }
}
