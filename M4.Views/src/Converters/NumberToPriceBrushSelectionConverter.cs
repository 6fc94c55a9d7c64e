/*
 * Picks a brush from a price theme using three bound inputs: a number, a theme selection and
 * whether the row is selected. The number's sign chooses the positive, negative or zero group of
 * brushes. The priceType property, set in markup, chooses which brush in that group is returned.
 * ProvideValue returns the instance itself, so one object serves as both the markup extension and
 * the converter. Conversion runs one way only.
 */
using System.Windows.Data;
using System;
using System.Windows.Markup;
using GALNOTIA.UserSettings;
using System.Globalization;
using System.Reflection;
namespace GALNOTIA.Views.Converters
{
    /// <summary>
    /// Converts a number to a brush based on whether it is positive or negative.
    /// </summary>
    [Obfuscation(Exclude = true, Feature = "default", StripAfterObfuscation = false)]
    class NumberToPriceBrushSelectionConverter : MarkupExtension, IMultiValueConverter
    {
        /// <summary>
        /// Defaults to ButtonBackgroundNormal when the markup does not set priceType.
        /// </summary>
        PriceTypeEnum priceType_= PriceTypeEnum.ButtonBackgroundNormal;

        /// <summary>
        /// Read on every Convert call, so a change after binding affects the next conversion.
        /// </summary>
        public PriceTypeEnum priceType
        {
            get { return priceType_; }
            set { priceType_ = value; }
        }
        /// <summary>
        /// values[0] - decimal
        /// values[1] - PriceThemeEnum
        /// values[2] - SelectedRow (true|false)
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Any missing, wrong-length or wrongly typed input yields null rather than an
            // exception, so the target gets no brush.
            if (values == null)
                return null;

            if (values.Length != 3)
                return null;

            if (!(values[0] is double || values[0] is decimal || values[0] is int))
                return null;

            if (!(values[1] is PriceThemeEnum))
                return null;

            if (!(values[2] is bool))
                return null;

            // Double, decimal and int are all accepted and widened to decimal, so a single
            // comparison with zero handles each of them; a NaN or infinite double makes the
            // decimal cast throw OverflowException.
            decimal number;
            if (values[0] is decimal)
                number = (decimal)values[0];
            else if (values[0] is double)
                number = (decimal)(double)values[0];
            else
                number = (decimal)((int)values[0]);

            bool isSelectedRow = (bool)values[2];
            // The theme is looked up on each conversion from the enum passed in values[1].
            PriceTheme pt = PriceTheme.GetTheme((GALNOTIA.UserSettings.PriceThemeEnum)values[1]);

            // Example: with priceType BoxBackgroundHighlight, -2.5 returns
            // BoxChangeNegativeHighlightBrush and 0 returns BoxChangeZeroHighlightBrush.
            if (number > 0)
            {
                switch (priceType)
                {
                    case PriceTypeEnum.ButtonBackgroundNormal:
                        return pt.ButtonChangePositiveNormalBrush;
                    case PriceTypeEnum.ButtonBackgroundHighlight:
                        return pt.ButtonChangePositiveHighlightBrush;
                    case PriceTypeEnum.BoxBackgroundNormal:
                        return pt.BoxChangePositiveNormalBrush;
                    case PriceTypeEnum.BoxBackgroundHighlight:
                        return pt.BoxChangePositiveHighlightBrush;
                    case PriceTypeEnum.NumberForeground:
                        return pt.PositiveNumberBrush;
                    // A priceType outside the five handled values returns null in each sign
                    // branch.
                    default:
                        return null;
                }
            }
            else if (number < 0)
            {
                switch (priceType)
                {
                    case PriceTypeEnum.ButtonBackgroundNormal:
                        return pt.ButtonChangeNegativeNormalBrush;
                    case PriceTypeEnum.ButtonBackgroundHighlight:
                        return pt.ButtonChangeNegativeHighlightBrush;
                    case PriceTypeEnum.BoxBackgroundNormal:
                        return pt.BoxChangeNegativeNormalBrush;
                    case PriceTypeEnum.BoxBackgroundHighlight:
                        return pt.BoxChangeNegativeHighlightBrush;
                    case PriceTypeEnum.NumberForeground:
                        return pt.NegativeNumberBrush;
                    default:
                        return null;
                }
            }
            else
            {
                switch (priceType)
                {
                    case PriceTypeEnum.ButtonBackgroundNormal:
                        return pt.ButtonChangeZeroNormalBrush;
                    case PriceTypeEnum.ButtonBackgroundHighlight:
                        return pt.ButtonChangeZeroHighlightBrush;
                    case PriceTypeEnum.BoxBackgroundNormal:
                        return pt.BoxChangeZeroNormalBrush;
                    case PriceTypeEnum.BoxBackgroundHighlight:
                        return pt.BoxChangeZeroHighlightBrush;
                    case PriceTypeEnum.NumberForeground:
                        // Only the zero foreground case depends on row selection: a selected row
                        // gets the theme's selected-row foreground, and any other row gets
                        // ZeroNumberBrush.
                        if (isSelectedRow)
                            return pt.SelectedDataRowForeground;
                        else
                            return pt.ZeroNumberBrush;
                    default:
                        return null;
                }
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Brushes cannot be turned back into the source values, so the binding must be
            // one-way.
            throw new NotSupportedException();
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
