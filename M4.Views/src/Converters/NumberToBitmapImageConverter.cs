namespace GALNOTIA.Views.Converters
{
    using System;
    using System.Windows.Data;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// Converts a number to either positive, negative or neutral image
    /// </summary>
    [ValueConversion(typeof(decimal), typeof(BitmapImage))]
    public class NumberToBitmapImageConverter : MarkupExtensionConverter
    {
        #region Properties

        /// <summary>
        /// Any of the three images left unset makes its case return null.
        /// </summary>
        public BitmapImage PositiveValue { get; set; }
        public BitmapImage NegativeValue { get; set; }
        public BitmapImage ZeroValue { get; set; }
        #endregion

        #region Implementations of IValueConverter

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <returns>
        /// A converted value.If the method returns null, the valid null value is used.
        /// </returns>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null) return null;

            // The source must be a boxed decimal; a double or int throws on this unboxing cast.
            var number = (decimal) value;
            if (number > 0) return PositiveValue;
            if (number < 0) return NegativeValue;
            // Only exactly zero reaches here.
            return ZeroValue;
        }
        #endregion
    }

}
