using System.Windows;

namespace GALNOTIA.Views
{
    /// <summary>
    /// Interaction logic for SystemMessageDialogView.xaml
    /// </summary>
    public partial class SystemMessageDialogView : Window
    {
        /// <summary>
        /// System message dialog; content and behaviour come from its XAML.
        /// </summary>
        public SystemMessageDialogView()
        {
            InitializeComponent();
        }
    }
}
