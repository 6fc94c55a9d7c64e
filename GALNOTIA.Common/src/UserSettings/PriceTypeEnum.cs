/*
 * Six price element kinds valued 0 to 5; ButtonBackgroundNormal is the default.
 */
namespace GALNOTIA.UserSettings
{
    public enum PriceTypeEnum
    {
        ButtonBackgroundNormal,
        ButtonBackgroundHighlight,
        BoxBackgroundNormal,
        BoxBackgroundHighlight,
        NumberForeground,
        BuySellBackground
    }
}
