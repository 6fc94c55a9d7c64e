using System.Windows;

namespace GALNOTIA.Views
{
    /// <summary>
    /// Interaction logic for ConnectionLostView.xaml
    /// </summary>
    public partial class ConnectionLostView : Window
    {
        public ConnectionLostView()
        {
            InitializeComponent();
        }
    }
}
