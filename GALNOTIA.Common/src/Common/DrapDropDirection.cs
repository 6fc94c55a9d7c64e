/*
 * Two drag-drop directions: Up is 0 and the default, Down is 1.
 */
namespace GALNOTIA.Common
{
    public enum DrapDropDirection
    {
        Up, Down
    }
}
