using System.Windows.Controls;
using System;
using System.Windows;
using System.Runtime.CompilerServices;
namespace GALNOTIA.Views {
  /// <summary>
  /// Interaction logic for EditCode.xaml
  /// </summary>
  public partial class EditCodeView : Window {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public EditCodeView() { this.InitializeComponent(); }
    /// <summary>
    /// Button Cancel - Hides the view
    /// </summary>
    /// <param name="sender">Object</param>
    /// <param name="e">Object</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void button1_Click(object sender, RoutedEventArgs e) {
      // Setting DialogResult closes the window and makes ShowDialog return false; it throws if the
      // window was opened with Show rather than ShowDialog.
      this.DialogResult = false;
    }
    /// <summary>
    /// Button Ok - Hides the view
    /// </summary>
    /// <param name="sender">Object</param>
    /// <param name="e">Object</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void gridPath_Click(object sender, RoutedEventArgs e) {
      // Closes the dialog with true so the caller can apply the edit; it likewise needs the window
      // to have been opened with ShowDialog.
      this.DialogResult = true;
    }
  }
}
