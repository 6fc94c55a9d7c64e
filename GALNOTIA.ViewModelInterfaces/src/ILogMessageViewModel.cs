/*
 * One journal log entry with settable time, message, and level and exception texts, both held as
 * strings.
 */
using System;

namespace GALNOTIA.ViewModelInterfaces
{
    public interface ILogMessageViewModel
    {
        DateTime Time { set; get; }
        string Level { set; get; }
        string Message { set; get; }
        string Exception { set; get; }
    }
}
