/*
 * Converts a bound DateTime from UTC to the machine's local time for display, and back to UTC when
 * the value is edited. The input is cast directly, so it must be a DateTime.
 */
using System;
using System.Windows.Data;

namespace GALNOTIA.Views.Converters
{
    public class UTCTimeToLocal : IValueConverter  
    {  
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)  
        {  
            // The value's Kind must be Utc or Unspecified, otherwise ConvertTime throws an
            // ArgumentException.
            return TimeZoneInfo.ConvertTime((DateTime)value, TimeZoneInfo.Utc, TimeZoneInfo.Local);  
        }  
  
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)  
        {  
            var time = (DateTime)value;

            return TimeZoneInfo.ConvertTime(time, TimeZoneInfo.Local, TimeZoneInfo.Utc);
        }  
    }  
}
