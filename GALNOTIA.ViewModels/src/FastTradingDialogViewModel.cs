/*
 * Backs the fast-trading dialog: OK runs the supplied callback and then sets DialogResult, and
 * Cancel only sets DialogResult. The constructor also picks a preview picture for the current
 * culture and takes a background brush from the configured price theme.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.MVVM;
using GALNOTIA.ViewModels.Helpers;
using GALNOTIA.ViewModelInterfaces;

namespace GALNOTIA.ViewModels
{
    public class FastTradingDialogViewModel : ViewModelBase, IFastTradingDialogViewModel
    {
        public FastTradingDialogViewModel(ICore core, Action onOkClicked)
        {
            // The callback runs first, so if it throws, DialogResult is never set.
            OkCommand = new Command(() => { onOkClicked(); DialogResult = true; });
            CancelCommand = new Command(() => DialogResult = true);

            // The theme is resolved once here, so later changes to the price theme setting do not
            // update EntryPriceBackground.
            var theme = GALNOTIA.UserSettings.PriceTheme.GetTheme(core.Settings.PriceTheme);

            EntryPriceBackground = theme.ButtonChangeZeroNormalBrush;
            // These objects serve only to supply culture names such as "de-DE" for comparison with
            // the CurrentCulture string.
            var en_Culture = new System.Globalization.CultureInfo("en-GB");
            var de_Culture = new System.Globalization.CultureInfo("de-DE");
            var tr_Culture = new System.Globalization.CultureInfo("tr-TR");
            var bg_culture = new System.Globalization.CultureInfo("bg-BG");
            // Any exception while building a picture is swallowed, which leaves PreviewImageSource
            // null and the dialog without a preview.
            try
            {

                // Matching is exact string equality, so a setting of "de-DE" selects the German
                // picture while "de-AT" falls through to the default one.
                if (de_Culture.Name == core.Settings.CurrentCulture) {
                        PreviewImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/MiriNex;component/Themes/Resources/FastTradingDialogExample_de_DE.png", UriKind.Relative));
                    } else if (tr_Culture.Name == core.Settings.CurrentCulture) {
                        PreviewImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/MiriNex;component/Themes/Resources/FastTradingDialogExample_tr_TR.png", UriKind.Relative));
                } else if (bg_culture.Name == core.Settings.CurrentCulture) {
                    PreviewImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/MiriNex;component/Themes/Resources/FastTradingDialogExample_bg_BG.png", UriKind.Relative));
                } else
                {
                        // The pack URI points into the MiriNex assembly's resources, so each
                        // picture must be compiled there as a resource.
                        PreviewImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/MiriNex;component/Themes/Resources/FastTradingDialogExample.png", UriKind.Relative));                    
                }
            }
            catch (Exception)
            {
                // Do nothing
            }
        }

        #region IFastTradingDialogViewModel Members

        public ImageSource PreviewImageSource { get; set; }

        public ICommand OkCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }

        public Brush EntryPriceBackground { get; private set; }

        #endregion
    }
}
