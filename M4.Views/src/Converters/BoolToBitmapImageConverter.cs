namespace GALNOTIA.Views.Converters
{
    using System;
    using System.Windows.Data;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// Converts some boolean value to true or false (Image object).
    /// </summary>
    [ValueConversion(typeof(Boolean), typeof(BitmapImage))]
    public class BoolToBitmapImageConverter : MarkupExtensionConverter
    {
        #region Properties

        /// <summary>
        /// The image returned when receiving True.
        /// </summary>
        public BitmapImage TrueValue { get; set; }

        /// <summary>
        /// The image returned when receiving False.
        /// </summary>
        public BitmapImage FalseValue { get; set; }

        #endregion

        #region IValueConverter Members

        /// <summary>
        /// Value to convert
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns></returns>
        public override object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null yields null, so no image is shown, rather than the false image.
            if (value == null) return null;
            if (!(value is bool)) throw new ArgumentException();
            // When neither image property is set, both branches return null.
            return ((bool)value) ? TrueValue : FalseValue;
        }

        #endregion
    }

}
