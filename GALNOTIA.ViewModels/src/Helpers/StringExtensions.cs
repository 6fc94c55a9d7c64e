namespace GALNOTIA.ViewModels
{
    /// <summary>
    /// Comparison of identifiers written as a call on the first one.
    /// </summary>
    public static class StringExtensions
    {
        public static bool IsEqualTo(this string value, string other)
        {
            return string.Equals(value, other);
        }
    }
}
