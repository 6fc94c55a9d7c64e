/*
 * NewAge and Dark alias Theme1 and Theme2; default 0 has no name.
 */
namespace GALNOTIA.UserSettings
{
    public enum ColorThemeEnum
    {
        Theme1 = 1,
        Theme2 = 2,
        NewAge = Theme1,
        Dark = Theme2
    }
}
