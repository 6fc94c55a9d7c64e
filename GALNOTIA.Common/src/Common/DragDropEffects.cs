/*
 * Three drag-drop outcomes; Copy, valued 0, is the default.
 */
namespace GALNOTIA.Common
{
    public enum DragDropEffects
    {
        Copy, Move, None
    }
}
