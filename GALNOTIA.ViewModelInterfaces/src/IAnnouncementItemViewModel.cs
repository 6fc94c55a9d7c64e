/*
 * Describes one announcement row: a fixed numeric ID with settable time and message text.
 */
using System;

namespace GALNOTIA.ViewModelInterfaces
{
    public interface IAnnouncementItemViewModel
    {
        int AnnouncementID { get; }
        DateTime Time { get; set; }
        string Message { get; set; }
    }
}
