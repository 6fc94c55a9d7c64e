using System.Windows;
using System.Windows.Controls;

namespace GALNOTIA.Views
{
    /// <summary>
    /// Interaction logic for ResetPasswordView.xaml
    /// </summary>
    public partial class ResetPasswordView : Window
    {
        public ResetPasswordView()
        {
            // Loads the content defined in the XAML; must run before named elements are used.
            InitializeComponent();
        }
    }
}
