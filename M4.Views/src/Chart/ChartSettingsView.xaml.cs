/*
 * Code-behind for the chart settings window, which only loads its XAML.
 */
namespace GALNOTIA.Views.Chart
{
    using System.Windows;

    public partial class ChartSettingsView : Window
    {
        public ChartSettingsView()
        {
            InitializeComponent();
        }
    }
}
