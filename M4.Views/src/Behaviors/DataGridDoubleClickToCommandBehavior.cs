using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media;

namespace GALNOTIA.Views.Behaviors
{
    /// <summary>
    /// Runs Command with a null parameter on a left double click anywhere except a column header,
    /// and deselects a lone selected row when a left click lands outside it.
    /// </summary>
    public class DataGridDoubleClickToCommandBehavior : Behavior<DataGrid>
    {
        private static readonly PropertyMetadata _commandMetaData = new PropertyMetadata(null);

        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(DataGridDoubleClickToCommandBehavior), _commandMetaData);

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.MouseDoubleClick += AssociatedObject_MouseDoubleClick;

            AssociatedObject.MouseLeftButtonDown += AssociatedObject_MouseLeftButtonDown;
        }

        private void AssociatedObject_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var dataGrid = sender as DataGrid;
	        // Only a single selection is handled; with none or several selected, the click is left
	        // alone.
	        if (dataGrid == null || dataGrid.SelectedItems == null || dataGrid.SelectedItems.Count != 1) return;

	        // lets get the container for the selected item so we can examine 
	        // for mouse position
            var row = dataGrid.ItemContainerGenerator.ContainerFromItem(dataGrid.SelectedItem) as DataGridRow;
            // The row is null when the selected item has no generated container, which
            // virtualization can cause; IsMouseOver also counts the row's cells, so a click inside
            // the row keeps it selected.
            if (row == null || row.IsMouseOver) return;

            // informs us that our selected row was not the click target
            // and that it is no longer selected...the user either clicked 
            // somewhere else or on the row above or below
	        row.IsSelected = false;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.MouseDoubleClick -= AssociatedObject_MouseDoubleClick;
            AssociatedObject.MouseLeftButtonDown -= AssociatedObject_MouseLeftButtonDown;
        }

        void AssociatedObject_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

            // MouseDoubleClick fires for any button; only a left double click runs the command.
            if (Command == null || e.LeftButton != MouseButtonState.Pressed)
                return;

            // find if the source of double click is inside a DataGridColumnHeader
            DependencyObject source = e.OriginalSource as DependencyObject;
            // Walks up from the clicked element so a double click on a header or inside one never
            // runs the command.
            while (source != null)
            {
                if (source is DataGridColumnHeader) return;
                source = VisualTreeHelper.GetParent(source);
            }
            if (Command.CanExecute(null))
                Command.Execute(null);
        }
    }
}
