// Stand-in for Xceed Extended WPF Toolkit's PropertyGrid (Xceed.Wpf.Toolkit.PropertyGrid): keeps the
// SelectedObject whose properties it edits and the FilterWatermark set on it (it shows no search
// box), and declares the routed events that the views turn into commands: PropertyValueChanged when
// a property's value is edited, SelectedPropertyItemChanged when another property is selected. It
// shows each browsable, writable property of the selected object as its name and a text box bound
// to it; a box that takes the focus selects that property, and a value written back to the object
// is a changed value.
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Xceed.Wpf.Toolkit.PropertyGrid
{
    public class PropertyGrid : ContentControl
    {
        public static readonly DependencyProperty SelectedObjectProperty = DependencyProperty.Register("SelectedObject", typeof(object), typeof(PropertyGrid), new FrameworkPropertyMetadata(null, (d, e) => ((PropertyGrid)d).ShowProperties()));

        public static readonly DependencyProperty FilterWatermarkProperty = DependencyProperty.Register("FilterWatermark", typeof(string), typeof(PropertyGrid));

        public static readonly RoutedEvent PropertyValueChangedEvent = EventManager.RegisterRoutedEvent("PropertyValueChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(PropertyGrid));

        public static readonly RoutedEvent SelectedPropertyItemChangedEvent = EventManager.RegisterRoutedEvent("SelectedPropertyItemChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(PropertyGrid));

        public object SelectedObject
        {
            get { return GetValue(SelectedObjectProperty); }
            set { SetValue(SelectedObjectProperty, value); }
        }

        public string FilterWatermark
        {
            get { return (string)GetValue(FilterWatermarkProperty); }
            set { SetValue(FilterWatermarkProperty, value); }
        }

        private void ShowProperties()
        {
            var rows = new StackPanel();
            if (SelectedObject != null)
            {
                foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(SelectedObject))
                {
                    if (!property.IsBrowsable || property.IsReadOnly) continue;
                    var box = new TextBox { MinWidth = 150 };
                    box.SetBinding(TextBox.TextProperty, new Binding(property.Name) { Source = SelectedObject, Mode = BindingMode.TwoWay, NotifyOnSourceUpdated = true });
                    box.GotFocus += (s, e) => RaiseEvent(new RoutedEventArgs(SelectedPropertyItemChangedEvent, this));
                    box.SourceUpdated += (s, e) => RaiseEvent(new RoutedEventArgs(PropertyValueChangedEvent, this));
                    var row = new DockPanel();
                    row.Children.Add(new TextBlock { Text = property.DisplayName, MinWidth = 120 });
                    row.Children.Add(box);
                    rows.Children.Add(row);
                }
            }
            Content = new ScrollViewer { Content = rows };
        }

        public event RoutedEventHandler PropertyValueChanged
        {
            add { AddHandler(PropertyValueChangedEvent, value); }
            remove { RemoveHandler(PropertyValueChangedEvent, value); }
        }

        public event RoutedEventHandler SelectedPropertyItemChanged
        {
            add { AddHandler(SelectedPropertyItemChangedEvent, value); }
            remove { RemoveHandler(SelectedPropertyItemChangedEvent, value); }
        }
    }
}
