// Stand-in for Xceed AvalonDock's layout model (Xceed.Wpf.AvalonDock.Layout): the root keeps the
// dock's contents, each a LayoutContent with the ContentId by which a saved layout finds it again
// and the Content it shows.
using System.Collections.ObjectModel;
using System.Windows.Markup;

namespace Xceed.Wpf.AvalonDock.Layout
{
    [ContentProperty("Children")]
    public class LayoutRoot
    {
        private readonly Collection<LayoutContent> _children = new Collection<LayoutContent>();

        public Collection<LayoutContent> Children
        {
            get { return _children; }
        }
    }

    public abstract class LayoutContent
    {
        public string ContentId { get; set; }

        public object Content { get; set; }
    }

    public class LayoutDocument : LayoutContent
    {
    }
}
