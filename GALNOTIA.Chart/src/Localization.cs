namespace GALNOTIA.Chart
{
    /// <summary>
    /// Placeholder for the chart's hidden string table: each member returns its own name.
    /// </summary>
    internal static class Localization
    {
        public const string t44 = "t44";
        public const string t100 = "t100";
        public const string t254 = "t254";
        public const string t322 = "t322";
        public const string t382 = "t382";
        public const string t383 = "t383";
        public const string t436 = "t436";
        public const string t600 = "t600";
        public const string t601 = "t601";
        public const string t608 = "t608";
        public const string t610 = "t610";
        public const string t611 = "t611";
        public const string t618 = "t618";
        public const string t619 = "t619";
    }
}

namespace GALNOTIA.Chart
{
    /// <summary>
    /// Placeholder for the hidden string accessor: returns the number as decimal text.
    /// </summary>
    internal static class L
    {
        public static string t(int id)
        {
            return id.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
