/*
 * Shows a bindable waiting message and runs the PopUpMessageStoryBoard animation only while the
 * control is visible. Visibility changes start or stop the storyboard. Changes to the message are
 * only traced.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace GALNOTIA.Views.UserControls
{
    /// <summary>
    /// Interaction logic for WaitingMessageUserControl.xaml
    /// </summary>
    public partial class WaitingMessageUserControl : UserControl
    {
        public static readonly DependencyProperty WaitingMessageProperty = DependencyProperty.Register("WaitingMessage",
            typeof(string), typeof(WaitingMessageUserControl), new FrameworkPropertyMetadata("", WaitingMessageChangedHandler));

        /// <summary>
        /// The message has an empty-string default. This handler only writes the new value to the
        /// trace output.
        /// </summary>
        private static void WaitingMessageChangedHandler(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Trace.WriteLine("Value: " + e.NewValue);
        }

        public string WaitingMessage
        {
            get { return (string) GetValue(WaitingMessageProperty); }
            set
            {
                SetValue(WaitingMessageProperty, value);
            }
        }

        public WaitingMessageUserControl()
        {
            InitializeComponent();
        }

        private void WaitingMessageUserControlVisibleChanged(object d, DependencyPropertyChangedEventArgs e)
        {
            // The resource must exist and be a Storyboard. FindResource throws when the key is
            // missing, and the as-cast leaves sb null for any other type.
            var sb = FindResource("PopUpMessageStoryBoard") as Storyboard;

            // NewValue is the new visibility as a bool. Stopping the storyboard when hidden keeps
            // the animation from running while nothing is shown.
            if ((bool)e.NewValue)
            {
                sb.Begin();
                Trace.WriteLine("Starting animation");
            }
            else
            {
                sb.Stop();
                Trace.WriteLine("Stopping animation");
            }
        }
    }
}
