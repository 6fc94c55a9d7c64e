using System;
using GALNOTIA.Common.Enums;

namespace GALNOTIA.Common
{
    public static class GlobalHelper
    {
        /// <summary>
        /// Tolerance for comparing chart values.
        /// </summary>
        public const double Precision = 1e-10;

        /// <summary>
        /// Perceived brightness of a colour, from 0 (black) to 1 (white).
        /// </summary>
        public static double Brightness(byte r, byte g, byte b)
        {
            return (0.299 * r + 0.587 * g + 0.114 * b) / 255;
        }

        /// <summary>
        /// The smallest price step for the digits, e.g. 4 gives 0.0001.
        /// </summary>
        public static decimal GetPipValue(int digits)
        {
            decimal pip = 1m;
            for (int i = 0; i < digits; i++)
            {
                pip /= 10;
            }
            return pip;
        }

        /// <summary>
        /// Deep copy through binary serialization; the type must be [Serializable].
        /// </summary>
        public static T DeepCloneBySerialization<T>(T obj)
        {
            return ixroRo.mfUtility.DeepCloneBySerialization(obj);
        }

        /// <summary>
        /// Symbols are equal regardless of letter case.
        /// </summary>
        public static bool EqualsSymbol(this string symbol1, string symbol2)
        {
            return string.Equals(symbol1, symbol2, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Fixed-point format for a price with the given digits, e.g. 5 gives "F5".
        /// </summary>
        public static string GetQuoteFormat(int digits)
        {
            return "F" + digits;
        }

        /// <summary>
        /// Finds the start of the bar that time falls in. When it is later than currentBarTime,
        /// currentBarTime moves to it and the result is true; otherwise time belongs to the current
        /// bar and the result is false. Null when the time frame is not known.
        /// </summary>
        public static bool? IsNewBar(DateTime time, TimeFrame timeFrame, ref DateTime currentBarTime)
        {
            DateTime barTime;
            switch (timeFrame)
            {
                case TimeFrame.M1:
                case TimeFrame.M5:
                case TimeFrame.M15:
                case TimeFrame.M30:
                case TimeFrame.H1:
                case TimeFrame.H4:
                    int minutes = (int)time.TimeOfDay.TotalMinutes;
                    barTime = time.Date.AddMinutes(minutes - minutes % (int)timeFrame);
                    break;
                case TimeFrame.D1:
                    barTime = time.Date;
                    break;
                case TimeFrame.W1:
                    barTime = time.Date.AddDays(-(int)time.DayOfWeek);
                    break;
                case TimeFrame.MN1:
                    barTime = new DateTime(time.Year, time.Month, 1, 0, 0, 0, time.Kind);
                    break;
                default:
                    return null;
            }
            if (barTime > currentBarTime)
            {
                currentBarTime = barTime;
                return true;
            }
            return false;
        }
    }
}
