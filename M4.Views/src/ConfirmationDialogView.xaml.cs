using System.Windows;

namespace GALNOTIA.Views
{
    /// <summary>
    /// Interaction logic for ConfirmationDialogView.xaml
    /// </summary>
    public partial class ConfirmationDialogView : Window
    {
        public ConfirmationDialogView()
        {
            InitializeComponent();
        }
    }
}
