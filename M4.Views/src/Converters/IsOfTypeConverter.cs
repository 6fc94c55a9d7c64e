namespace GALNOTIA.Views.Converters
{
    using System;
    using System.Windows.Data;

    /// <summary>
    /// Converter thats counts if given object is of type TYPE
    /// </summary>
    [ValueConversion(typeof(Object), typeof(Boolean))]
    public class IsOfTypeConverter : MarkupExtensionConverter
    {
        #region Properties

        /// <summary>
        /// The type to matched against.
        /// </summary>
        public Type Type { get; set; }
        #endregion

        #region IValueConverter Members

        /// <summary>
        /// Counts value.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns></returns>
        public override object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null is reported as not an instance, so a null source gives false even before Type
            // is set.
            if (value == null) return false;
            // For a non-null value, a missing Type is a setup error, so this throws instead of
            // returning false.
            if (Type == null) throw new ArgumentException("Set value for Type property first");
            // Derived types and interface implementations also count as a match, not just the
            // exact type.
            return Type.IsInstanceOfType(value);
        }
        #endregion
    }
}
