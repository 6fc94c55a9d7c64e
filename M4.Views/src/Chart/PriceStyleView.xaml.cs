/*
 * Code-behind for the price style window, which only loads its XAML.
 */
namespace GALNOTIA.Views.Chart
{
    using System.Windows;

    public partial class PriceStyleView : Window
    {
        public PriceStyleView()
        {
            InitializeComponent();
        }
    }
}
