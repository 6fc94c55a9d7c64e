using System.Windows;
using System.Windows.Controls;

namespace GALNOTIA.Views.UserSettings {
	/// <summary>
	/// Interaction logic for ChangePriceThemeView.xaml
	/// </summary>
	public partial class ChangePriceThemeView : Window {
		/// <summary>
		/// Window with no code-behind logic; all content comes from its XAML.
		/// </summary>
		public ChangePriceThemeView() {
			this.InitializeComponent();
		}
	}
}
