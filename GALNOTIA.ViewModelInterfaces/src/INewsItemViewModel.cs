/*
 * Describes one news row: a fixed numeric ID with settable time and message text.
 */
using System;

namespace GALNOTIA.ViewModelInterfaces
{
    public interface INewsItemViewModel
    {
        int NewsID { get; }
        DateTime Time { get; set; }
        string Message { get; set; }
    }
}
