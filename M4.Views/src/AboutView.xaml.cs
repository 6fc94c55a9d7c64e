/*
 * Window whose content comes entirely from its XAML; the constructor only loads it.
 */
using System.Windows;

namespace GALNOTIA.Views
{
    public partial class AboutView : Window
    {
 
        public AboutView()
        {
            InitializeComponent();
        }

    }
}
