/*
 * Makes a double-click with the left button on a WPF Selector run a bound command, and clears the
 * selection when the left button is pressed while the pointer is away from the selected item's
 * container. OnAttached subscribes both mouse handlers on the associated Selector, and OnDetaching
 * removes the same two.
 */
namespace GALNOTIA.Views.Behaviors
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Interactivity;

    public class SelectorDoubleClickToCommandBehavior : Behavior<Selector>
    {
        private static readonly PropertyMetadata CommandPropertyMetadata = new PropertyMetadata(null);
        

        /// <summary>
        /// Defaults to null, so double-clicks do nothing until a command is bound.
        /// </summary>
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(SelectorDoubleClickToCommandBehavior), CommandPropertyMetadata);

        public ICommand Command
        {
            get
            {
                return (ICommand) GetValue(CommandProperty);
            }

            set
            {
                SetValue(CommandProperty, value);
            }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.MouseDoubleClick += OnMouseDoubleClick;
            AssociatedObject.MouseLeftButtonDown += OnMouseLeftButtonDown;
        }

        private void OnMouseLeftButtonDown(object d, MouseButtonEventArgs e)
        {
            var selector = d as Selector;
            if (selector != null && selector.SelectedItem != null)
            {
                // ContainerFromItem returns null for an item whose container isn't generated, and
                // the cast yields null for containers not derived from ListBoxItem; either way the
                // selection is kept.
                var item = selector.ItemContainerGenerator.ContainerFromItem(selector.SelectedItem) as ListBoxItem;
                if (item != null)
                {
                    //we want to clear selection _only_ if we clicked on empty space
                    //and actually still hit the list box and not bypass it
                    if (!item.IsMouseOver)
                    {
                        item.IsSelected = false;
                    }
                }
            }
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.MouseDoubleClick -= OnMouseDoubleClick;
            AssociatedObject.MouseLeftButtonDown -= OnMouseLeftButtonDown;
        }

        private void OnMouseDoubleClick(object d, MouseButtonEventArgs e)
        {
            // Requiring the left button to be pressed ignores double-clicks made with other
            // buttons.
            if (Command == null || e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            // CanExecute gets the same null parameter that Execute receives.
            if (Command.CanExecute(null))
            {
                Command.Execute(null);
            }
        }
    }
}
