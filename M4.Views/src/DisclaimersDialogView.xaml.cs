/*
 * Window whose content comes from its XAML; the constructor only loads it.
 */
using System.Windows;

namespace GALNOTIA.Views
{
    public partial class DisclaimersDialogView : Window
    {
        public DisclaimersDialogView()
        {
            InitializeComponent();
        }
    }
}
