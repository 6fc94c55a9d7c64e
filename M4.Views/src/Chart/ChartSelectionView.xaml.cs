/*
 * Code-behind for the chart selection window, which only loads its XAML.
 */
namespace GALNOTIA.Views.Chart
{
    using System.Windows;

    public partial class ChartSelectionView : Window
    {
        public ChartSelectionView()
        {
            InitializeComponent();
        }
    }
}
