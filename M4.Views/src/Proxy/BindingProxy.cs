using System.Windows;

namespace GALNOTIA.Views.Proxy
{
    /// <summary>
    /// This class serves as a data context bind proxy enabling parent datacontext to be accessible in sub windows
    /// </summary>
    public class BindingProxy : Freezable
    {
        /// <summary>
        /// Fills out freezable base class to suppress error
        /// </summary>
        /// <returns>New binding proxy</returns>
        protected override Freezable CreateInstanceCore()
        {
            // Freezable subclasses must return a fresh instance of their own type here; WPF calls
            // this when it clones or freezes the proxy, so returning a base or shared object would
            // break copies.
            return new BindingProxy();
        }

        /// <summary>
        /// Data dependency property
        /// </summary>
        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof (object), typeof (BindingProxy), new UIPropertyMetadata(null));

        /// <summary>
        /// Data
        /// </summary>
        public object Data
        {
            // Declared as a resource, the proxy inherits the parent's data context, so binding
            // Data to it lets child windows outside the visual tree reach that context.
            get { return GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }
    }
}
