namespace GALNOTIA.Views.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using System.Windows.Markup;

    /// <summary>
    /// Multi-value converter that requires no explicit construction: all markup uses of T share
    /// one instance.
    /// </summary>
    /// <typeparam name="T">The type of the converter.</typeparam>
    public abstract class MultiConverterBase<T> : MarkupExtension, IMultiValueConverter where T : class, new()
    {
        private static readonly T Instance = new T();

        public abstract object Convert(object[] values, Type targetType, object parameter, CultureInfo culture);

        public virtual object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("ConvertBack not supported!");
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return Instance;
        }
    }
}
