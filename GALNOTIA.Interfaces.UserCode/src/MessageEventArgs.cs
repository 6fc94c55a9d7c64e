using System;

namespace GALNOTIA.Interfaces.UserCode
{
    /// <summary>
    /// Represents event arguments containing message
    /// </summary>
    public class MessageEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MessageEventArgs"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public MessageEventArgs(string message)
        {
            // The message is fixed at construction because the setter is private. Null is stored
            // as given.
            Message = message;
        }

        /// <summary>
        /// Gets the message.
        /// </summary>
        /// <value>The message.</value>
        public string Message { get; private set; }
    }
}
