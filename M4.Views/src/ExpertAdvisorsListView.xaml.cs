/*
 * Code-behind for the expert advisors list window; the constructor only loads the layout declared
 * in XAML.
 */
using System.Windows.Controls;
using System.Windows;
namespace GALNOTIA.Views
{
  /// <summary>
  /// Interaction logic for ExpertAdvisorsListView.xaml
  /// </summary>
  public partial class ExpertAdvisorsListView : System.Windows.Window
  {
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public ExpertAdvisorsListView()
    {
      InitializeComponent();
    }
  }
}
