namespace GALNOTIA.AlertManager
{
    using System;
    using System.Collections.Generic;
    using System.Media;
    using GALNOTIA.Common.Classes;
    using GALNOTIA.Interfaces;
    using NLog;

    /// <summary>
    /// Plays the event sounds and keeps the alerts raised so far.
    /// </summary>
    public class AlertManager : IAlertManager
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public AlertManager()
        {
            Alerts = new List<AlertItem>();
        }

        public event Action<string> NewAlert;

        public List<AlertItem> Alerts { get; private set; }

        /// <summary>
        /// Plays the sound file at path without waiting for it to end. A file that can't be
        /// played is logged, so a trading event never fails on its sound.
        /// </summary>
        public void EventAlert(string path)
        {
            try
            {
                new SoundPlayer(path).Play();
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevel.Error, ex, "Failed to play sound: " + path);
            }
        }

        /// <summary>
        /// Keeps an alert that user code raises, then announces it, so the alert window opens with
        /// it or, when open, shows it.
        /// </summary>
        public void Alert(string message)
        {
            Alerts.Add(new AlertItem(message, DateTime.Now));
            var handler = NewAlert;
            if (handler != null)
                handler(message);
        }
    }
}
