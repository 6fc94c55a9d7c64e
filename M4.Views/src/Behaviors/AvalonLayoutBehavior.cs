/*
 * Connects a window's AvalonDock DockingManager to a layout provider given through the
 * LayoutProvider dependency property. When the property receives a non-null provider, the behavior
 * subscribes to its save and load requests. Saving serializes the current dock layout to XML
 * bytes; loading rebuilds the layout from such bytes and asks the provider for each pane's content
 * by its content id. The associated window must be a MainView, because the DockingManager is read
 * from its dockManager field.
 */
using System.IO;
using System.Windows;
using System.Windows.Interactivity;
using GALNOTIA.ViewModelInterfaces;
using Xceed.Wpf.AvalonDock.Layout.Serialization;

namespace GALNOTIA.Views.Behaviors
{
    internal class AvalonLayoutBehavior : Behavior<Window>
    {        
        private static readonly PropertyMetadata ILayoutProviderPropertyMetadata = new PropertyMetadata(null, LayoutProviderChangedHandler);
        public static readonly DependencyProperty LayoutProviderProperty = DependencyProperty.Register("LayoutProvider", typeof(ILayoutProvider), typeof(AvalonLayoutBehavior), ILayoutProviderPropertyMetadata);        

        public ILayoutProvider LayoutProvider
        {
            get
            {
                return (ILayoutProvider)GetValue(LayoutProviderProperty);
            }
            set
            {
                SetValue(LayoutProviderProperty, value);
            }
        }
        private static void LayoutProviderChangedHandler(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var behavior = d as AvalonLayoutBehavior;
            if (behavior != null)
            {
                behavior.LayoutProviderChanged((ILayoutProvider)e.NewValue);
            }
        }

        /// <summary>
        /// Read when the layout is saved or loaded, because the behavior attaches before the window's
        /// XAML has created the DockingManager.
        /// </summary>
        private Xceed.Wpf.AvalonDock.DockingManager dockManager
        {
            // The direct cast throws InvalidCastException if the behavior is attached to any
            // window other than a MainView.
            get { return ((MainView)AssociatedObject).dockManager; }
        }

        void LayoutProviderChanged(ILayoutProvider layoutProvider)
        {
            // Setting the property back to null subscribes nothing; each non-null provider is
            // subscribed when it is assigned.
            if (layoutProvider == null)
                return;
            layoutProvider.LayoutSaveRequired += LayoutSaveRequired;
            layoutProvider.LayoutLoadRequired += LayoutLoadRequired;
        }

        byte[] LayoutSaveRequired()
        {
            byte[] result;

            using (var stream = new MemoryStream())
            {
                new XmlLayoutSerializer(dockManager).Serialize(stream);
                // ToArray copies the whole buffer regardless of the stream position, so no rewind
                // is needed after Serialize.
                result = stream.ToArray();
            }

            return result;
        }

        void LayoutLoadRequired(byte[] layout, object context)
        {
            using (var stream = new MemoryStream())
            {
                // A null layout fails here on layout.Length before any deserialization starts.
                stream.Write(layout, 0, layout.Length);
                // Writing leaves the position at the end, so the stream is rewound; otherwise
                // Deserialize would read nothing.
                stream.Seek(0, SeekOrigin.Begin);

                XmlLayoutSerializer serializer = new XmlLayoutSerializer(dockManager);
                // The callback runs for each content the serializer restores. It reads
                // LayoutProvider at call time and passes the caller's context through unchanged.
                serializer.LayoutSerializationCallback += (obj, arg) => arg.Content = LayoutProvider.LayoutItemResolver(arg.Model.ContentId, context);
                serializer.Deserialize(stream);
            }
        }
    }
}
