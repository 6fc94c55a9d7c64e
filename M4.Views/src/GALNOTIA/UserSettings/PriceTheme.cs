/*
 * Supplies two cached sets of WPF brushes, read from the application's resource dictionary, for
 * coloring price changes, signed numbers and buy/sell controls. Callers pass an enum value to
 * GetTheme, and the matching private property builds its instance on the first request and returns
 * that same object afterwards. The second set reads the same resource keys as the first but swaps
 * every positive/negative pair and the buy/sell backgrounds, while the zero, unselected and
 * selected-row brushes stay the same. ReloadThemes drops both cached instances so the next request
 * reads the resources again. Creation and clearing go through one shared lock.
 */
using System.Windows;
using System.Windows.Media;

namespace GALNOTIA.UserSettings
{
    /// <summary>
    /// The brush setters are private, so outside code sees each instance only as it was filled when
    /// built, a snapshot of the resources present at that moment.
    /// </summary>
    public class PriceTheme
    {
        /// <summary>
        /// Shared by Theme1, Theme2 and ReloadThemes, so a build and a clear made through these
        /// members do not interleave.
        /// </summary>
        private static readonly object oLockObject = new object();

        /// <summary>
        /// Cache for the first theme. Null means it has not been built, and the next Theme1 read
        /// fills it.
        /// </summary>
        public static PriceTheme _theme1 = null;

        /// <summary>
        /// Change-button brushes, chosen by the sign of the change and by normal or highlight
        /// state. Theme2 exchanges the positive and negative sources.
        /// </summary>
        public Brush ButtonChangePositiveNormalBrush { get; private set; }
        public Brush ButtonChangeNegativeNormalBrush { get; private set; }
        public Brush ButtonChangeZeroNormalBrush { get; private set; }

        public Brush ButtonChangePositiveHighlightBrush { get; private set; }
        public Brush ButtonChangeNegativeHighlightBrush { get; private set; }
        public Brush ButtonChangeZeroHighlightBrush { get; private set; }

        /// <summary>
        /// Box brushes follow the same sign and state split as the button brushes, with the same
        /// swap in Theme2.
        /// </summary>
        public Brush BoxChangePositiveNormalBrush { get; private set; }
        public Brush BoxChangeNegativeNormalBrush { get; private set; }
        public Brush BoxChangeZeroNormalBrush { get; private set; }

        public Brush BoxChangePositiveHighlightBrush { get; private set; }
        public Brush BoxChangeNegativeHighlightBrush { get; private set; }
        public Brush BoxChangeZeroHighlightBrush { get; private set; }

        /// <summary>
        /// Text brushes picked by the sign of a number. In Theme2 the positive and negative brushes
        /// read each other's resource keys.
        /// </summary>
        public Brush PositiveNumberBrush { get; private set; }
        public Brush NegativeNumberBrush { get; private set; }
        public Brush ZeroNumberBrush { get; private set; }

        /// <summary>
        /// Theme2 swaps the buy and sell backgrounds. The unselected background comes from the same
        /// resource in both themes.
        /// </summary>
        public Brush SellBackground { get; private set; }
        public Brush BuyBackground { get; private set; }
        public Brush BuySellUnselectedBackground { get; private set; }

        /// <summary>
        /// Both themes use the same resource for this brush.
        /// </summary>
        public Brush SelectedDataRowForeground { get; private set; }

        /// <summary>
        /// Nulls both caches under the lock, so the next GetTheme call rebuilds from the resources
        /// Application.Current holds at that time. Instances already handed out keep their old
        /// brushes, because only the fields are cleared.
        /// </summary>
        public static void ReloadThemes()
        {
            lock (PriceTheme.oLockObject)
            {
                _theme1 = null;
                _theme2 = null;
            }
        }

        /// <summary>
        /// Maps the enum to its cached instance and creates it on first use. Repeated calls with
        /// the same value return the same object until ReloadThemes runs.
        /// </summary>
        public static PriceTheme GetTheme(PriceThemeEnum theme)
        {
            switch (theme)
            {
                case PriceThemeEnum.Theme1:
                    return Theme1;

                case PriceThemeEnum.Theme2:
                    return Theme2;

                // Any value other than Theme1 and Theme2 yields null, so callers must handle a
                // null result.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Builds the first theme lazily, reading each resource key into the property of the same
        /// meaning. This needs Application.Current to be set. A key that holds a non-Brush object
        /// makes the cast throw, and because the field is assigned only after the whole initializer
        /// succeeds, a failed build leaves the cache null and the next read tries again.
        /// </summary>
        private static PriceTheme Theme1
        {
            get
            {
                lock (PriceTheme.oLockObject)
                {
                    // The null check sits inside the lock, so two threads arriving together build
                    // only one instance.
                    if (_theme1 == null)
                    {
                        _theme1 = new PriceTheme {
                                                     ButtonChangePositiveNormalBrush =
                                                         (Brush)Application.Current.Resources[
                                                             "ButtonChangePositiveNormal"],
                                                     ButtonChangeNegativeNormalBrush =
                                                         (Brush)Application.Current.Resources[
                                                             "ButtonChangeNegativeNormal"],
                                                     ButtonChangeZeroNormalBrush =
                                                         (Brush)Application.Current.Resources["ButtonChangeZeroNormal"],

                                                     ButtonChangePositiveHighlightBrush =
                                                         (Brush)Application.Current.Resources[
                                                             "ButtonChangePositiveHighlight"],
                                                     ButtonChangeNegativeHighlightBrush =
                                                         (Brush)Application.Current.Resources[
                                                             "ButtonChangeNegativeHighlight"],
                                                     ButtonChangeZeroHighlightBrush =
                                                         (Brush)
                                                         Application.Current.Resources["ButtonChangeZeroHighlight"],

                                                     BoxChangePositiveNormalBrush =
                                                         (Brush)Application.Current.Resources["BoxChangePositiveNormal"],
                                                     BoxChangeNegativeNormalBrush =
                                                         (Brush)Application.Current.Resources["BoxChangeNegativeNormal"],
                                                     BoxChangeZeroNormalBrush =
                                                         (Brush)Application.Current.Resources["BoxChangeZeroNormal"],

                                                     BoxChangePositiveHighlightBrush =
                                                         (Brush)Application.Current.Resources[
                                                             "BoxChangePositiveHighlight"],
                                                     BoxChangeNegativeHighlightBrush =
                                                         (Brush)Application.Current.Resources[
                                                             "BoxChangeNegativeHighlight"],
                                                     BoxChangeZeroHighlightBrush =
                                                         (Brush)
                                                         Application.Current.Resources["BoxChangeZeroHighlight"],

                                                     PositiveNumberBrush =
                                                         (Brush)Application.Current.Resources["PositiveNumber"],
                                                     NegativeNumberBrush =
                                                         (Brush)Application.Current.Resources["NegativeNumber"],
                                                     ZeroNumberBrush = (Brush)Application.Current.Resources["ZeroNumber"],

                                                     SellBackground = (Brush)Application.Current.Resources["SellBrush"],
                                                     BuyBackground = (Brush)Application.Current.Resources["BuyBrush"],
                                                     BuySellUnselectedBackground =
                                                         (Brush)
                                                         Application.Current.Resources["BuySellUnselectedBrush"],

                                                     SelectedDataRowForeground =
                                                         (Brush)Application.Current.Resources["SelectedDataRowLetters"]
                                                 };
                    }
                    // The cached reference is returned while the lock is still held. A later
                    // ReloadThemes does not affect the object a caller already holds.
                    return _theme1;
                }
            }
        }

        /// <summary>
        /// Built the same way as Theme1, under the same lock and with the same failure behavior,
        /// but with the positive/negative and buy/sell resources exchanged.
        /// </summary>
        private static PriceTheme Theme2
        {
            get
            {
                lock (PriceTheme.oLockObject)
                {
                    // The check is done under the lock for the same reason as in Theme1, so
                    // concurrent first requests build only one instance.
                    if (_theme2 == null)
                    {
                        // Uses the same keys as Theme1, but each positive key feeds the negative
                        // property and the reverse. For example, PositiveNumberBrush receives the
                        // NegativeNumber resource, so a rise is drawn in the color that Theme1
                        // uses for a fall, while ZeroNumberBrush still reads ZeroNumber.
                        _theme2 = new PriceTheme
                                      {
                                          ButtonChangePositiveNormalBrush =
                                              (Brush)Application.Current.Resources["ButtonChangeNegativeNormal"],
                                          ButtonChangeNegativeNormalBrush =
                                              (Brush)Application.Current.Resources["ButtonChangePositiveNormal"],
                                          ButtonChangeZeroNormalBrush =
                                              (Brush)Application.Current.Resources["ButtonChangeZeroNormal"],

                                          ButtonChangePositiveHighlightBrush =
                                              (Brush)Application.Current.Resources["ButtonChangeNegativeHighlight"],
                                          ButtonChangeNegativeHighlightBrush =
                                              (Brush)Application.Current.Resources["ButtonChangePositiveHighlight"],
                                          ButtonChangeZeroHighlightBrush =
                                              (Brush)Application.Current.Resources["ButtonChangeZeroHighlight"],

                                          BoxChangePositiveNormalBrush =
                                              (Brush)Application.Current.Resources["BoxChangeNegativeNormal"],
                                          BoxChangeNegativeNormalBrush =
                                              (Brush)Application.Current.Resources["BoxChangePositiveNormal"],
                                          BoxChangeZeroNormalBrush =
                                              (Brush)Application.Current.Resources["BoxChangeZeroNormal"],

                                          BoxChangePositiveHighlightBrush =
                                              (Brush)Application.Current.Resources["BoxChangeNegativeHighlight"],
                                          BoxChangeNegativeHighlightBrush =
                                              (Brush)Application.Current.Resources["BoxChangePositiveHighlight"],
                                          BoxChangeZeroHighlightBrush =
                                              (Brush)Application.Current.Resources["BoxChangeZeroHighlight"],

                                          PositiveNumberBrush =
                                              (Brush)Application.Current.Resources["NegativeNumber"],
                                          NegativeNumberBrush =
                                              (Brush)Application.Current.Resources["PositiveNumber"],
                                          ZeroNumberBrush = (Brush)Application.Current.Resources["ZeroNumber"],

                                          SellBackground = (Brush)Application.Current.Resources["BuyBrush"],
                                          BuyBackground = (Brush)Application.Current.Resources["SellBrush"],
                                          BuySellUnselectedBackground =
                                              (Brush)Application.Current.Resources["BuySellUnselectedBrush"],

                                          SelectedDataRowForeground =
                                              (Brush)Application.Current.Resources["SelectedDataRowLetters"]
                                      };
                    }
                    // Returned while the lock is held, like the first theme.
                    return _theme2;
                }
            }
        }

        /// <summary>
        /// Cache for the second theme. It is paired with _theme1 and cleared together with it in
        /// ReloadThemes.
        /// </summary>
        public static PriceTheme _theme2 = null;
    }
}
