/*
 * Code-behind for the identity check window; it only calls Util.ChangeLanguage and then builds the
 * XAML content.
 */
using System.Windows;
using System.Windows.Controls;
using GALNOTIA.Common;

namespace GALNOTIA.Views
{
    /// <summary>
    /// Interaction logic for IdentityCheckView.xaml
    /// </summary>
    public partial class IdentityCheckView : Window
    {
        public IdentityCheckView()
        {
            Util.ChangeLanguage();
            InitializeComponent();
        }
    }
}
