namespace GALNOTIA.Views.Converters
{
    using System;
    using System.Globalization;
    using System.Reflection;
    using System.Windows.Data;
    using System.Windows.Markup;

    using GALNOTIA.UserSettings;

    /// <summary>
    /// Converts a price into a brush.
    /// </summary>
    [Obfuscation(Exclude = true)]
    internal class NumberToPriceBrushConverter : MarkupExtension, IMultiValueConverter
    {
        #region Properties

        /// <summary>
        /// Gets or sets the price type.
        /// </summary>
        public PriceTypeEnum priceType { get; set; }
        #endregion

        /// <summary>
        /// Picks the theme brush for a positive, negative or zero price change.
        /// </summary>
        /// <returns>
        /// A converted value.If the method returns null, the valid null value is used.
        /// </returns>
        /// <param name="values">The array of values that the source bindings in the <see cref="T:System.Windows.Data.MultiBinding"/> produces. The value <see cref="F:System.Windows.DependencyProperty.UnsetValue"/> indicates that the source binding has no value to provide for conversion.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Any unexpected input gives null, so the target keeps its default brush instead of
            // throwing.
            if (values == null) return null;
            // Expects the change value first and the price theme second.
            if (values.Length != 2) return null;
            // Only decimal, double and int are accepted; float or long values give null.
            if ((!(values[0] is double)) && (!(values[0] is decimal)) && (!(values[0] is int))) return null;
            if (!(values[1] is PriceThemeEnum)) return null;
            decimal d;
            // Everything is widened to decimal before the sign test. A double NaN or one beyond
            // the decimal range throws an OverflowException here.
            if (values[0] is decimal) d = (decimal) values[0];
            else if (values[0] is double) d = (decimal) (double) (double) values[0];
            else d = (decimal) (int) values[0];

            // The theme is read on every call, so changing the bound theme value switches the
            // colours without rebuilding the converter.
            PriceTheme theme = PriceTheme.GetTheme((PriceThemeEnum)values[1]);

            // A positive change chooses from the positive brushes according to priceType.
            if (d > 0)
            {
                switch (priceType)
                {
                    case PriceTypeEnum.ButtonBackgroundNormal:
                        return theme.ButtonChangePositiveNormalBrush;
                    case PriceTypeEnum.ButtonBackgroundHighlight:
                        return theme.ButtonChangePositiveHighlightBrush;
                    case PriceTypeEnum.BoxBackgroundNormal:
                        return theme.BoxChangePositiveNormalBrush;
                    case PriceTypeEnum.BoxBackgroundHighlight:
                        return theme.BoxChangePositiveHighlightBrush;
                    case PriceTypeEnum.NumberForeground:
                        return theme.PositiveNumberBrush;
                    default:
                        // An unlisted priceType gives null rather than a fallback brush; the same
                        // holds for the negative and zero cases.
                        return null;
                }
            }
            // A negative change chooses from the negative brushes.
            if (d < 0)
            {
                switch (priceType)
                {
                    case PriceTypeEnum.ButtonBackgroundNormal:
                        return theme.ButtonChangeNegativeNormalBrush;
                    case PriceTypeEnum.ButtonBackgroundHighlight:
                        return theme.ButtonChangeNegativeHighlightBrush;
                    case PriceTypeEnum.BoxBackgroundNormal:
                        return theme.BoxChangeNegativeNormalBrush;
                    case PriceTypeEnum.BoxBackgroundHighlight:
                        return theme.BoxChangeNegativeHighlightBrush;
                    case PriceTypeEnum.NumberForeground:
                        return theme.NegativeNumberBrush;
                    default:
                        return null;
                }
            }

            // Exactly zero falls through to here; decimal compares 0 and 0.00 as equal.
            switch (priceType)
            {
                case PriceTypeEnum.ButtonBackgroundNormal:
                    return theme.ButtonChangeZeroNormalBrush;
                case PriceTypeEnum.ButtonBackgroundHighlight:
                    return theme.ButtonChangeZeroHighlightBrush;
                case PriceTypeEnum.BoxBackgroundNormal:
                    return theme.BoxChangeZeroNormalBrush;
                case PriceTypeEnum.BoxBackgroundHighlight:
                    return theme.BoxChangeZeroHighlightBrush;
                case PriceTypeEnum.NumberForeground:
                    return theme.ZeroNumberBrush;
                default:
                    return null;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Brushes cannot be mapped back to prices, so two-way bindings are not supported.
            throw new NotSupportedException("UI - style conversion.");
        }

        /// <summary>
        /// Provides value for <see cref="IMultiValueConverter"/> instances
        /// </summary>
        /// <param name="serviceProvider"></param>
        /// <returns></returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Returns this instance, so XAML can set priceType inline.
            return this;
        }
    }
}
