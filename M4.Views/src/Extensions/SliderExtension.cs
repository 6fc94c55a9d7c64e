using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace GALNOTIA.Views.Extensions
{
    // This class allows to bind DragCompletedCommand of WPF Slider. 
    public class SliderExtension
    {
        /// <summary>
        /// DependencyProperty that represents DragCompletedCommand of WPF Slider. 
        /// </summary>
        public static readonly DependencyProperty DragCompletedCommandProperty =
            DependencyProperty.RegisterAttached("DragCompletedCommand",
                typeof(ICommand),
                typeof(SliderExtension),
                new PropertyMetadata(null,
                    new PropertyChangedCallback(OnDragCompletedCommandChanged)
                )
            );

        /// <summary>
        /// Only Slider targets are wired, and only when the new value is a command; clearing the
        /// property adds and removes no handler.
        /// </summary>
        private static void OnDragCompletedCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var slider = d as Slider;
            if (slider == null)
                return;

            // The handler is attached on Loaded because the template, and so PART_Track, does not
            // exist before then.
            if (e.NewValue is ICommand && !(e.OldValue is ICommand))
                slider.Loaded += new RoutedEventHandler(OnSliderLoaded);
        }

        private static void OnSliderLoaded(object sender, RoutedEventArgs e)
        {
            var slider = sender as Slider;
            if (slider == null)
                return;

            // Unsubscribe first so a slider that is loaded again does not add a second
            // DragCompleted handler.
            slider.Loaded -= new RoutedEventHandler(OnSliderLoaded);

            // A template without a part named PART_Track leaves the command unwired without any
            // error.
            var track = slider.Template.FindName("PART_Track", slider) as Track;
            if (track == null)
                return;

            // Subscribe to Thumb.DragCompleted in order to capture the moment when a user stops dragging the Slider's thumb. 
            track.Thumb.DragCompleted += delegate(object dragCompletedSender, DragCompletedEventArgs dragCompletedArgs)
            {
                // The command is read when dragging ends, so a later change of the binding takes
                // effect; a null value here makes Execute throw.
                ICommand command = GetDragCompletedCommand(slider);
                // No parameter is passed; the command must read the slider value from its own
                // bindings.
                command.Execute(null);
            };
        }

        /// <summary>
        /// Sets the DragCompletedCommand property.
        /// </summary>
        public static void SetDragCompletedCommand(DependencyObject element, ICommand value)
        {
            element.SetValue(DragCompletedCommandProperty, value);
        }

        /// <summary>
        /// Gets the DragCompletedCommand property.
        /// </summary>
        public static ICommand GetDragCompletedCommand(DependencyObject element)
        {
            return (ICommand)element.GetValue(DragCompletedCommandProperty);
        }
    }
}
