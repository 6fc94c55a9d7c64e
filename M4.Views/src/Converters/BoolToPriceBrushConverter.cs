/*
 * Multi-binding converter that picks the background brush for a buy or sell price control from its
 * selected flag and the current price theme.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;
using GALNOTIA.Common.Enums;
using GALNOTIA.UserSettings;

namespace GALNOTIA.Views.Converters
{
    public class BoolToPriceBrushConverter : MarkupExtension, IMultiValueConverter
    {
        /// <summary>
        /// Side this converter instance serves, set for each use in XAML; ProvideValue hands back
        /// this same instance, so the setting is kept.
        /// </summary>
        public TradeSide BuySell { get; set; }

        #region Implementation of IMultiValueConverter

        /// <summary>
        /// Returns null unless exactly two values arrive, a bool first and a PriceThemeEnum second,
        /// so a binding that is still unresolved yields no brush.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null)
            {
                return null;
            }

            if (values.Length != 2)
            {
                return null;
            }

            if (!(values[0] is bool))
            {
                return null;
            }

            if (!(values[1] is PriceThemeEnum))
            {
                return null;
            }

            bool isSelected = (bool) values[0];
            // Resolves the enum to the theme object that holds the three backgrounds used below.
            PriceTheme priceTheme = PriceTheme.GetTheme((PriceThemeEnum) values[1]);

            if (isSelected)
            {
                // Only TradeSide.Sell gets BuyBackground; every other side value gets
                // SellBackground.
                if (BuySell == TradeSide.Sell)
                    return priceTheme.BuyBackground;

                return priceTheme.SellBackground;
            }
            // Every unselected control uses one shared brush, whatever its side.
            return priceTheme.BuySellUnselectedBackground;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Binding is one way only.");
        }

        #endregion

        #region Overrides of MarkupExtension

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        #endregion
    }
}
