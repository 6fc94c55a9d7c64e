/*
 * Code-behind for OTPasswordView; it only calls Util.ChangeLanguage and then builds the window's
 * XAML content.
 */
using System.Windows;
using System.Windows.Controls;
using GALNOTIA.Common;

namespace GALNOTIA.Views
{
    /// <summary>
    /// Interaction logic for OTPasswordView.xaml
    /// </summary>
    public partial class OTPasswordView : Window
    {
        public OTPasswordView()
        {
            Util.ChangeLanguage();
            InitializeComponent();
        }
    }
}
