using System.Windows;

namespace GALNOTIA.Views
{
    /// <summary>
    /// Interaction logic for SystemWebView.xaml
    /// </summary>
    public partial class SystemWebView : Window
    {
        /// <summary>
        /// Loads the XAML-defined window; the class holds no state of its own.
        /// </summary>
        public SystemWebView()
        {
            InitializeComponent();
        }
    }
}
