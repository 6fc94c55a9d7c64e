/*
 * Four button-set choices valued 0 to 3; Ok is the default.
 */
namespace GALNOTIA.Common.Enums
{
    public enum MessageBoxButtonEnum
    {
        Ok,
        OkCancel,
        Yes,
        YesNo
    }
}
