/*
 * Caches, in static properties, three brushes and three bitmap icons for an account's normal state
 * and two risk levels, read from application resources by LoadBrushes. Until LoadBrushes runs,
 * every property is null. The properties keep the objects found at call time, so after
 * ColorThemeSettings.LoadColorTheme swaps dictionaries they hold the old theme's objects until
 * LoadBrushes is called again.
 */
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows.Controls;

namespace GALNOTIA.UserSettings {
	/// <summary>
	/// A class to manage margin alert brushes and images
	/// </summary>
	public class MarginAlertSettings {
		public static SolidColorBrush AccountNomralBrush { get; set; }

		public static SolidColorBrush AccountRisk1Brush { get; set; }

		public static SolidColorBrush AccountRisk2Brush { get; set; }

		public static BitmapImage AccountNomralIcon { get; set; }

		public static BitmapImage AccountRisk1Icon { get; set; }

		public static BitmapImage AccountRisk2Icon { get; set; }

		/// <summary>
		/// Load all brushes and icons from style file.
		/// </summary>
		public static void LoadBrushes() {
			// FindResource throws when a key is missing, and each cast throws if the resource has
			// another type; on such a failure the properties assigned before it keep their new
			// values and the rest keep their old ones.
			AccountNomralBrush = (SolidColorBrush)Application.Current.FindResource(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(40282));
			AccountRisk1Brush = (SolidColorBrush)Application.Current.FindResource(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(40342));
			AccountRisk2Brush = (SolidColorBrush)Application.Current.FindResource(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(40392));
			AccountNomralIcon = (BitmapImage)Application.Current.FindResource(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(40442));
			AccountRisk1Icon = (BitmapImage)Application.Current.FindResource(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(40480));
			AccountRisk2Icon = (BitmapImage)Application.Current.FindResource(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(40528));
		}
	}
}
