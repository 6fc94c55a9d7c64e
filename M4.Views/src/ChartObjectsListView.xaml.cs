/*
 * Code-behind for the chart objects list window: the constructor only loads the XAML-defined
 * layout through InitializeComponent.
 */
using System.Windows.Controls;
using System.Windows;
namespace GALNOTIA.Views {
  /// <summary>
  /// Interaction logic for ChartObjectsListView.xaml
  /// </summary>
  public partial class ChartObjectsListView : System.Windows.Window
  {
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public ChartObjectsListView()
    {
      InitializeComponent();
    }
  }
}
