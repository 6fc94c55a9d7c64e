/*
 * Picks one of three key strings for an environment: Live has its own set of values, and every
 * other EnvironmentEnum value falls back to the default set.
 */
using zaldeMex.Settings;

namespace GALNOTIA.FxBroker
{
    public class EnvironmentKeys
    {
        /// <summary>
        /// Only EnvironmentEnum.Live maps to liveFirstKey; any other value takes the default
        /// branch.
        /// </summary>
        internal static string GetFirstKey(EnvironmentEnum environment)
        {
            switch (environment)
            {
                case (EnvironmentEnum.Live):
                    return liveFirstKey;
                default:
                    return defaultFirstKey;
            }
        }

        internal static string GetSecondKey(EnvironmentEnum environment)
        {
            switch (environment)
            {
                case (EnvironmentEnum.Live):
                    return liveSecondKey;
                default:
                    return defaultSecondKey;
            }
        }

        /// <summary>
        /// Public, unlike the two internal getters, so this is the only key readable outside this
        /// assembly.
        /// </summary>
        public static string GetSecretKey(EnvironmentEnum environment)
        {
            switch (environment)
            {
                case (EnvironmentEnum.Live):
                    return liveSecretKey;

                default:
                    return defaultSecretKey;
            }
        }

        /// <summary>
        /// Static fields, so all callers in the process share a single copy of each value.
        /// </summary>
        private static string liveFirstKey = "<FIRST_KEY>";
        private static string liveSecondKey = "<SECOND_KEY>";
        private static string liveSecretKey = "<SECRET_KEY>";

        private static string defaultFirstKey = "<FIRST_KEY>";
        private static string defaultSecondKey = "<SECOND_KEY>";
        private static string defaultSecretKey = "<SECRET_KEY>";
     }
}
