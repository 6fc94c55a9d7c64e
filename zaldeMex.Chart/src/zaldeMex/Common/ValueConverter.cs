using System;
using zaldeMex.Common.Util;

namespace zaldeMex.Common
{
    /// <summary>
    /// Reads numbers written with the digits 0-9, A-Z, a-z (base 62 unless a radix is given).
    /// </summary>
    public static class ValueConverter
    {
        private const string Digits = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";

        public static long Int62Integer(char[] value, int radix)
        {
            long result = 0;
            foreach (char c in value)
            {
                result = result * radix + Digits.IndexOf(c);
            }
            return result;
        }

        public static long Int62Long(char[] value)
        {
            return Int62Integer(value, 62);
        }

        /// <summary>
        /// The value is a Java time: milliseconds since 1970-01-01 UTC.
        /// </summary>
        public static DateTime Int62DateTime(char[] value)
        {
            return Java.NewDate(Int62Long(value));
        }
    }
}
