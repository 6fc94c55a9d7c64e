/*
 * Code-behind for the settings window; its constructor only loads the XAML markup.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace GALNOTIA.Views
{
    public partial class SettingsView : Window
    {
        public SettingsView()
        {
            this.InitializeComponent();
        }
    }
}
