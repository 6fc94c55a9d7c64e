using System.Windows;
using System.Windows.Controls;

namespace GALNOTIA.Views
{
    /// <summary>
    /// Interaction logic for IndicatorsListView.xaml
    /// </summary>
    public partial class IndicatorsListView : Window
    {
        public IndicatorsListView()
        {
            // Loads the content defined in the XAML; must run before named elements are used.
            InitializeComponent();
        }
    }
}
