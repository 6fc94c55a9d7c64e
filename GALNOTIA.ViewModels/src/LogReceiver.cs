/*
 * Collects log entries in a static list kept newest first and announces each one through the
 * NewMessage event, whose handlers run synchronously on the calling thread.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GALNOTIA.ViewModels
{
    public static class LogReceiver
    {
        public static readonly List<LogMessageViewModel> Messages = new List<LogMessageViewModel>();

        public static void ProcessLogMessage(string time, string level, string msg, string exception)
        {
            var logMsg = new LogMessageViewModel
                             {
                                 Time = DateTime.Parse(time, CultureInfo.InvariantCulture),
                                 Level = level,
                                 Message = msg,
                                 Exception = exception
                             };

            // Here subscribers are notified before the entry is stored, whereas AddLogMessage
            // stores first and then notifies.
            if (NewMessage != null)
            {
                NewMessage(logMsg);
            }

            Messages.Insert(0, logMsg);
        }

        public static void AddLogMessage(string message)
        {
            // Level is left null, so its localized lookup uses the key EnumLogLevel_ and otherwise
            // yields null.
            AddLogMessage(new LogMessageViewModel
            {
                Time = DateTime.Now,
                Message = message
            });
        }

        public static void AddLogMessage(LogMessageViewModel lm)
        {
            Messages.Insert(0, lm);
            if (NewMessage != null)
            {
                NewMessage(lm);
            }
        }

        public static event Action<LogMessageViewModel> NewMessage;
    }
}
