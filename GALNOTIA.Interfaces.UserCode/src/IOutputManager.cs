using System;
using GALNOTIA.Interfaces.UserCode;

namespace GALNOTIA.Interfaces
{
    /// <summary>
    /// Messages for the output panel.
    /// </summary>
    public interface IOutputManager
    {
        event EventHandler<MessageEventArgs> Message;

        void Print(string message);
    }
}
