using System;
using System.Collections.Generic;
using GALNOTIA.Common.Classes;

namespace GALNOTIA.Interfaces
{
    /// <summary>
    /// Alert sounds and the list of alerts raised so far.
    /// </summary>
    public interface IAlertManager
    {
        event Action<string> NewAlert;

        List<AlertItem> Alerts { get; }

        void EventAlert(string path);

        void Alert(string message);
    }
}
