/*
 * Switches the application's color theme at run time by rebuilding
 * Application.Current.Resources.MergedDictionaries. LoadColorTheme picks a brush dictionary and an
 * image dictionary for the requested theme. It then removes every merged dictionary except those
 * whose Source contains /Resources/loc_, and adds the theme pair followed by three dictionaries
 * loaded from URIs. Since WPF searches later merged dictionaries first, the last three take
 * precedence over the theme pair on any shared key.
 */
using System;
using System.Linq;
using System.Windows;

namespace GALNOTIA.UserSettings {
	public class ColorThemeSettings {
		/// <summary>
		/// Load brushes of a different color theme
		/// </summary>
		/// <param name="theme">The theme to be changed to.</param>
		public static void LoadColorTheme(ColorThemeEnum theme) {
			ResourceDictionary resourceDictionary = null;
			ResourceDictionary resourceDictionary2 = null;
			// Any value other than Theme2 falls back to the Theme1 pair, so every enum value
			// yields a complete brush and image set.
			switch (theme) {
			case ColorThemeEnum.Theme2:
				resourceDictionary = new GALNOTIA.Views.Skins.Themes.BrushesTheme2();
				resourceDictionary2 = new GALNOTIA.Views.Skins.Themes.ImagesTheme2();
				break;
			default:
				resourceDictionary = new GALNOTIA.Views.Skins.Themes.BrushesTheme1();
				resourceDictionary2 = new GALNOTIA.Views.Skins.Themes.ImagesTheme1();
				break;
			}
			// Removing first drops the previous theme's dictionaries, so brushes from two themes
			// never coexist; the language dictionary (loc_*.xaml) merged at start-up stays.
			foreach (ResourceDictionary merged in Application.Current.Resources.MergedDictionaries.Where(d => d.Source == null || !d.Source.OriginalString.Contains("/Resources/loc_")).ToList())
				Application.Current.Resources.MergedDictionaries.Remove(merged);
			Application.Current.Resources.MergedDictionaries.Add(resourceDictionary);
			Application.Current.Resources.MergedDictionaries.Add(resourceDictionary2);
			// These three have a Source outside /Resources/loc_, so the filter above removes them
			// on every call; building and adding them here is what keeps them present after each
			// switch.
			ResourceDictionary resourceDictionary3 = new ResourceDictionary();
			resourceDictionary3.Source = new Uri(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(39758));
			ResourceDictionary resourceDictionary4 = new ResourceDictionary();
			resourceDictionary4.Source = new Uri(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(39884));
			ResourceDictionary resourceDictionary5 = new ResourceDictionary();
			resourceDictionary5.Source = new Uri(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(40014));
			// Added after the theme pair, so on a duplicate key the value from these three is
			// found first.
			Application.Current.Resources.MergedDictionaries.Add(resourceDictionary3);
			Application.Current.Resources.MergedDictionaries.Add(resourceDictionary4);
			Application.Current.Resources.MergedDictionaries.Add(resourceDictionary5);
		}
	}
}
