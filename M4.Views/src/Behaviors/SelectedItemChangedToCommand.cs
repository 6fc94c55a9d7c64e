/*
 * Passes a Selector's single newly selected item, cast to ChartPriceStyle, to a bindable command.
 * A re-entry guard makes it ignore selection changes raised while the command runs.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interactivity;
using GALNOTIA.Chart.Settings;

namespace GALNOTIA.Views.Behaviors
{
    [Obfuscation(Exclude = true, Feature = "default", StripAfterObfuscation = false)]
    internal class SelectedItemChangedToCommand : Behavior<Selector>
    {
        private static readonly PropertyMetadata CommandMetaData = new PropertyMetadata(null);

        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(SelectedItemChangedToCommand), CommandMetaData);

        /// <summary>
        /// True while a selection change is being handled. It is set before the command runs and
        /// cleared in the finally block, so nested SelectionChanged events raised by the command
        /// are dropped.
        /// </summary>
        private bool _skipSelectionChanged;

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.SelectionChanged += AssociatedObjectOnSelectionChanged;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.SelectionChanged -= AssociatedObjectOnSelectionChanged;
        }

        private void AssociatedObjectOnSelectionChanged(object sender, SelectionChangedEventArgs args)
        {
            if (_skipSelectionChanged)
            {
                return;
            }
            try
            {
                _skipSelectionChanged = true;
                if (Command == null)
                {
                    return;
                }
                // Changes that add zero items or several items, such as a pure deselection or a
                // multi-select, are skipped.
                if (args.AddedItems.Count != 1)
                {
                    return;
                }
                // This is a direct cast, so an item of any other type throws InvalidCastException;
                // the finally block still clears the guard.
                var selectedItem = (ChartPriceStyle)args.AddedItems[0];
                if (!Command.CanExecute(selectedItem))
                {
                    return;
                }
                Command.Execute(selectedItem);
            }
            finally
            {
                _skipSelectionChanged = false;
            }
        }
    }
}
