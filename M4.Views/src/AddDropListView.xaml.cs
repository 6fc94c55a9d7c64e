/*
 * Code-behind for a WPF window whose constructor only loads the content defined in its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace GALNOTIA.Views
{
    public partial class AddDropListView : Window
    {
        public AddDropListView()
        {
            InitializeComponent();
        }
    }
}
