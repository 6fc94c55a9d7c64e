/*
 * Code-behind for a WPF window that adds nothing beyond loading its compiled markup in the
 * constructor.
 */
namespace GALNOTIA.Views.Chart
{
    using System.Windows;
    using System.Windows.Controls;

    public partial class ChartCompareSelectionView : Window
    {
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification="Reviewed.")]
        public ChartCompareSelectionView()
        {
            InitializeComponent();
        }
    }
}
