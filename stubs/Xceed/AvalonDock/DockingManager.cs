// Stand-in for Xceed AvalonDock's DockingManager (Xceed.Wpf.AvalonDock): the main window's dock,
// shown as a plain tab control. Each item of the bound DocumentsSource stands in its Layout as a
// LayoutDocument and on screen as a tab; LayoutItemContainerStyle gives each document its ContentId,
// Title and CloseCommand (run by the tab's close button), LayoutItemTemplateSelector picks the view
// of its content, and the content of the selected tab is ActiveContent (null with no tab).
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using Xceed.Wpf.AvalonDock.Controls;
using Xceed.Wpf.AvalonDock.Layout;

namespace Xceed.Wpf.AvalonDock
{
    [ContentProperty("Layout")]
    public class DockingManager : TabControl
    {
        public static readonly DependencyProperty LayoutProperty = DependencyProperty.Register("Layout", typeof(LayoutRoot), typeof(DockingManager), new FrameworkPropertyMetadata(null, (d, e) => ((DockingManager)d).UpdateDocuments()));

        public static readonly DependencyProperty DocumentsSourceProperty = DependencyProperty.Register("DocumentsSource", typeof(IEnumerable), typeof(DockingManager), new FrameworkPropertyMetadata(null, (d, e) => ((DockingManager)d).OnDocumentsSourceChanged(e.OldValue as INotifyCollectionChanged, e.NewValue as INotifyCollectionChanged)));

        public static readonly DependencyProperty LayoutItemTemplateSelectorProperty = DependencyProperty.Register("LayoutItemTemplateSelector", typeof(DataTemplateSelector), typeof(DockingManager), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty LayoutItemContainerStyleProperty = DependencyProperty.Register("LayoutItemContainerStyle", typeof(Style), typeof(DockingManager), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty ActiveContentProperty = DependencyProperty.Register("ActiveContent", typeof(object), typeof(DockingManager), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((DockingManager)d).SelectActiveContent()));

        public DockingManager()
        {
            Layout = new LayoutRoot();
        }

        public LayoutRoot Layout
        {
            get { return (LayoutRoot)GetValue(LayoutProperty); }
            set { SetValue(LayoutProperty, value); }
        }

        public IEnumerable DocumentsSource
        {
            get { return (IEnumerable)GetValue(DocumentsSourceProperty); }
            set { SetValue(DocumentsSourceProperty, value); }
        }

        public DataTemplateSelector LayoutItemTemplateSelector
        {
            get { return (DataTemplateSelector)GetValue(LayoutItemTemplateSelectorProperty); }
            set { SetValue(LayoutItemTemplateSelectorProperty, value); }
        }

        public Style LayoutItemContainerStyle
        {
            get { return (Style)GetValue(LayoutItemContainerStyleProperty); }
            set { SetValue(LayoutItemContainerStyleProperty, value); }
        }

        public object ActiveContent
        {
            get { return GetValue(ActiveContentProperty); }
            set { SetValue(ActiveContentProperty, value); }
        }

        private void OnDocumentsSourceChanged(INotifyCollectionChanged oldSource, INotifyCollectionChanged newSource)
        {
            if (oldSource != null)
                oldSource.CollectionChanged -= OnDocumentsSourceCollectionChanged;
            if (newSource != null)
                newSource.CollectionChanged += OnDocumentsSourceCollectionChanged;
            UpdateDocuments();
        }

        private void OnDocumentsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateDocuments();
        }

        /// <summary>
        /// Brings the layout and the tabs into step with DocumentsSource: a document whose content
        /// left the source (or that a loaded layout could not resolve) goes, each new item gets a
        /// document, and each document has its tab.
        /// </summary>
        private void UpdateDocuments()
        {
            if (Layout == null)
                return;
            var documents = DocumentsSource == null ? new List<object>() : DocumentsSource.Cast<object>().ToList();
            foreach (var content in Layout.Children.Where(c => !documents.Contains(c.Content)).ToList())
                Layout.Children.Remove(content);
            foreach (var document in documents.Where(d => Layout.Children.All(c => c.Content != d)))
                Layout.Children.Add(new LayoutDocument { Content = document });

            var tabs = Items.Cast<TabItem>().ToList();
            foreach (var tab in tabs.Where(t => !Layout.Children.Contains(((LayoutItem)t.Tag).LayoutElement)))
                Items.Remove(tab);
            foreach (var content in Layout.Children.Where(c => tabs.All(t => ((LayoutItem)t.Tag).LayoutElement != c)))
                Items.Add(CreateTab(content));
            SelectActiveContent();
        }

        private TabItem CreateTab(LayoutContent content)
        {
            var item = new LayoutItem(content, LayoutItemContainerStyle);
            var title = new TextBlock();
            title.SetBinding(TextBlock.TextProperty, new Binding("Title") { Source = item });
            var close = new Button { Content = "x", Margin = new Thickness(4, 0, 0, 0) };
            close.SetBinding(Button.CommandProperty, new Binding("CloseCommand") { Source = item });
            return new TabItem { Tag = item, Header = new StackPanel { Orientation = Orientation.Horizontal, Children = { title, close } }, Content = content.Content, ContentTemplateSelector = LayoutItemTemplateSelector };
        }

        private void SelectActiveContent()
        {
            var tab = Items.Cast<TabItem>().FirstOrDefault(t => ActiveContent != null && t.Content == ActiveContent);
            if (tab != null)
                SelectedItem = tab;
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            var tab = SelectedItem as TabItem;
            SetCurrentValue(ActiveContentProperty, tab == null ? null : tab.Content);
        }
    }
}
