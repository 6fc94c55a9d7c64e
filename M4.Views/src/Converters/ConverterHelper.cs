namespace GALNOTIA.Views.Converters
{
    using System.Collections.Generic;
    using System.Text;

    /// <summary>
    /// Helper class for Converters
    /// </summary>
    public static class ConverterHelper
    {
        /// <summary>
        /// Caches format strings per digit count. The dictionary has no lock, so it relies on being
        /// used from the UI thread only.
        /// </summary>
        private static readonly Dictionary<int, string> Dict = new Dictionary<int, string>(); 

        /// <summary>
        /// Getting format string with the given number of decimal digits.
        /// </summary>
        public static string GetFormat(int digits)
        {
            string frm;

            if (Dict.TryGetValue(digits, out frm))
            {
                return frm;
            }
            // For example, digits 2 gives "0.00". Zero digits gives "0.", and a negative count
            // skips the loop and also gives "0.".
            var sb = new StringBuilder("0.");
            for (int i = 0; i < digits; i++)
            {
                sb.Append('0');
            }
            frm = sb.ToString();
            Dict[digits] = frm;
            return frm;
        }
    }
}
