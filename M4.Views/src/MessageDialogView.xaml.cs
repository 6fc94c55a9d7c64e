using System.Windows;

namespace GALNOTIA.Views
{
    /// <summary>
    /// Interaction logic for MessageDialogView.xaml
    /// </summary>
    public partial class MessageDialogView : Window
    {
        public MessageDialogView()
        {
            InitializeComponent();
        }
    }
}
