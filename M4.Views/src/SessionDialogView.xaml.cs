using System.Windows;

namespace GALNOTIA.Views
{
    /// <summary>
    /// Interaction logic for SessionDialogView.xaml
    /// </summary>
    public partial class SessionDialogView : Window
    {
        /// <summary>
        /// Default constructor for session dialog
        /// </summary>
        public SessionDialogView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the default constructor so the Message element exists before its text is set.
        /// </summary>
        public SessionDialogView(string title, string message) : this()
        {
            Title = title;
            // Message is null until InitializeComponent has run, so this must stay after it.
            Message.Text = message;
        }
    }
}
