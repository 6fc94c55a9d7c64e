namespace GALNOTIA.Core
{
    using System;
    using GALNOTIA.Interfaces;
    using GALNOTIA.Interfaces.UserCode;

    /// <summary>
    /// Carries messages to the output panel.
    /// </summary>
    public class OutputManager : IOutputManager
    {
        public event EventHandler<MessageEventArgs> Message;

        /// <summary>
        /// Sends a line that user code writes to the output panel.
        /// </summary>
        public void Print(string message)
        {
            var handler = Message;
            if (handler != null)
                handler(this, new MessageEventArgs(message));
        }
    }
}
