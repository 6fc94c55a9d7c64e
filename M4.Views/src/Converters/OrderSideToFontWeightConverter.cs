/*
 * Makes text bold when the bound trade side equals BoldedTradeSide and normal otherwise. The side
 * to bold defaults to Buy and can be changed in markup.
 */
using System;
using System.Windows;
using System.Windows.Data;
using GALNOTIA.Common.Enums;

namespace GALNOTIA.Views.Converters
{
    [ValueConversion(typeof(TradeSide), typeof(FontWeight))]
    internal class OrderSideToFontWeightConverter : MarkupExtensionConverter
    {
        public OrderSideToFontWeightConverter()
        {
            BoldedTradeSide = TradeSide.Buy;
        }

        public TradeSide BoldedTradeSide { get; set; }

        #region Implementation of IValueConverter

        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null) return null;

            // A null value passes through as null, but a value that is not a TradeSide throws
            // instead of falling back to normal weight.
            if (!(value is TradeSide)) throw new ArgumentException();

            var orderSide = (TradeSide)value;

            if (orderSide == BoldedTradeSide) return FontWeights.Bold;

            return FontWeights.Normal;

        }

        #endregion
    }
}
