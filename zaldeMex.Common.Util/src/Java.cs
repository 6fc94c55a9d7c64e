namespace zaldeMex.Common.Util
{
    using System;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Provide variety static methodes copied from jdk
    /// </summary>
    public class Java
    {
        /// <summary>
        /// Convert data time to milliseconds since 1970-01-01
        /// </summary>
        /// <param name="dateTime">Data time</param>
        /// <returns>Milliseconds</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static long GetTime(DateTime dateTime)
        {
            DateTime jan1st1970 = new DateTime(1970, 1, 1);
            // Subtracting DateTime values ignores Kind, so the input's clock value is measured as
            // it stands against midnight. Adding 0.5 before the cast rounds, so 1.6 ms gives 2.
            return (long)((dateTime - jan1st1970).TotalMilliseconds + 0.5);
        }
        
        /// <summary>
        /// Convert milliseconds since 1970-01-01 to datetime.
        /// </summary>
        /// <param name="milliseconds">Milliseconds</param>
        /// <returns>Date time</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DateTime NewDate(long milliseconds)
        {
            // The result is marked UTC, so 0 gives midnight 1970-01-01 UTC, and 86400000 gives
            // 1970-01-02.
            DateTime jan1st1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            DateTime dt = jan1st1970.AddMilliseconds(milliseconds);
            return dt;
        }
    }
}
