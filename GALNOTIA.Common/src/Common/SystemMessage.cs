/*
 * Holds one message for display: a timestamp, title, body text, a type (confirmation, information
 * or error) and an optional list of key/value detail items. The constructor fills every property
 * with a default, so a new instance never has a null title or message.
 */
using System;
using System.Collections.Generic;

namespace GALNOTIA.Common
{
    public class SystemMessage
    {
        private DateTime _MessageTime;
        private string _Title;
        private string _Message;
        private SystemMessage.Type _MessageType;

        /// <summary>
        /// Public field left null by the constructor, so readers must check for null before
        /// enumerating.
        /// </summary>
        public IList<KeyValuePair<string, string>> MessageItems;

        public DateTime MessageTime
        {
            get
            {
                return this._MessageTime;
            }
            set
            {
                this._MessageTime = value;
            }
        }

        public string Title
        {
            get
            {
                return this._Title;
            }
            set
            {
                this._Title = value;
            }
        }

        public string Message
        {
            get
            {
                return this._Message;
            }
            set
            {
                this._Message = value;
            }
        }

        public SystemMessage.Type MessageType
        {
            get
            {
                return this._MessageType;
            }
            set
            {
                this._MessageType = value;
            }
        }

        public SystemMessage()
        {
            // Local time of construction, not UTC; callers can overwrite it through the setter.
            this.MessageTime = DateTime.Now;
            this.Title = string.Empty;
            this.Message = string.Empty;
            this.MessageItems = null;
            // Information is set explicitly, because the enum's default value would be
            // Confirmation, its first member.
            this.MessageType = SystemMessage.Type.Information;
        }

        public enum Type
        {
            Confirmation,
            Information,
            Error
        }
    }
}
