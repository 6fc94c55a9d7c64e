using System;

namespace GALNOTIA.Common.Classes
{
    /// <summary>
    /// One alert of the alert list: its text and when it came.
    /// </summary>
    public class AlertItem
    {
        public AlertItem(string message, DateTime time)
        {
            Message = message;
            Time = time;
        }

        public string Message { get; private set; }

        public DateTime Time { get; private set; }
    }
}
