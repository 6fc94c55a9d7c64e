/*
 * Holds one log entry for display, and each setter raises a change notification only when the
 * value actually differs. Level is stored as raw text but is read back as a localized name when
 * the resource table has one.
 */
using System;
using System.Globalization;
using GALNOTIA.MVVM;
using GALNOTIA.ViewModelInterfaces;
using zaldeMex.Languages;

namespace GALNOTIA.ViewModels
{
    public class LogMessageViewModel : ViewModelBase, ILogMessageViewModel
    {
        private string exception;
        private string level;
        private string message;
        private DateTime time;

        public DateTime Time
        {
            get { return time; }
            set
            {
                if (value == time) return;
                time = value;
                OnPropertyChanged("Time");
            }
        }

        public string Level
        {
            get 
            {
                // The key is built from the raw level, e.g. "Error" looks up EnumLogLevel_Error,
                // and CurrentCultureInfo is static, so one setting applies to every entry.
                var str = EnumTypeNames.ResourceManager.GetString("EnumLogLevel_" + this.level, CurrentCultureInfo);
                // A missing or empty resource falls back to the raw level text.
                if (string.IsNullOrEmpty(str))
                {
                    return this.level;
                }
                else
                {
                    return str;
                }
            }
            set
            {
                if (value == level) return;
                level = value;
                OnPropertyChanged("Level");
            }
        }

        public string Message
        {
            get { return message; }
            set
            {
                if (value == message) return;
                message = value;
                OnPropertyChanged("Message");
            }
        }

        public string Exception
        {
            get { return exception; }
            set
            {
                if (value == exception) return;
                exception = value;
                OnPropertyChanged("Exception");
            }
        }

        public static CultureInfo CurrentCultureInfo { get; set; }

        public override string ToString()
        {
            // Uses the fields rather than the properties, so the level appears unlocalized here.
            return String.Format("{0}: {1} {2} {3}", time, level, message, exception);
        }
    }
}
