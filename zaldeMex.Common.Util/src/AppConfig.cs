namespace zaldeMex.Common.Util
{
    using System.Configuration;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// For read setting from app.config.
    /// </summary>
    public static class AppConfig
    {
        /// <summary>
        /// Read string from app.config.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <returns>group appsetting.value.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetString(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }

        /// <summary>
        /// Read integer from app.config.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <returns>Integer value.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int? GetInt(string key)
        {
            int value;
            string s = ConfigurationManager.AppSettings[key];
            // TryParse rejects empty text, text with non-digit characters and values outside the
            // int range, so all of these come back as null, the same as a missing key. The null
            // check spares the parse when the key is absent.
            if (s != null && int.TryParse(s, out value))
            {
                return value;
            }

            return null;        // using default value
        }

        /// <summary>
        /// Read integer from app.config.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns>Integer value.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetInt(string key, int defaultValue)
        {
            // Any missing or unparsable setting falls back to defaultValue, so a zero in config is
            // returned as zero and not replaced.
            int? value = GetInt(key);
            if (value == null)
            {
                return defaultValue;
            }

            return (int)value;
        }

        /// <summary>
        /// Read long integer from app.config.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <returns>long integer value.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static long? GetLong(string key)
        {
            long value;
            string s = ConfigurationManager.AppSettings[key];
            // A value that is too large for int but fits in long parses here, while GetInt would
            // return null for it.
            if (s != null && long.TryParse(s, out value))
            {
                return value;
            }

            return null;        // using default value
        }

        /// <summary>
        /// Read long integer from app.config.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns>long integer value.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static long GetLong(string key, long defaultValue)
        {
            long? value = GetLong(key);
            if (value == null)
            {
                return defaultValue;
            }

            return (long)value;
        }

        /// <summary>
        /// Read boolean value from app.config.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <returns>boolean value.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool? GetBool(string key)
        {
            bool value;
            string s = ConfigurationManager.AppSettings[key];
            // bool.TryParse accepts only "True" or "False" in any letter case, with surrounding
            // spaces allowed. "1", "yes" and "on" return null.
            if (s != null && bool.TryParse(s, out value))
            {
                return value;
            }

            return null;        // using default value
        }

        /// <summary>
        /// Read bool value from app.config.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns>boolean value.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetLong(string key, bool defaultValue)
        {
            // Although this overload is named GetLong, it reads a yes/no setting through GetBool
            // and returns defaultValue when GetBool gives null.
            bool? value = GetBool(key);
            if (value == null)
            {
                return defaultValue;
            }

            return (bool)value;
        }
    }
}
