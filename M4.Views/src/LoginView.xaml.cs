/*
 * Code-behind for the login window; its constructor only loads the window's markup-defined
 * content.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using GALNOTIA.ViewModelInterfaces;

namespace GALNOTIA.Views
{
    public partial class LoginView : Window
    {
        public LoginView()
        {
            this.InitializeComponent();
        }
    }
}
