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
    }
}
