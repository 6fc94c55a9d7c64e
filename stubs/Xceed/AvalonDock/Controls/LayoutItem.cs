// Stand-in for Xceed AvalonDock's LayoutItem (Xceed.Wpf.AvalonDock.Controls): the element that the
// manager's LayoutItemContainerStyle styles for each document. Its DataContext is itself, so the
// style's bindings read Model (the document's content); the ContentId it is given goes to its
// LayoutElement, its Title heads the document's tab, and its CloseCommand runs from the tab's close
// button.
using System.Windows;
using System.Windows.Input;
using Xceed.Wpf.AvalonDock.Layout;

namespace Xceed.Wpf.AvalonDock.Controls
{
    public class LayoutItem : FrameworkElement
    {
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(LayoutItem), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty ContentIdProperty = DependencyProperty.Register("ContentId", typeof(string), typeof(LayoutItem), new FrameworkPropertyMetadata(null, (d, e) => ((LayoutItem)d).LayoutElement.ContentId = (string)e.NewValue));

        public static readonly DependencyProperty CloseCommandProperty = DependencyProperty.Register("CloseCommand", typeof(ICommand), typeof(LayoutItem), new FrameworkPropertyMetadata(null));

        internal LayoutItem(LayoutContent layoutElement, Style style)
        {
            LayoutElement = layoutElement;
            Model = layoutElement.Content;
            DataContext = this;
            Style = style;
        }

        public LayoutContent LayoutElement { get; private set; }

        public object Model { get; private set; }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public string ContentId
        {
            get { return (string)GetValue(ContentIdProperty); }
            set { SetValue(ContentIdProperty, value); }
        }

        public ICommand CloseCommand
        {
            get { return (ICommand)GetValue(CloseCommandProperty); }
            set { SetValue(CloseCommandProperty, value); }
        }
    }
}
