namespace GALNOTIA.Views.Converters
{
    using System;

    /// <summary>
    /// Converter that requires no explicit construction.
    /// </summary>
    /// <typeparam name="T">The type of the converter.</typeparam>
    public abstract class ParameterlessConverter<T> : MarkupExtensionConverter where T : class, new()
    {
        /// <summary>
        /// The field holding the instance.
        /// </summary>
        private static readonly T Instance = new T();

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
            // All markup uses of T share this one static instance, so T must hold no per-binding
            // state.
            return Instance;
        }
    }
}
