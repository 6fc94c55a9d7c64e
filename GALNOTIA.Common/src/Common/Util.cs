using System;
using System.Globalization;
using zaldeMex.Languages;

namespace GALNOTIA.Common
{
    public static class Util
    {
        /// <summary>
        /// Same rounding as the adapter: to dp places with halves rounded up, then to display
        /// places.
        /// </summary>
        public static double roundToDouble(double dPrice, int dp, int display)
        {
            return FxServerAdapter.Util.RoundToDouble(dPrice, dp, display);
        }

        /// <summary>
        /// Fixed-point format with as many places as the step has, e.g. 0.01 gives "F2" and 1 gives
        /// "F0".
        /// </summary>
        public static string GetUpDownStringFormatForValue(decimal value)
        {
            return "F" + GetDecimalPlaces(value);
        }

        /// <summary>
        /// Decimal places a value needs, trailing zeros left out, e.g. 0.010 gives 2.
        /// </summary>
        public static int GetDecimalPlaces(this decimal value)
        {
            decimal normalized = value / 1.000000000000000000000000000000000m;
            return (decimal.GetBits(normalized)[3] >> 16) & 0xFF;
        }

        /// <summary>
        /// Error text for a lot below the minimum or not a multiple of the step; empty when the lot
        /// is valid.
        /// </summary>
        public static string ValidateLotSize(decimal lot, decimal minLot, decimal stepLot, CultureInfo culture)
        {
            if (lot < minLot)
            {
                return MessageHelper.GetErrorMessage(MessageHelper.MSG_CODE_TRADE_LOT_MIN, culture);
            }
            if (stepLot > 0 && lot % stepLot != 0)
            {
                return MessageHelper.GetErrorMessage(MessageHelper.MSG_CODE_TRADE_LOT_MULTIPLE, culture);
            }
            return string.Empty;
        }

        /// <summary>
        /// Picks the text for the culture name with the prefix order of FxConstants.GetPlatformName;
        /// an empty text falls back to English.
        /// </summary>
        public static string GetDisplayByCulture(string culture, string en, string tc, string sc, string ja)
        {
            string cultureName = (culture ?? string.Empty).ToLower();
            string text = en;
            if (cultureName.StartsWith("zh-hant"))
            {
                text = tc;
            }
            else if (cultureName.StartsWith("zh-hans"))
            {
                text = sc;
            }
            else if (cultureName.StartsWith("ja"))
            {
                text = ja;
            }
            return string.IsNullOrEmpty(text) ? en : text;
        }

        /// <summary>
        /// Moves by business days, skipping Saturdays and Sundays; a negative count goes back.
        /// </summary>
        public static DateTime AddBusinessDays(DateTime date, int days)
        {
            int step = days < 0 ? -1 : 1;
            for (int left = Math.Abs(days); left > 0; )
            {
                date = date.AddDays(step);
                if (date.DayOfWeek != DayOfWeek.Saturday && date.DayOfWeek != DayOfWeek.Sunday)
                {
                    left--;
                }
            }
            return date;
        }

        /// <summary>
        /// Splits a price written with its digits into left, middle and right text; the right part
        /// holds the last rightDigits characters and the middle the middleDigits before them, e.g.
        /// 1.23456 with 5 digits, 2 and 1 gives "1.23", "45", "6".
        /// </summary>
        public static string[] SplitPriceToLeftRight(decimal price, int digits, int middleDigits, int rightDigits)
        {
            string text = price.ToString("F" + digits);
            int right = Math.Min(rightDigits, text.Length);
            int middle = Math.Min(middleDigits, text.Length - right);
            int left = text.Length - right - middle;
            return new string[] { text.Substring(0, left), text.Substring(left, middle), text.Substring(left + middle) };
        }

        public static bool IsDouble(string text)
        {
            double value;
            return double.TryParse(text, out value);
        }

        public static bool IsInteger(string text)
        {
            int value;
            return int.TryParse(text, out value);
        }

        /// <summary>
        /// Typed text checks: digits only, digits and '.', and either of these with '-'.
        /// </summary>
        public static bool IsNumberChar(string text)
        {
            return IsMadeOf(text, "0123456789");
        }

        public static bool IsNumbernOrDotChar(string text)
        {
            return IsMadeOf(text, "0123456789.");
        }

        public static bool IsSignedNumberChar(string text)
        {
            return IsMadeOf(text, "0123456789-");
        }

        public static bool IsSignedNumbernOrDotChar(string text)
        {
            return IsMadeOf(text, "0123456789.-");
        }

        /// <summary>
        /// Called by views before they load their XAML: the calling thread's UI culture, by which
        /// the resource texts are chosen, follows the culture the user chose (set at start-up).
        /// </summary>
        public static void ChangeLanguage()
        {
            System.Threading.Thread.CurrentThread.CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentCulture;
        }

        /// <summary>
        /// The address a help or account menu item opens. The program is started directly, not by
        /// an app launcher that would rewrite it, so the configured address is used as it is.
        /// </summary>
        public static string GetURLFromAppLauncher(string url)
        {
            return url;
        }

        private static bool IsMadeOf(string text, string allowed)
        {
            foreach (char c in text)
            {
                if (allowed.IndexOf(c) < 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Reads the decoded reply of the identity check page, a query string such as
        /// "userid=U1&result=0": its result number when the reply is for this user, else -1.
        /// </summary>
        public static int IdentityCheckPass(string userId, string reply)
        {
            string replyUser = null;
            int result = -1;
            foreach (string pair in (reply ?? string.Empty).TrimStart('?').Split('&'))
            {
                string[] parts = pair.Split(new[] { '=' }, 2);
                if (parts.Length != 2)
                    continue;
                if (parts[0] == "userid")
                    replyUser = Uri.UnescapeDataString(parts[1]);
                else if (parts[0] == "result" && !int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
                    result = -1;
            }
            return replyUser == userId ? result : -1;
        }
    }
}
