using System.Windows;

namespace GALNOTIA.Views
{
    /// <summary>
    /// Interaction logic for SystemMessagesDialogView.xaml
    /// </summary>
    public partial class SystemMessagesDialogView : Window
    {
        /// <summary>
        /// Default constructor for system messages dialog
        /// </summary>
        public SystemMessagesDialogView()
        {
            // Builds the scroll viewer from XAML; code reaching MessagesScrollViewer must run only
            // after this.
            InitializeComponent();
        }
    }
}
