/*
 * Code-behind for the global variables editing window; it only loads the XAML-defined layout.
 */
using System.Windows;
namespace GALNOTIA.Views {
  /// <summary>
  /// Interaction logic for EditGlobalVariablesView.xaml
  /// </summary>
  public partial class EditGlobalVariablesView : System.Windows.Window
  {
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public EditGlobalVariablesView()
    {
      InitializeComponent();
    }
  }
}
