// Stand-in for Xceed AvalonDock's XmlLayoutSerializer (Xceed.Wpf.AvalonDock.Layout.Serialization):
// writes the manager's layout (the ContentId of each document) as XML and reads it back
// into a new layout, asking LayoutSerializationCallback for the content of each ContentId.
using System;
using System.IO;
using System.Xml.Linq;

namespace Xceed.Wpf.AvalonDock.Layout.Serialization
{
    public class XmlLayoutSerializer
    {
        private readonly DockingManager _manager;

        public XmlLayoutSerializer(DockingManager manager)
        {
            _manager = manager;
        }

        public event EventHandler<LayoutSerializationCallbackEventArgs> LayoutSerializationCallback;

        public void Serialize(Stream stream)
        {
            var root = new XElement("LayoutRoot");
            // Writes only each document's ContentId, unlike AvalonDock, which saves the whole
            // layout tree with its panes.
            foreach (var content in _manager.Layout.Children)
            {
                root.Add(new XElement("LayoutDocument", new XAttribute("ContentId", content.ContentId ?? string.Empty)));
            }
            root.Save(stream);
        }

        public void Deserialize(Stream stream)
        {
            var layout = new LayoutRoot();
            foreach (var element in XElement.Load(stream).Elements())
            {
                var content = new LayoutDocument { ContentId = (string)element.Attribute("ContentId") };
                var args = new LayoutSerializationCallbackEventArgs(content);
                LayoutSerializationCallback?.Invoke(this, args);
                content.Content = args.Content;
                layout.Children.Add(content);
            }
            _manager.Layout = layout;
        }
    }

    public class LayoutSerializationCallbackEventArgs : EventArgs
    {
        public LayoutSerializationCallbackEventArgs(LayoutContent model)
        {
            Model = model;
        }

        public LayoutContent Model { get; private set; }

        public object Content { get; set; }
    }
}
