using System.Windows;
using System.Windows.Controls;

namespace GALNOTIA.Views
{
    /// <summary>
    /// Interaction logic for ChangePasswordView.xaml
    /// </summary>
    public partial class ChangePasswordView : Window
    {
        public ChangePasswordView()
        {
            // Loads the content defined in the XAML; must run before named elements are used.
            InitializeComponent();
        }
    }
}
