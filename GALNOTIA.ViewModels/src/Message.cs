/*
 * Wraps an observable collection of string key/value pairs so it can travel as one object; the
 * constructor and the property store the given collection reference as-is, without copying it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace GALNOTIA.ViewModels
{
    public class Message
    {
        private ObservableCollection<KeyValuePair<string, string>> _messageItems;
         
        public ObservableCollection<KeyValuePair<string, string>> MessageItems
        {
            get
            {
                return _messageItems;
            }
            set
            {
                _messageItems = value;
            }
        }

        public Message(ObservableCollection<KeyValuePair<string, string>> messageItems)
        {
            MessageItems = messageItems;
        }
    }
}
