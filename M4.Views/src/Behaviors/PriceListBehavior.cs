using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media;

namespace GALNOTIA.Views.Behaviors
{
    /// <summary>
    /// Same double-click-to-command rules as DataGridDoubleClickToCommandBehavior, but a stale lone
    /// selection is cleared on left button up and right button down, and the selected index is
    /// recorded for each.
    /// </summary>
    public class PriceListBehavior : Behavior<DataGrid>
    {
        private static readonly PropertyMetadata _commandMetaData = new PropertyMetadata(null);

        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(PriceListBehavior), _commandMetaData);
        private int previousRightButtonRowIndex;
        private int previousLeftButtonRowIndex;

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.MouseDoubleClick += AssociatedObject_MouseDoubleClick;
            AssociatedObject.MouseRightButtonDown += AssociatedObject_MouseRightButtonDown;
            AssociatedObject.MouseLeftButtonUp += AssociatedObject_MouseLeftButtonUp;
        }
       
        private void AssociatedObject_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var dataGrid = sender as DataGrid;
            // With none or several rows selected, nothing is recorded or cleared.
            if (dataGrid == null || dataGrid.SelectedItems == null || dataGrid.SelectedItems.Count != 1) return;

            // lets get the container for the selected item so we can examine 
            // for mouse position
            previousLeftButtonRowIndex = dataGrid.SelectedIndex;
            // The index was stored before the mouse-over test, so it keeps the selected index even
            // when that row is deselected below.
            var row = dataGrid.ItemContainerGenerator.ContainerFromItem(dataGrid.SelectedItem) as DataGridRow;
            if (row == null || row.IsMouseOver) return;

            // informs us that our selected row was not the click target
            // and that it is no longer selected...the user either clicked 
            // somewhere else or on the row above or below
            row.IsSelected = false;
        }

        /// <summary>
        /// Mirrors the left-button handler, so a right click away from the lone selected row clears
        /// it.
        /// </summary>
        private void AssociatedObject_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            var dataGrid = sender as DataGrid;
            if (dataGrid == null || dataGrid.SelectedItems == null || dataGrid.SelectedItems.Count != 1) return;

            // lets get the container for the selected item so we can examine 
            // for mouse position
            previousRightButtonRowIndex = dataGrid.SelectedIndex;
            var row = dataGrid.ItemContainerGenerator.ContainerFromItem(dataGrid.SelectedItem) as DataGridRow;
            // IsMouseOver includes the row's cells, so a right click anywhere within the selected
            // row keeps it.
            if (row == null || row.IsMouseOver) return;
            
            // informs us that our selected row was not the right click target
            // and that it is no longer selected...the user either clicked 
            // somewhere else or on the row above or below
            row.IsSelected = false;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.MouseDoubleClick -= AssociatedObject_MouseDoubleClick;
            AssociatedObject.MouseRightButtonDown -= AssociatedObject_MouseRightButtonDown;
        }

        void AssociatedObject_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

            // MouseDoubleClick fires for any button; only a left double click runs the command.
            if (Command == null || e.LeftButton != MouseButtonState.Pressed)
                return;

            // find if the source of double click is inside a DataGridColumnHeader
            DependencyObject source = e.OriginalSource as DependencyObject;
            // A double click on a column header or inside one never runs the command.
            while (source != null)
            {
                if (source is DataGridColumnHeader) return;
                source = VisualTreeHelper.GetParent(source);
            }
            // CanExecute gets the same null parameter that Execute receives.
            if (Command.CanExecute(null))
                Command.Execute(null);
        }
    }
}
