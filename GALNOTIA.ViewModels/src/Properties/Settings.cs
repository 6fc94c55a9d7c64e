namespace GALNOTIA.ViewModels.Properties
{
    /// <summary>
    /// File names, in the sound folder, of the default event sounds that the event sound
    /// settings write out from the embedded resources.
    /// </summary>
    internal static class Settings
    {
        public const string DEFAULT_DEAL_EVENT_SOUND_FILE = "DealEvent.wav";
        public const string DEFAULT_ORDER_EVENT_SOUND_FILE = "OrderEvent.wav";
        public const string DEFAULT_LOST_CONNECTION_SOUND_FILE = "LostConnection.wav";
        public const string DEFAULT_ASK_ALERT_EVENT_SOUND_FILE = "AskAlertEvent.wav";
        public const string DEFAULT_BID_ALERT_EVENT_SOUND_FILE = "BidAlertEvent.wav";
        public const string DEFAULT_BID_ALERT_SOURCE_FILE = "BidAlertSource.wav";
        public const string DEFAULT_ASK_ALERT_SOURCE_FILE = "AskAlertSource.wav";
        public const string DEFAULT_ORDER_EVENT_SOURCE_FILE = "OrderEventSource.wav";
        public const string DEFAULT_DEAL_EVENT_SOURCE_FILE = "DealEventSource.wav";
    }
}
