/*
 * Code-behind for a WPF window that loads its markup in the constructor and closes itself when the
 * OK button click handler runs, without setting any dialog result.
 */
namespace GALNOTIA.Views
{
    using System.Windows;
    using System.Windows.Controls;

    
    public partial class AlertView : Window
    {
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification="Reviewed.")]
        public AlertView()
        {
            InitializeComponent();
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
