/*
 * Trade and Mid alias Theme1 and Theme2; default 0 has no name.
 */
namespace GALNOTIA.UserSettings
{
    public enum PriceThemeEnum
    {
        Theme1 = 1,
        Theme2 = 2,
        Trade = Theme1,
        Mid = Theme2
    }
}
