/*
 * Code-behind for the datafeed selection window; the constructor just loads the window's
 * markup-defined layout.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using zaldeMex.Languages;

namespace GALNOTIA.Views
{
    public partial class SelectDatafeedView : Window
    {
        public SelectDatafeedView()
        {
            this.InitializeComponent();
        }
    }
}
