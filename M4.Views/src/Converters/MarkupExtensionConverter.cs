namespace GALNOTIA.Views.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using System.Windows.Markup;

    /// <summary>
    /// Markup creating converter.
    /// A create converter can be instantiated in markup as opposed to a usual converter
    /// that cannot.
    /// </summary>
    public abstract class MarkupExtensionConverter : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// When implemented in a derived class, converts a value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public abstract object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        
        /// <summary>
        /// When implemented in a derived class, converts a value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Virtual so a subclass that supports two-way binding can override it; by default,
            // converting back throws.
            throw new NotSupportedException("ConvertBack not supported!");
        }

        /// <summary>
        /// When implemented in a derived class, returns an object that is provided as the
        /// value of the target property for this markup extension.
        /// </summary>
        /// <param name="serviceProvider">A service provider helper that can provide
        /// services for the markup extension.</param>
        /// <returns>
        /// The object value to set on the property where the extension is applied.
        /// </returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Each markup use yields a new converter instance; ParameterlessConverter overrides
            // this to share one instance.
            return this;
        }
    }
}
